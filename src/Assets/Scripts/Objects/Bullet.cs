/*
 * Moves a fired bullet each frame, steers it toward its target and damages what it hits. Update
 * counts down its life, bends its direction toward a live target and then moves it at speed.
 * OnTriggerEnter2D damages the Health components of the hit object, spawns the hit effect and
 * deactivates the bullet. OnEnable restarts the life each time the bullet is activated again.
 */
using UnityEngine;

public class Bullet : BulletBase
{
    public float speed = 10;
    public float turnRate = 3;
    public float timeToLive = 2;
    public LayerMask layerNotDamaged;
    public GameObject hitEffect;

    float timeLeft;

    void OnEnable()
    {
        timeLeft = timeToLive;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        if (target != null && target.activeSelf)
        {
            Vector2 toTarget = target.transform.position - transform.position;
            // Lerp blends by turnRate times deltaTime. With turnRate 3 at 60 fps, the heading
            // moves a twentieth of the way toward the target each frame.
            direction = Vector2.Lerp(direction.normalized, toTarget.normalized, turnRate * Time.deltaTime);
        }
        direction.Normalize();

        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.position += new Vector3(direction.x, direction.y, 0) * speed * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!gameObject.activeSelf)
            return;
        if (((1 << other.gameObject.layer) & layerNotDamaged) != 0)
            return;
        if (other.tag == "Bullet" || other.GetComponent<BulletBase>() != null)
            return;

        Health[] hs = null;
        // With the tag DamageSeparate, only the Health components on the hit object itself take
        // damage. Otherwise every Health in its children takes damage, including the object's own.
        if (other.tag == "DamageSeparate")
        {
            hs = other.GetComponents<Health>();
        }
        else
        {
            hs = other.transform.GetComponentsInChildren<Health>();
        }

        // a trigger zone with nothing to hurt is not a target
        if (hs.Length == 0 && other.isTrigger)
            return;

        foreach (Health h in hs)
        {
            // Each Health is checked again, because a child can sit on a spared layer even when
            // the hit collider does not.
            if (h != null && ((1 << h.gameObject.layer) & layerNotDamaged) == 0)
            {
                h.Decrease(damage, direction);
            }
        }

        if (hitEffect != null)
        {
            GameObjectCached.GetObject(hitEffect, transform.position);
        }

        gameObject.SetActive(false);
    }
}
