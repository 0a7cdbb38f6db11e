/*
 * Drives a ground enemy toward the player each frame. It turns to face him, walks until it is
 * within stopDistance, and keeps its gun firing while he is within fireRange. When there is no
 * player, or he is not Alive, it stops firing and halts. While it is frozen it does nothing. Walk
 * sets the horizontal velocity on the Rigidbody2D when there is one, and otherwise moves the
 * transform.
 */
using UnityEngine;

public class Enemy : EnemyBase
{
    public Vector2 velocity;
    public float fireRange = 10;
    public float stopDistance = 3;

    void Update()
    {
        PlayerController player = PlayerController.Instance;
        if (player == null || player.state != PlayerState.Alive)
        {
            if (gun != null && gun.isFiring)
            {
                gun.Stop();
            }
            Walk(0);
            return;
        }

        if (isFrozen)
            return;

        float dx = player.transform.position.x - transform.position.x;
        float side = dx >= 0 ? 1 : -1;

        // face the player
        Vector3 s = transform.localScale;
        s.x = side * Mathf.Abs(s.x);
        transform.localScale = s;

        // walk toward him until near enough
        if (Mathf.Abs(dx) > stopDistance)
            Walk(side * Mathf.Abs(velocity.x));
        else
            Walk(0);

        // fire when he is in range
        if (gun != null)
        {
            if (Mathf.Abs(dx) <= fireRange)
            {
                if (!gun.isFiring)
                    gun.Fire();
            }
            else if (gun.isFiring)
            {
                gun.Stop();
            }
        }
    }

    void Walk(float vx)
    {
        if (body != null)
        {
            body.velocity = new Vector2(vx, body.velocity.y);
        }
        else
        {
            transform.position += new Vector3(vx * Time.deltaTime, 0, 0);
        }
    }
}
