/*
 * Asset holding the store catalogue: separate lists of characters and guns, each entry with a
 * prefab, texts, an icon and a price that defaults to 1000.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreModel : ScriptableObject {
    public List<StoreItem> players;
    public List<StoreItem> guns;
}

[System.Serializable]
public class StoreItem
{
    public GameObject prefab;
    public string name;
    public string desc;
    public Sprite icon;
    public int price = 1000;
}
