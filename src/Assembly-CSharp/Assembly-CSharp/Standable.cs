using UnityEngine;
using System.Collections.Generic;

public class Standable : MonoBehaviour
{
    //Layers that doesn't stand
    LayerMask layers;

    // The transforms that Standable is standing on
    List<Transform> attachedTransforms = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        // Bullet layers are excluded, so projectiles never get attached.
        layers = LayerMask.GetMask(new string[] { "BulletEnemy", "BulletPlayer" });
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The contact normal must point mostly downward (y below -0.5), not sideways. The other
        // body then becomes a child with zeroed velocity, so it rides along.
        if (collision.contacts[0].normal.y < -0.5f && (1 << collision.gameObject.layer & layers) == 0)
        {
            Animator animator = GetComponent<Animator>();
            collision.collider.transform.SetParent(transform);
            if (collision.collider.GetComponent<Rigidbody2D>() != null)
            {
                collision.collider.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
            attachedTransforms.Add(collision.collider.transform);
            if (animator != null)
                animator.Play("Stand");//"Stand" can replaced with "Idle" if we don't want to press
        }

    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Only unparents transforms that this object attached itself.
        if ((1 << collision.gameObject.layer & layers) == 0 && attachedTransforms.Contains(collision.collider.transform))
        {
            collision.collider.transform.SetParent(null);
            attachedTransforms.Remove(collision.collider.transform);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
