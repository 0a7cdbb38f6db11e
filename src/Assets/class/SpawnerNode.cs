/*
 * Spawns copies of a prefab at this node, up to spawncount of them, as children of the node.
 * AfterDestroy waits spawntime after the previous spawn is gone, while ContinueSpawn spawns every
 * spawntime regardless. The n-th spawn takes its speed, health and gun speed from info[n-1] when
 * that entry exists. CheckOrSpawn(true) only reports whether a spawn is due, which Spawner uses to
 * synchronise rounds. IsFinished and RemainCount report progress, and setting needFinish to false
 * makes a node count as done.
 */
using UnityEngine;
using System.Collections.Generic;

public enum SpawnType { ContinueSpawn, AfterDestroy }
[System.Serializable]
public class SpawnerEnemy
{
    /// <summary>
    /// Per-spawn overrides; a Blood or GunSpeed of zero or less leaves the prefab's value.
    /// </summary>
    public float Blood = 100;
    public float Speed = 2f;
    public float GunSpeed = 0.8f;
}


public class SpawnerNode : MonoBehaviour 
{
    public GameObject prefab;    
    public SpawnType type = SpawnType.AfterDestroy;
    /// <summary>
    /// Spawns left; each real spawn decrements it, so zero means the node has nothing left to
    /// produce.
    /// </summary>
    public int spawncount = 1;
    public float spawntime = 2f;
    public bool needFinish = true;
    public SpawnerEnemy[] info;

    private float lastSpawnTime;
    private bool isWaiting;
    private GameObject lastSpawnObject;
    private List<GameObject> spawnedObjects = new List<GameObject>();

    // Use this for initialization
    void Start () 
    {
        if (type == SpawnType.AfterDestroy)
        {
            // Backdating the last spawn lets the first AfterDestroy spawn happen immediately.
            lastSpawnTime = -spawntime;
            isWaiting = true;
        }
	}

    public bool IsFinished()
    {
        // Finished once nothing is left to spawn and the last spawn is destroyed or inactive.
        return !needFinish || ((lastSpawnObject == null || !lastSpawnObject.activeSelf) && spawncount <= 0);
    }

    public int RemainCount()
    {
        if (!needFinish)
            return 0;
        // Example: 2 spawns left while the last one is still active gives 3.
        return spawncount + ((lastSpawnObject == null || !lastSpawnObject.activeSelf) ? 0 : 1);
    }

    //test if died false spawn new
    public bool CheckOrSpawn(bool isCheck = false)
    {
        bool isSpawned = false;
        if (spawncount > 0)
        {
            // The AfterDestroy delay starts when the previous spawn is found gone, not when it was
            // created.
            if(type == SpawnType.AfterDestroy && !isWaiting && lastSpawnObject == null)
            {
                lastSpawnTime = Time.timeSinceLevelLoad;
                isWaiting = true;
            }
            if (type == SpawnType.AfterDestroy && lastSpawnObject == null)
            {
                // With isCheck true this only reports readiness, without spawning or using up a
                // count.
                if (Time.timeSinceLevelLoad - lastSpawnTime >= spawntime)
                {
                    if (!isCheck)
                    {
                        isWaiting = false;
                        lastSpawnTime = Time.timeSinceLevelLoad;
                        // The prefab's own z is added so that its depth survives placement at the
                        // node.
                        lastSpawnObject = (GameObject)Instantiate(prefab, transform.position + Vector3.forward * prefab.transform.position.z, Quaternion.identity);
                        lastSpawnObject.transform.SetParent(this.transform);
                        spawnedObjects.Add(lastSpawnObject);
                        // info is indexed by spawn number, so spawns beyond its length keep the
                        // prefab defaults; each override needs Health and Gun components in the
                        // enemy's hierarchy.
                        if (info.Length >= spawnedObjects.Count)
                        {
                            Enemy enemy = lastSpawnObject.GetComponent<Enemy>();
                            if (enemy != null)
                            {
                                enemy.velocity.x = info[spawnedObjects.Count - 1].Speed;
                                if (info[spawnedObjects.Count - 1].Blood > 0)
                                    enemy.GetComponentInChildren<Health>().maxValue = info[spawnedObjects.Count - 1].Blood;
                                if (info[spawnedObjects.Count - 1].GunSpeed > 0)
                                    enemy.GetComponentInChildren<Gun>().speed = info[spawnedObjects.Count - 1].GunSpeed;
                            }
                        }

                    }
                    isSpawned = true;
                }
            }
            else if (type == SpawnType.ContinueSpawn && Time.timeSinceLevelLoad - lastSpawnTime >= spawntime)
            {
                // ContinueSpawn spawns on the timer alone, even while earlier spawns are still
                // alive.
                if (!isCheck)
                {
                    lastSpawnTime = Time.timeSinceLevelLoad;
                    lastSpawnObject = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
                    lastSpawnObject.transform.SetParent(this.transform);
                    spawnedObjects.Add(lastSpawnObject);
                    if(info.Length >= spawnedObjects.Count)
                    {
                        Enemy enemy = lastSpawnObject.GetComponent<Enemy>();
                        if(enemy != null)
                        {
                            enemy.velocity.x = info[spawnedObjects.Count - 1].Speed;
                            if (info[spawnedObjects.Count - 1].Blood > 0)
                                enemy.GetComponentInChildren<Health>().maxValue = info[spawnedObjects.Count - 1].Blood;
                            if (info[spawnedObjects.Count - 1].GunSpeed > 0)
                                enemy.GetComponentInChildren<Gun>().speed = info[spawnedObjects.Count - 1].GunSpeed;
                        }
                    }
                }
               isSpawned = true;
            }
            // Only a real spawn uses up a count.
            if(isSpawned && !isCheck)
                spawncount--;
        }
        return isSpawned;
    }
}
