/*
 * Drives the player character: it spawns the chosen character and gun prefabs, turns keyboard,
 * on-screen button and cross-platform axis input into Rigidbody2D motion or car control, and
 * reacts to collisions, triggers and item pickups. Update and FixedUpdate both return early unless
 * state is Alive. That state is only set here by Respawn, after CreatePlayer has filled the
 * animator, PlayerInfo and gun references they use. Health callbacks route damage and death here,
 * and death slows time before asking GameManager for game over. Ground probing in IsGround also
 * records the respawn point later used by Respawn.
 */
using System;
using System.Collections; 
using UnityEngine; 

public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Set by both the constructor and Awake, so Instance refers to whichever controller was
	/// created or awakened last.
	/// </summary>
	private static PlayerController _Instance;
	public GameObject[] players; 
	public GameObject[] guns;
	public int grenadeCount = 3;
	public float speed = 0.1f;

	/// <summary>
	/// Matched against each prefab Gun.id in InitGun; "1" is the fallback gun, which gets unlimited
	/// bullets.
	/// </summary>
	public string gunId = "1";

	public PlayerState state; 
	public GameObject shield;
	public GameObject grenade;
	public GameObject IceEffect;
	public GameObject CoinEffect;

	private bool isFrozing = false;

	private bool isMoveLeft = false;
	private bool isMoveRight = false;
	private bool isRunning = false;
	private bool isGround = false;
	private bool isWater = false;
	private bool isDrive = false;
	private GameObject groundObject;
	private GameObject savePointObject;
	/// <summary>
	/// Offset from savePointObject, not a world position, so Respawn follows the saved object if it
	/// has moved since.
	/// </summary>
	private Vector3 lastSavePoint = Vector3.zero; 
	private float lastSaveTime =0f;

	private Car currentCar;

	private int playerIndex = 1;
	private PlayerInfo player;
	private Animator playerAnimator;  
	private Rigidbody2D rigidBody;
	private Health health;
	private Collider2D playerCollider;
	/// <summary>
	/// Bitmask from LayerMask.GetMask, compared in Update against one shifted bit of the ground
	/// object's layer.
	/// </summary>
	private int water; 
    
    private Gun gun;
    /// <summary>
    /// Allows FixedUpdate to switch the animator back to Idle or Run once the player lands or
    /// stops.
    /// </summary>
    private bool isCheckIdle = false;
	private bool isJumpNext = false;
	private bool isJumping = false;

	private int jumpState = Animator.StringToHash("Base Layer.Jump");
	private int doubleJumpState = Animator.StringToHash("Base Layer.DoubleJump");
	private int currentAnimState;

	/// <summary>
	/// Cleared by touching a "DisableContinue" object and set again by any other untagged-case
	/// collision; both this and canContinueLevel must be true for game over to offer continuing.
	/// </summary>
	private bool canContinueHere = true;
	private bool canContinueLevel = true;

	public PlayerController()
	{
		_Instance = this;
	}

	public static PlayerController Instance
	{
		get
		{
			return _Instance;
		}
	}

	void Awake()
	{
		_Instance = this;
	 	// Starts Dead and kinematic so Update and FixedUpdate do nothing until CreatePlayer and
	 	// Respawn run.
	 	state = PlayerState.Dead;
	 	shield.SetActive(false);
	 	playerCollider = GetComponent<Collider2D>();

	 	rigidBody = GetComponent<Rigidbody2D>();
		health = GetComponentInChildren<Health>();
	 	health.OnEmpty = OnDead;
	 	health.OnDecrease = OnHealthDecreased;
	 	rigidBody.isKinematic = true;	 	
		water = LayerMask.GetMask("Water");
	}

	public PlayerInfo GetPlayerInfo()
	{
		return player;
	}

	public GameObject GetCurrentPlayerPrefab() 
	{
		return players[playerIndex];
	}

	public void CreatePlayer(float health)
	{
		// Sets only the maximum; the current value is left for Health.ResetValue in Respawn to
		// fill.
		this.health.maxValue = health;

		playerIndex =  PlayerPrefs.GetInt("PLAYER_INDEX");

		// Replaces any character from an earlier call, so CreatePlayer can run again without
		// stacking models.
		if (playerAnimator != null)
		{
			Destroy(playerAnimator.gameObject);
			playerAnimator = null;
		}

		GameObject playerObject = Instantiate(players[playerIndex]) as GameObject;

		playerObject.transform.SetParent(this.transform);

		playerObject.transform.localPosition = Vector3.zero;
		// Every component is multiplied by the absolute parent x scale, and the model's own x is
		// made positive so the parent's sign alone decides facing.
		playerObject.transform.localScale = Mathf.Abs(transform.localScale.x)*new Vector3(Mathf.Abs(playerObject.transform.localScale.x),playerObject.transform.localScale.y,playerObject.transform.localScale.z);


		player = playerObject.GetComponent<PlayerInfo>();
		playerAnimator = playerObject.GetComponent<Animator>();

		//gun
		string gunId = PlayerPrefs.GetString("GUN_ID", string.Empty);
		if (gunId.Length > 0)
		{
			this.gunId = gunId;
		}

		// The stored gun choice is cleared right after reading, so it applies to one CreatePlayer
		// call only.
		PlayerPrefs.SetString("GUN_ID", string.Empty);
		InitGun();

		rigidBody.isKinematic = false;

		state = PlayerState.Start;

		UIManager.Instance.UpdateGrenadeInfo(grenadeCount);
		UIManager.Instance.UpdateBullet(gun.bulletCount);
	}

	public void PlayStart()
	{
		playerAnimator.SetTrigger("Start");
	}

	public float GetHealthPercent()
	{
		return health.GetPercent();
	}

	public void ChangeToSadFace()
	{
		AudioManager.Instance.Play("uup");
		player.Sad();
		canContinueLevel = false;
	}

	public void DisableContinue()
	{
		canContinueLevel = false;
	}

	private void InitGun()
	{
		// The first prefab whose id equals gunId replaces the current gun; if none matches, the
		// old gun stays.
		foreach (GameObject prefab in guns)
		{
			Gun g = prefab.GetComponent<Gun>();

			if (g.id == gunId)
			{	

				if (gun != null)
				{
					Destroy(gun.gameObject);
				}

				GameObject gunObject = Instantiate(prefab) as GameObject;
				gunObject.transform.SetParent(player.gunHolder.transform);
				gunObject.transform.localPosition = Vector3.zero;
				gunObject.transform.localRotation = Quaternion.identity;
				// The x scale is forced positive so the gun faces the same way as its holder.
				gunObject.transform.localScale = new Vector3(Mathf.Abs(gunObject.transform.localScale.x),gunObject.transform.localScale.y,gunObject.transform.localScale.z);

				gunObject.name = "Gun";
				
				gun = gunObject.GetComponent<Gun>();
				gun.OnFire = OnGunFire;

				if (gun.id == "1")
				{
					gun.bulletCount = -1; // init free bullet for gun 1
				}

				UIManager.Instance.InitBullet(gun.bulletCount);

				return;
			}
		}
	}

	private void OnGunFire(Gun gun)
	{
		UIManager.Instance.UpdateBullet(gun.bulletCount);

		// An empty limited gun falls back to gun "1", whose count is -1 and so never reaches zero
		// here.
		if (gun.bulletCount == 0)
		{
			gunId = "1";

			InitGun();
		}
	}

	private void OnHealthDecreased(Health h, Vector2 force)
	{
		if (state != PlayerState.Alive)
		{
			return;
		}

		player.SadByTime(0.2f);
		GameManager.Instance.BloodLose();
		UIManager.Instance.ShowBloodEffect();
	}

	public void OnDead(Health h, Vector2 force)
	{
		Dead();
	}

	private void Dead()
	{
		state = PlayerState.Dead;
	 	// The z value is changed so the falling body sits at a different depth from the level.
	 	transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
		playerAnimator.SetTrigger("Dead");

		AudioManager.Instance.Play("die");
		gun.Stop();
		rigidBody.AddForce(800*Vector3.up);

		isMoveLeft = false;
		isMoveRight = false;
		isRunning = false;
		player.Sad(); 

		// Invoke runs on scaled time, so with timeScale 0.3 the 0.5 s delay lasts about 1.67 real
		// seconds; ShowGameOver then restores normal speed.
		Invoke("ShowGameOver", 0.5f);

		Time.timeScale = 0.3f;
	}

	private void ShowGameOver()
	{
		Time.timeScale = 1f;

		GameManager.Instance.GameOver(canContinueLevel && canContinueHere);
	}

	public void WinGame()
	{	
		state = PlayerState.Dead;
		rigidBody.velocity = Vector2.zero;
		player.Fun();
		
		// The integer overload excludes the upper bound, so r is 1 to 4; 1 and 3 play win1, 2 and
		// 4 play win2.
		int r = UnityEngine.Random.Range(1,5);

		playerAnimator.SetInteger("Win", r);

		AudioManager.Instance.PlayMusic("win" + (r%2==1 ? "1" : "2"));

		// State stays Dead for 2 s, blocking movement; Win then lets Update wait for a click to
		// show the win panel.
		Invoke("AllowShowFinishedPanel", 2);
	}

	private void AllowShowFinishedPanel()
	{
		state = PlayerState.Win; 
	}

	public void Respawn()
	{
 		health.ResetValue();
 		// Needs SaveLastPoint to have run first, because savePointObject starts null.
 		transform.position = lastSavePoint + savePointObject.transform.position;
 		state = PlayerState.Alive;

 		// Damage is blocked for 2 s, and ShowShield runs for the same time before enabling it
 		// again.
 		health.DisableDecrease(2f);
 		playerAnimator.SetTrigger("Idle");

 		player.Normal();
 		AudioManager.Instance.Play("ClickOrPickup");

 		StartCoroutine(ShowShield(2f));
	}

	private IEnumerator ShowShield(float time)
	{
		SpriteRenderer[] renderers = playerAnimator.GetComponentsInChildren<SpriteRenderer>();
		// Every 0.2 s the shield is toggled and the character sprites are set to match, so with 2
		// s the player blinks about ten times.
		while (time > 0f)
		{
			time-=0.2f;
			shield.SetActive(!shield.activeSelf);
			SetRenderersEnabled(shield.activeSelf, renderers);			
			yield return new WaitForSeconds(0.2f);
		}

		// The loop can end with the shield off, which would leave the sprites hidden, so they are
		// turned back on here.
		if (!shield.activeSelf)
		{
			SetRenderersEnabled(true, renderers);
		}

 		health.EnableDecrease();
 		shield.SetActive(false);

 		playerAnimator.Rebind();
	}

	private void SetRenderersEnabled(bool isEnabled, params SpriteRenderer[] renderers)
	{
		foreach (SpriteRenderer renderer in renderers)
		{
			if (renderer != null)
			{
				renderer.enabled = isEnabled;
			}
		}
	}

    public void OnLeftDown()
    {
    	isMoveLeft = true;
    }
    public void OnLeftUp()
    {
    	isMoveLeft = false;
    	// On foot only horizontal velocity is cleared, so a fall or jump keeps its vertical speed;
    	// while driving, the car is stopped instead.
    	if (!isDrive)
    	{
			Vector2 v = rigidBody.velocity;
    		v.x = 0;
    		rigidBody.velocity = v;    	
    	}
    	else
    	{
    		currentCar.speed = 0f;
    	}

    }
    public void OnRightDown()
    {
    	isMoveRight = true;
    }
    public void OnRightUp()
    {
    	isMoveRight = false;
    	if (!isDrive)
    	{
	    	Vector2 v = rigidBody.velocity;
	    	v.x = 0;	 
	    	rigidBody.velocity = v;
    	}
    	else
    	{
    		currentCar.speed = 0f;
    	}
    }

    public void OnGrenade()
    {
    	if (grenadeCount > 0)
    	{
    		grenadeCount--;

			// Facing comes from the sign of the x scale, which MoveLeft, MoveRight and Update
			// flip.
			Vector3 direction = transform.localScale.x > 0 ? Vector3.right : Vector3.left; 

			GameObject g = Instantiate(grenade, transform.position, Quaternion.identity) as GameObject;
			g.GetComponent<Grenades>().Throw(direction);
    	}

    	UIManager.Instance.UpdateGrenadeInfo(grenadeCount);
    }

    public void OnFrozen(float time)
    {
    	isFrozing = true;
    	Instantiate(IceEffect, transform.position, Quaternion.identity);
    	Camera.main.GetComponent<CameraController>().Shake();
    	AudioManager.Instance.Play("ice-effect");
    	GameManager.Instance.Frozen(transform.position,40f, time);
    	// Movement input is blocked for a fixed 1 s, while the time argument goes only to
    	// GameManager.Frozen.
    	Invoke("OnAllowMove", 1f);
    }

    private void OnAllowMove()
    {
    	isFrozing = false;
    }

    private bool IsGround()
    {
		LayerMask standingLayers = LayerMask.GetMask("Ground", "Enemy","Default", "FireableItem", "Water");
    	// The first ray starts at the collider's bottom centre and reaches 0.1 below it.
    	Vector3 from = transform.position + playerCollider.bounds.size.y/2 * Vector3.down;
    	RaycastHit2D hit = Physics2D.Raycast(from, Vector2.down, 0.1f, standingLayers);

        if (hit)
        {
        	groundObject = hit.collider.gameObject;

        	// A respawn point is saved at most once every 2 s, only on a collider at least 1.2
        	// wide, with the hit more than 0.6 inside its edge, using transform x as its centre.
        	// For example, a 3 wide platform needs the hit within 0.9 of centre. The object must
        	// also be untagged or "DamageSeparate" and have a z rotation of at most 2 degrees.
        	if (Time.timeSinceLevelLoad - lastSaveTime > 2)
        	{
        		if (hit.collider.bounds.size.x/2 >= 0.6f)
        		{
		        	if (Mathf.Abs(hit.point.x - hit.collider.transform.position.x) < hit.collider.bounds.size.x/2 - 0.6f && groundObject != null)
		    		{
		    			if (groundObject.tag == null ||groundObject.gameObject.tag == "Untagged" || groundObject.gameObject.tag == "DamageSeparate")
		    			{
		    				if (Mathf.Abs(groundObject.transform.rotation.eulerAngles.z) <= 2)
			        		{
			    				SaveLastPoint(groundObject);
			        		}
		    			}
		        	}
		        }
	        }
        	return true;
        }
    	// If the centre misses, rays 0.1 to the right and left of centre also count as standing,
    	// but save no point.
    	hit = Physics2D.Raycast(from + 0.1f*Vector3.right,Vector2.down, 0.1f, standingLayers);
        if (hit)
        {
        	groundObject = hit.collider.gameObject;
        	return true;
        }

    	hit = Physics2D.Raycast(from + 0.1f*Vector3.left,Vector2.down, 0.1f, standingLayers);
        if (hit)
        {
        	groundObject = hit.collider.gameObject;
        	return true;
        }

        // Sideways rays treat touching a collider with friction of at least 1 as grounded, so such
        // walls allow jumping. groundObject is cleared, so Update then never marks the player as
        // in water.
        Vector3 from1 = transform.position + playerCollider.bounds.size.x/2*Vector3.right;
        hit = Physics2D.Raycast(from1,Vector2.right,0.1f, standingLayers);
        if (hit && hit.collider.friction >= 1f)
        {
        	groundObject = null;
        	return true;
        }
      	from1 = transform.position + playerCollider.bounds.size.x/2*Vector3.left;
        hit = Physics2D.Raycast(from1,Vector2.left,0.1f, standingLayers);
        if (hit && hit.collider.friction >= 1f)
        {
        	groundObject = null;
        	return true;
        }

        return false;
    }
 
    void OnCollisionEnter2D(Collision2D collision)
	{
		if (state != PlayerState.Alive)
		{ 
			return;
		}

		if (collision.gameObject.tag == "Item")
		{
			ProcessItem(collision.collider);
		}
		else if (collision.gameObject.tag == "Jumper")
		{
			// A jumper launches the player only when the first contact normal points upward.
			if (collision.contacts[0].normal.y > 0)
			{
				Jumper(collision.collider);
			}
		}
		else if (collision.gameObject.tag == "Trigger")
		{
			TriggerActive[] triggers = collision.collider.transform.parent.GetComponentsInChildren<TriggerActive>();
			foreach (TriggerActive t in triggers)
			{
				t.OnActive(collision.collider);
			}
		}
		else if (collision.gameObject.tag == "Car")
		{
			if (!isDrive)
			{
				currentCar = collision.gameObject.GetComponent<Car>();
				ControlButtons.Instance.ShowHideEnterCar(true);
			}
		}
		else if (collision.gameObject.tag == "Dead")
		{ 
			health.Decrease(health.maxValue);
		}
		else if (collision.gameObject.tag == "DisableContinue")
		{
			canContinueHere = false;
		}
		else 
		{
			// Any collision not matched above lets continuing here again.
			canContinueHere = true;
		}
	}

	private void Jumper(Collider2D collider)
	{
		Animator animator = collider.GetComponent<Animator>();
		if (animator != null)
		{
			animator.Play("Jump");
		}

		Invoke("JumperForce", 0.1f);
	}

	private void JumperForce()
	{
		// A player already moving up gets the weaker 500 push; one falling or at rest gets 700.
		if (rigidBody.velocity.y > 0)
		{
			JumpByForce(500);
		}
		else 
		{
			JumpByForce(700);
		}
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Car")
		{ 
			ControlButtons.Instance.ShowHideEnterCar(false);
		}
	}

	/// <summary>
	/// Public and called from OnTriggerEnter2D, so other scripts can pass a trigger collider in as
	/// if the player had touched it.
	/// </summary>
	public void ProcessTrigger(Collider2D collider)
	{
		if (state != PlayerState.Alive)
		{
			return;
		}

		if (collider.gameObject.tag == "Coin")
		{ 
			// The collider is disabled at once so the coin cannot be counted again before Destroy
			// takes effect.
			collider.enabled = false;
			GameManager.Instance.HitCoin(1);
			Instantiate(CoinEffect, transform.position - Vector3.forward, Quaternion.identity);
			AudioManager.Instance.Play("coin");
			Destroy(collider.gameObject);
		}
		else if (collider.gameObject.tag == "Item")
		{
			ProcessItem(collider);
		}
		else if (collider.gameObject.tag == "Trigger")
		{
			if (collider.transform.parent != null)
			{
				TriggerActive[] triggers = collider.transform.parent.GetComponentsInChildren<TriggerActive>();
				foreach (TriggerActive t in triggers)
				{
					t.OnActive(collider);
				}
			}
		}
		else if (collider.gameObject.tag == "StopTrigger")
		{
			if (collider.transform.parent != null)
			{
				TriggerActive[] triggers = collider.transform.parent.GetComponentsInChildren<TriggerActive>();
				foreach (TriggerActive t in triggers)
				{
					t.OnDeActive();
				}
			}
		}
		else if (collider.gameObject.tag == "Jumper")
		{
			Jumper(collider);
		}
		else if (collider.gameObject.tag == "CheckPoint")
		{
			GameManager.Instance.HitCheckPoint(collider.gameObject);
		}
		else if (collider.gameObject.tag == "NextSection")
		{
			collider.enabled = false;
			GameManager.Instance.GenerateNextSection();
		}
		else if (collider.gameObject.tag == "Dead")
		{ 
			health.Decrease(health.maxValue);
		}
		else if (collider.gameObject.tag == "Instruction")
		{ 
			UIManager.Instance.ShowInstruction(collider.GetComponent<Instruction>().info);
			// Disabled after showing, so each instruction appears only once.
			collider.enabled = false;
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		ProcessTrigger(collider);
	}

	private void ProcessItem(Collider2D collider)
	{
		Item item = collider.gameObject.GetComponent<Item>();

		// The item's createdObject is spawned at the item's position before its effect is applied.
		CreateObject.CreateObjects(item.createdObject, collider.transform.position);

		if (item.type == ItemType.Gun)
		{
			gunId = item.data.ToString();
			InitGun(); 
		}
		else if (item.type == ItemType.Bullet)
		{
			// A count of -1 marks unlimited bullets, so ammo pickups do not change it.
			if (gun.bulletCount >= 0)
				gun.bulletCount += item.data;
			UIManager.Instance.UpdateBullet(gun.bulletCount);
		}
		else if (item.type == ItemType.Shield)
		{
			ShowShield();
			// The shield is hidden again after item.data seconds.
			Invoke("HideShield", item.data);
		}  
		else if (item.type == ItemType.Blood)
		{
			health.value = 0;
		} 
		else if (item.type == ItemType.Grenade)
		{
			grenadeCount+=item.data;
			UIManager.Instance.UpdateGrenadeInfo(grenadeCount);
		}

		if (item.pickUpSound != null && item.pickUpSound.Length > 0)
		{
			AudioManager.Instance.Play(item.pickUpSound);
		}
		Destroy(collider.gameObject);
	}

	private void ShowShield()
	{
		shield.SetActive(true);

		health.DisableDecrease();
	}

	private void HideShield()
	{
		shield.SetActive(false);
		health.EnableDecrease();
	}

	public void SaveLastPoint(GameObject offSetObject)
	{
		lastSaveTime = Time.timeSinceLevelLoad;
		// Stored relative to the object under the player. For example, if the player is at (10, 2)
		// over a platform at (8, 1), the offset is (2, 1).
		lastSavePoint = transform.position - offSetObject.transform.position;
		savePointObject = offSetObject;
	}

	public void Idle()
	{
		isRunning = false;
		isJumping = false;
		isMoveLeft = false;
		isMoveRight = false;
		playerAnimator.SetTrigger("Idle");
	}

    public void MoveLeft()
    {
    	if (isFrozing)
    	{
    		return;
    	}

    	if (state != PlayerState.Alive)
		{
			return;
		}

		Vector2 v = rigidBody.velocity;

		// Speed is first raised to at least half of speed, then moved to full speed by up to 1.
		// With the default 0.1, a standing player goes to -0.05 and then straight to -0.1.
		if (v.x > -speed/2)
		{
			v.x = -speed/2;
		}
		v.x = Mathf.MoveTowards(v.x, -speed, 1f);

		if (!isRunning)
		{  
			isRunning = true;
			if (!isDrive)
			{
				if (isGround || !isJumping)
				{
					playerAnimator.SetTrigger("Run");
					isCheckIdle = true;
				}
			}
		}
		
		if (!isDrive) 
		{
			v.y = rigidBody.velocity.y;
			rigidBody.velocity = v;
			// While firing, the player keeps facing the aim direction instead of the walk
			// direction.
			if (!gun.isFiring)
			{
				Vector3 s = transform.localScale;
				s.x = -Mathf.Abs(s.x);
				transform.localScale = s;
			}
		}
		else 
		{
			// While driving, the computed speed goes to the car and the player body is not moved.
			currentCar.MoveLeft(v.x);
		}
    }
 
    public void MoveRight()
    {
    	if (isFrozing)
    	{
    		return;
    	}
    	
    	if (state != PlayerState.Alive)
		{
			return;
		}
       
       	Vector2 v = rigidBody.velocity;
       	if (v.x < speed/2)
       	{
       		v.x = speed/2;
       	}
    	v.x = Mathf.MoveTowards(v.x, speed, 1f);

    	if (!isRunning)
    	{  
    		if (!isDrive)
			{
				if (isGround || !isJumping)
				{
					playerAnimator.SetTrigger("Run");
					isCheckIdle = true;
				}
			}
			isRunning = true;
    	}
        
		if (!isDrive)
		{ 
			v.y = rigidBody.velocity.y;
			rigidBody.velocity = v;
			if (!gun.isFiring)
			{
				Vector3 s = transform.localScale;
				s.x = Mathf.Abs(s.x);
				transform.localScale = s;
			}
		}
		else 
		{
			currentCar.MoveRight(v.x);
		}
    }

    public void EnterCar(Car car)
    {   
    	isDrive = true;
    	// The car is handed the player's Rigidbody2D.
    	car.EnterCar(rigidBody);
    	currentCar = car;
    }

    public void DriveCar()
    {
    	EnterCar(currentCar);

    	StartDriveCar();
    } 

    public void StartDriveCar()
    {
    	currentCar.StartDrive();
    	playerAnimator.SetTrigger("Drive");
    }

    public void ExitCar()
    {

		playerAnimator.SetTrigger("Jump");

    	JumpByForce(600);
    }
 
    public void Jump()
    {
    	isCheckIdle = false;

    	if (isFrozing)
    	{
    		return;
    	}

    	if (state != PlayerState.Alive)
		{
			return;
		}
       
		if (isDrive)
		{
			// Jumping in an auto car makes the car jump; in any other car it means getting out,
			// with a 600 push.
			if (currentCar.isAutoCar)
			{
				currentCar.Jump();
			}
			else
			{
				isDrive = false;
				playerAnimator.SetTrigger("Jump");

				isJumping = true;
				currentCar.GetComponent<Car>().ExitCar();

				ExitCar();
			}
		}
		else if (isGround)
		{   
			isJumpNext = false;
    		// On foot, jumping needs isGround from the last IsGround call, and uses a 550 push.
    		JumpByForce(550);
		}  
    }

    private void JumpByForce(float force = 700)
    {
    	rigidBody.AddForce(force*Vector2.up);
    	// AddForce takes effect at the next physics step, so this still reads the speed from
    	// before the push; a rising player gets the DoubleJump clip.
    	if (rigidBody.velocity.y > 0)
    	{
    		playerAnimator.Play("DoubleJump");
    	}
    	else 
    	{
    		playerAnimator.Play("Jump");
    	}
    	AudioManager.Instance.Play("jump");

    	isRunning = false;
    	isJumping = true;
    	// The idle check is delayed 0.2 s so FixedUpdate does not see the player still grounded at
    	// take-off and play Idle.
    	Invoke("EnableCheckIdle", 0.2f);
    }

    private void EnableCheckIdle()
    {
    	isCheckIdle = true;
    }

    private void JumpThrougGround() 
    {
    	// While rising, rays reach 0.5 above the head at centre, then the right edge, then the
    	// left edge, and stop at the first hit.
    	if (rigidBody.velocity.y > 0)
    	{
	    	RaycastHit2D hit = Physics2D.Raycast(transform.position + playerCollider.bounds.size.y/2*Vector3.up, Vector3.up,0.5f, LayerMask.GetMask("Ground","Default"));
	    	if (hit)
	    	{
	    		if (CanJumpThrough(hit))
				{
					Physics2D.IgnoreCollision(GetComponent<Collider2D>(), hit.collider, true);
					StartCoroutine(DisableJumpThrough(hit.collider));
				}
	    	}
	    	else 
	    	{
		    	hit = Physics2D.Raycast(transform.position + playerCollider.bounds.size.y/2*Vector3.up + playerCollider.bounds.size.x/2*Vector3.right, Vector3.up,0.5f, LayerMask.GetMask("Ground","Default"));
		    	if (hit)
		    	{ 
		    		if (CanJumpThrough(hit))
					{
						Physics2D.IgnoreCollision(GetComponent<Collider2D>(), hit.collider, true);
						StartCoroutine(DisableJumpThrough(hit.collider));
					}
		    	}
		    	else 
		    	{
			    	hit = Physics2D.Raycast(transform.position + playerCollider.bounds.size.y/2*Vector3.up + playerCollider.bounds.size.x/2*Vector3.left, Vector3.up,0.5f, LayerMask.GetMask("Ground","Default"));
			    	if (hit && CanJumpThrough(hit))
		    		{
						Physics2D.IgnoreCollision(GetComponent<Collider2D>(), hit.collider, true);
						StartCoroutine(DisableJumpThrough(hit.collider));
					}
		    	}
		    }
		}
    }

    private bool CanJumpThrough(RaycastHit2D hit)
    {
    	if (hit.collider.gameObject.tag != null && hit.collider.gameObject.tag != "Untagged" && hit.collider.gameObject.tag != "DamageSeparate")
    	{
    		return false;
    	}

		// Only a thin platform passes: the collider's top, with transform y taken as its centre,
		// must be less than 1 above the hit point. A platform at y 5 with height 1 has its top at
		// 5.5, so a hit at 4.6 passes and one at 4.5 does not.
		if (hit.collider.bounds.size.y/2 + hit.collider.gameObject.transform.position.y - hit.point.y < 1)
		{
			return true;
		}
		return false;
    }

    private IEnumerator DisableJumpThrough(Collider2D collider)
    {
		// Only on foot is the z value changed and the wait made until upward speed ends; collision
		// with the platform is then turned back on.
		if (!isDrive)
		{
    		transform.position = new Vector3(transform.position.x, transform.position.y, -4f);
			while (rigidBody.velocity.y > 0)
			{
				yield return new WaitForSeconds(0.1f);
			}
    		transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
		}

    	Physics2D.IgnoreCollision(GetComponent<Collider2D>(), collider, false);
    }

    void Update()
    {
    	// This runs before the Alive check because the win state must still react to a click.
    	if (state == PlayerState.Win)
    	{
    		if (Input.GetMouseButtonDown(0))
    		{
    			state = PlayerState.Finished;
    			player.Normal();
    			playerAnimator.SetTrigger("Idle");

    			AudioManager.Instance.StopMusic();
    			GameManager.Instance.ShowWinPanel();
    		}
    	}

    	if (state != PlayerState.Alive)
		{
			return;
		} 

		isGround = IsGround();
		isWater = false;
		if (isGround && groundObject != null)
		{
			// True only when the single-layer mask equals the one bit of the ground object's
			// layer.
			isWater = 1 << groundObject.layer == water;
		} 
        // The arrow keys call the same handlers as the on-screen buttons.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
        	OnLeftDown();
        }
        else if(Input.GetKeyUp(KeyCode.LeftArrow))
        {
        	OnLeftUp();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
        	OnRightDown();
        }
        else if(Input.GetKeyUp(KeyCode.RightArrow))
        {
        	OnRightUp();
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
        	Jump();
        }
        else if (isJumpNext && isGround)
        {
        	Jump();
        }

        float v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");
        float h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
        if (!isDrive)
       	{
	        playerAnimator.SetFloat("Vertical", v);
	        playerAnimator.SetFloat("Horizontal", h);

	        Vector3 scale = transform.localScale;
	        // Any axis input beyond 0.01 switches the jump button to variant 2 and turns the
	        // player toward the horizontal input; no input restores variant 1.
	        if (Mathf.Abs(v) >= 0.01f || Mathf.Abs(h) >= 0.01f)
	        {
	        	ControlButtons.Instance.SwitchJumpButton(2);

	        	if (!isDrive)
	       		{
		        	if (h > 0)
		        	{
						scale.x = Mathf.Abs(scale.x);
		        	}
		        	else if (h < 0)
			        {
						scale.x = -Mathf.Abs(scale.x);
		        	}
		        }
	        }
	        else
	        {
	        	ControlButtons.Instance.SwitchJumpButton(1);
	        }
	        
        	gun.isFiring = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Fire");

        	// Applied after the firing flag is read, so aiming overrides the walk direction that
        	// MoveLeft and MoveRight leave while firing.
        	transform.localScale = scale;
	    }
	    else
	    {
	    	currentCar.SetFire(v,h);
	    }
    }

    void FixedUpdate()
    {
    	if (state != PlayerState.Alive)
		{
			return;
		} 

		isGround = IsGround();

		// Compares full-path hashes of the current animator state against the Jump and DoubleJump
		// hashes computed from their layer paths.
		currentAnimState = playerAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

		bool isJumpState = currentAnimState == jumpState || currentAnimState == doubleJumpState;
		if (isJumpState)
		{
        	JumpThrougGround();
		}

   		// Left wins when both directions are held.
   		if (isMoveLeft)
        {
        	MoveLeft();
        }
        else if (isMoveRight)
        {
        	MoveRight();
        }

        if (isCheckIdle && isGround)
        {
        	// Returns to Idle when running has nearly stopped, or when a jump clip is playing and
        	// the player is no longer rising. Landing while a direction is held goes back to Run
        	// instead.
        	if ( (isRunning && rigidBody.velocity.magnitude <= 0.1f) || (isJumpState && rigidBody.velocity.y <= 0f))
        	{
        		if (!isDrive)
        		{
					if (isJumpState && (isMoveLeft || isMoveRight))
					{
		        		playerAnimator.SetTrigger("Run");
		        		isCheckIdle = true;
					}
					else 
					{
        				playerAnimator.SetTrigger("Idle");
        				isCheckIdle = false;
        			}
        		}
        		isRunning = false;
        	}
        }
    }  
}
