/*
 * Spawns an explosion effect and sound, then damages every Health within rangeForce. Its own
 * Health, null entries and excluded layers are skipped. Damage and a second value are both scaled
 * by distance. It explodes when its own Health empties. It destroys its object unless that Health
 * is set to destroy on death.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explodable : MonoBehaviour {
	public float rangeForce = 10;
	public float damage = 80;
	public float explosionScale;
	public GameObject explosion;
	public string explosionSound;
	public LayerMask layerNotDamage;
	public float minDamage;

	Health health;

	void Start () {
		health = GetComponent<Health>();
		if(health != null)
		{
            health.OnEmpty += OnEmtyHealth;
		}
	}

    void OnEmtyHealth(Health h, Vector2 force)
    {
        Explode();
    }

	public void Explode()
	{
		Vector3 pos = this.transform.position;
        pos.z -= 3;
		GameObject exp = GameObject.Instantiate(explosion, pos, Quaternion.identity) as GameObject;
		if (explosionScale > 0)
        {
            exp.transform.localScale = new Vector3(explosionScale, explosionScale, 1);
        }
		if(explosionSound != null && explosionSound.Length > 0)
		{
			AudioManager.Instance.Play(explosionSound, 1);
		}

		List<Health> healths = GameManager.Instance.GetAllHealthByRange(transform.position, rangeForce);
		foreach (Health h in healths) 
		{
			// 1 << layer turns the layer index into a mask bit, e.g. layer 8 tests bit 256 of
			// layerNotDamage.
			if ((h != health) && (h != null) && ((1 << h.gameObject.layer) & layerNotDamage) == 0) 
			{
				Vector2 direction = (h.gameObject.transform.position - this.transform.position);
				float mag = direction.magnitude;
				// t = (rangeForce - distance)/rangeForce, which Lerp clamps to 0..1. At distance 5
				// of 10, damage lands midway between minDamage and damage (45 for 10 and 80), and
				// the third argument is 0.25.
				h.Decrease(Mathf.Lerp(minDamage, damage, (rangeForce - mag) / rangeForce), direction.normalized, Mathf.Lerp(0.1f * mag, 0, (rangeForce - mag) / rangeForce));
			}
		}

		if(health == null || !health.isDestroyOnDead) {
			Destroy(this.gameObject);
		}
	}
}
