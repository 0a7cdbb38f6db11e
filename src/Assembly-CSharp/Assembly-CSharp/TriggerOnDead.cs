/*
 * Fires the linked trigger, passing no collider, when this object's Health runs empty.
 */
using UnityEngine;

public class TriggerOnDead : MonoBehaviour
{
    public TriggerActive trigger;
    Health health;
    // Use this for initialization
    void Start()
    {
        health = GetComponent<Health>();
        health.OnEmpty = OnDead;
    }

    void OnDead(Health h, Vector2 force)
    {
        trigger.OnActive(null);
    }
}
