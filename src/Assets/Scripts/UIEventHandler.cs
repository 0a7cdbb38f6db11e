/*
 * Delegates for events that pass a GameObject, a Health with a force, or a Gun.
 */
using UnityEngine;

public delegate void UIEventHandler(GameObject g);

public delegate void HealthBarEventHandler(Health health, Vector2 force);

public delegate void GunEventHandler(Gun gun);
