/*
 * Holds the damage and heading shared by bullets. Init sets the direction and keeps the firing gun
 * and the target.
 */
using UnityEngine;

public class BulletBase : MonoBehaviour
{
    public float damage = 10;
    public Vector2 direction;

    protected Gun gun;
    protected GameObject target;

    public virtual void Init(Vector2 direction, Gun gun, GameObject target)
    {
        this.direction = direction;
        this.gun = gun;
        this.target = target;
    }

    public float GetDamage()
    {
        return damage;
    }
}
