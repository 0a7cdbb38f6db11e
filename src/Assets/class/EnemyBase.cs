/*
 * Shared enemy setup. Awake finds the enemy's Health, Gun and Rigidbody2D, counts a defeated enemy
 * when its health empties, and registers it with GameManager for freezing and the enemy count.
 * OnFrozen stops the gun and the horizontal motion and sets isFrozen, which Enemy.Update checks.
 * OnDeFrozen clears that flag.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    protected bool isFrozen;
    protected Health health;
    protected Gun gun;
    protected Rigidbody2D body;

    void Awake()
    {
        health = GetComponentInChildren<Health>();
        gun = GetComponentInChildren<Gun>();
        body = GetComponent<Rigidbody2D>();

        if (health != null)
        {
            health.OnEmpty += OnEmptyHealth;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.RegisterFrozenObject(this);
            GameManager.Instance.IncCountEnemy();
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.RemoveFrozenObject(this);
        }
    }

    void OnEmptyHealth(Health h, Vector2 force)
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.IncDefeatedEnemy();
        }
    }

    public virtual void OnFrozen()
    {
        isFrozen = true;
        if (gun != null)
        {
            gun.Stop();
        }
        if (body != null)
        {
            body.velocity = new Vector2(0, body.velocity.y);
        }
    }

    public virtual void OnDeFrozen()
    {
        isFrozen = false;
    }
}
