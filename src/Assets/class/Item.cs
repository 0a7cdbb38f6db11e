/*
 * Declares the item kinds and a pickup component that carries a type, an integer value, a sound
 * name and objects to create. An item touching a collider tagged "Dead" destroys itself.
 */
using UnityEngine;

public enum ItemType
{
    Bomb,
    Bronzo,
    Coin,
    Bonus,
    Blood,
    Grenade,
    Gun,
    Bullet,
    Shield
}

public partial class CreateObject 
{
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
