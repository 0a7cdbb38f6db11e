/*
 * Fires at a fixed interval while isFiring is set and ammo remains, but only while the player is
 * Alive. Each Shot takes a bullet from GameObjectCached and aims it along the muzzle effect's
 * offset from its parent. It shows the muzzle effect for 0.4 seconds, plays a sound and raises
 * OnFire. OnReadyToFire is raised once, within one second before each shot. Stop also restarts the
 * interval.
 */
using UnityEngine;

public class Gun : MonoBehaviour {
	public GameObject bullet;
    public GameObject extrasbullet;
	public GameObject gunEffect;
	/// <summary>
	/// Seconds between shots, not a rate.
	/// </summary>
	public float speed = 0.8f;
	public float extraRatio = 0.3f;
    public string id = "1";
	public string shotSound = "shotguns";
	/// <summary>
	/// Only positive counts are decremented, so a negative count never runs out, and zero stops
	/// firing.
	/// </summary>
	public int bulletCount = 1000;

	public bool isFiring;
    float lastFireTime;
    public GunEventHandler OnReadyToFire;
    public GunEventHandler OnFire;
	void Start () {
		gunEffect.SetActive(false);
	}
	void DisableFire()
	{
		gunEffect.SetActive(false);
	}

	void OnEnable()
	{
		// Restarting the timer on enable makes the first shot wait a full interval.
		lastFireTime = Time.timeSinceLevelLoad;
	}

    public void Stop()
    {
		isFiring = false;
		lastFireTime = Time.timeSinceLevelLoad;
		DisableFire();
    }

	public void Fire()
	{
		isFiring = true;
	}

    bool isReadyToFire = false;
    float timeToDisabled = 0;
	void Update () {
		if(PlayerController.Instance == null || PlayerController.Instance.state != PlayerState.Alive)
			return;

		if(isFiring && bulletCount != 0)
        {
            // For example, with speed 2.5 the shot comes at 2.5 s and OnReadyToFire at 1.5 s. With
            // speed at or below 1, it is raised right after each shot.
            if ((speed - Time.timeSinceLevelLoad + lastFireTime <= 1) && OnReadyToFire != null && !isReadyToFire)
            {
                OnReadyToFire(this);
                isReadyToFire = true;
            }

			if(Time.timeSinceLevelLoad - lastFireTime >= speed)
			{
				Shot();
			}
		}

        if(timeToDisabled > 0)
        {
            timeToDisabled -= Time.deltaTime;
            if(timeToDisabled <= 0)
            {
                gunEffect.SetActive(false);
            }
        }
	}

    protected virtual GameObject GetBullet()
    {
		GameObject cbullet = bullet;
		// This is true with probability about extraRatio, e.g. 0.3 gives about 30% extra bullets.
		if (extrasbullet != null && Random.Range(0.0f, 1.0f) >= 1 - extraRatio) {
			cbullet = extrasbullet;
		}
        return cbullet;
    }

	public virtual void Shot()
	{
		lastFireTime = Time.timeSinceLevelLoad;
		gunEffect.SetActive(true);
		AudioManager.Instance.Play(shotSound, 1);


		Vector3 pos = gunEffect.transform.position;
		pos.z = this.transform.position.z - 5;

        GameObject cbullet = GetBullet();
		GameObject obj = GameObjectCached.GetObject(cbullet, pos);

		timeToDisabled = 0.4f;
		BulletBase bb = obj.GetComponent<BulletBase>();
		if(bb != null)
		{
            // The direction follows the muzzle's placement relative to its parent and is passed
            // unnormalized.
            Vector2 dir = (gunEffect.transform.position - gunEffect.transform.parent.position);
			bb.Init(dir, this, null);
		}

		if(bulletCount > 0)
        {
			bulletCount--;
		}

        if(OnFire != null)
        {
            OnFire(this);
        }

        isReadyToFire = false;
	}
}
