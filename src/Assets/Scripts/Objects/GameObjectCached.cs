/*
 * Pools scene objects by prefab name. GetObject reuses an inactive instance from that name's list,
 * moving and reactivating it, or else instantiates a new one and adds it to the list. A pooled
 * object becomes reusable simply by being deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectCached
{
    static Dictionary<string, List<GameObject>> cachedObjects = new Dictionary<string, List<GameObject>>();

    public static GameObject GetObject(GameObject prefab, Vector3 pos)
    {
        // Prefabs that share a name share one list.
        string key = prefab.name;
        List<GameObject> cached = new List<GameObject>();
        if(!cachedObjects.ContainsKey(key))
        {
            cachedObjects.Add(key, cached);
        }
        else
        {
            cached = cachedObjects[key];
        }

        GameObject newObject = null;
        for (int i = 0; i < cached.Count; i++)
        {
            GameObject go = cached[i];
            // Destroyed objects compare equal to null in Unity, so they are removed. i steps back
            // so the next entry isn't skipped.
            if(go == null)
            {
                cached.RemoveAt(i);
                i--;
                continue;
            }
            if (!go.activeSelf)
            {
                newObject = go;
                break;
            }
        }

        if(newObject == null)
        {
            newObject = GameObject.Instantiate(prefab, pos, Quaternion.identity);
            newObject.name = prefab.name;
            newObject.SetActive(true);
            cached.Add(newObject);
        }
        else
        {
            newObject.transform.position = pos;
            newObject.SetActive(true);
        }

        return newObject;
    }
}
