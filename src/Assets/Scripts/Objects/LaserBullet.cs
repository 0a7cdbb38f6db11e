/*
 * Draws a beam each frame from the gun's muzzle along the gun-to-muzzle direction, raycasting up
 * to distance against layerCast. On a hit, the line ends at the hit point and each Health found
 * takes damage scaled by frame time unless on layerNotDamaged. A pooled impact effect is then
 * spawned. Without a hit, the line runs its full length. Nothing happens until Init supplies a
 * gun.
 */
using UnityEngine;

public class LaserBullet : BulletBase
{
	public float distance = 10;
	public LayerMask layerNotDamaged;
	public LayerMask layerCast;
    public GameObject bulletEffect;
	LineRenderer line;
    Gun gun;
	// Use this for initialization
	void Awake ()
	{
		
	}

    void OnEnable()
    {
        line = GetComponent<LineRenderer>();
        // Resetting both points clears the previous beam when a pooled laser is reused.
        line.SetPositions(new Vector3[]{Vector3.zero, Vector3.zero});
    }

    public override void Init(Vector2 direction, Gun gun, GameObject target)
    {
        this.direction = direction;
        this.gun = gun;
        base.Init(direction, gun, target);
    }
	
	// Update is called once per frame
    void Update()
    {
        if (gun == null)
            return;
        Vector3 pos = gun.gunEffect.transform.position;
        direction = pos - gun.transform.position;
        direction.Normalize();
        RaycastHit2D hit = Physics2D.Raycast(pos, direction.normalized, distance, layerCast);
        pos.z = -4;
        line.SetPosition(0, pos);

        if(hit)
        {
            pos = hit.point;
            pos.z = -4;
            line.SetPosition(1, pos);
            Health[] hs = null;
            // A DamageSeparate collider damages only Health on its own object. Otherwise Health on
            // the collider's object and all its children is hit.
            if(hit.collider.tag == "DamageSeparate")
            {
                hs = hit.collider.GetComponents<Health>();
            }
            else 
            {
                hs = hit.collider.transform.GetComponentsInChildren<Health>();
            }
            
            foreach (Health h in hs)
            {
                    if (h != null && ((1 << h.gameObject.layer) & layerNotDamaged) == 0)
                    {
                        // Damage is per second, e.g. damage 50 at 60 fps is about 0.83 per frame.
                        h.Decrease(Time.deltaTime * damage, direction);
                    }
            }
            
            // An impact effect is drawn from the pool on every frame that a Health is found.
            if(hs.Length > 0)
            {
                GameObjectCached.GetObject(bulletEffect, hit.point);
            }
        }
        else {
            line.SetPosition(1, pos + distance * new Vector3(direction.x, direction.y, 0));
        }
    }
}
