using UnityEngine;

public enum ItemType
{
    Bomb,
    Bronzo,
    Coin,
    Bonus,
    Blood,
    Grenade
}

[System.Serializable]
public class CreateObject 
{
    public GameObject Prefab;
    public GameObject Parent;
}

public class Item : MonoBehaviour 
{
    public CreateObject[] createdObject;
    public ItemType type;
    public int data;
    public string pickUpSound;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Dead")
        {
            Destroy(gameObject);
        }
    }
}
