/*
 * On hitting a Trigger-tagged collider that has a parent, calls OnActive with it on every
 * TriggerActive in that parent and its children.
 */
using UnityEngine;

public class CollisionActive : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Trigger" && collision.collider.transform.parent != null)
        {
            TriggerActive[] triggerComponent = collision.collider.transform.parent.GetComponentsInChildren<TriggerActive>();
            foreach (TriggerActive item in triggerComponent)
            {
                item.OnActive(collision.collider);
            }
        }
    }
}
