/*
 * Plays a scripted, step-by-step controls tutorial. Start hides showObjects and shows hideObjects;
 * OnStartButton swaps them and plays step 0. PlayStep clears the previous step and poses the
 * player for the step's TutAction. FixedUpdate then loops that action's demo (shooting, jumping,
 * grenades, freezing, scrolling the ways) until PlayNext advances. The car demo is steered through
 * the public Car methods, which set carState; finishing or closing raises the SHOW_TUT count and
 * destroys the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// One tutorial step as set in the inspector: the action to demo, the texts to show, the animator
/// state to play and the starting value of the step timer.
/// </summary>
[System.Serializable]
public class TutStep{
	public TutAction action;
	public string actionName;
	public string actionTitle;
	public float time;
	public string animation;
}
public class TutorialManager : MonoBehaviour {

	public TutStep[] steps;
	int index;
	
	/// <summary>
	/// Step timer in seconds, seeded from the step's time and advanced in FixedUpdate for the Jump,
	/// Grenade and Frozen demos.
	/// </summary>
	float time;

	public Animator finger1;
	public Animator finger2;
	public Text actionName;
	public Text actionTitle;
	Animator anim;
	public GameObject buttonClose;
	public GameObject buttonStart;
	public GameObject buttonNext;
	public UIEventHandler OnClosed;

	public GameObject[] showObjects;
	public GameObject[] hideObjects;
	public GameObject[] ways;
	public Animator player;
	public Animator enemy;
	public GameObject fireStick;
	public GameObject arrow;
	bool isStep;
	public GameObject grenades;
	Gun gun;
	float shottime;
	/// <summary>
	/// Car demo direction: 1 scrolls the ways as if driving right, 2 as if driving left, and 0
	/// holds them still.
	/// </summary>
	byte carState;

	void Start()
	{
		gun = player.GetComponentInChildren<Gun>();
		// No step is active yet; isStep stays false, so FixedUpdate never indexes steps with this
		// value.
		index = -2;
		anim = GetComponent<Animator>();

		foreach(GameObject g in showObjects)
		{
			g.SetActive(false);
		}

		foreach(GameObject g in hideObjects)
		{
			g.SetActive(true);
		}

		// Until the tutorial has been closed once, the close button is hidden and the start button
		// is centred horizontally.
		if(PlayerPrefs.GetInt("SHOW_TUT", 0) == 0)
		{
			buttonClose.SetActive(false);
			RectTransform rt = buttonStart.transform as RectTransform;
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
		}

		enemy.gameObject.SetActive(false);
		buttonNext.SetActive(false);

		arrow.SetActive(false);
	}

	public void OnCloseButton()
	{
		// Counts closes; UIManager.ShowTutorial stops creating the tutorial once this count
		// reaches 5.
		PlayerPrefs.SetInt("SHOW_TUT", PlayerPrefs.GetInt("SHOW_TUT") + 1);
		// The callback runs before the object is destroyed and must be set, as
		// UIManager.ShowTutorial does.
		OnClosed(gameObject);
		Destroy(gameObject);
	}

	public void OnStartButton()
	{
		foreach(GameObject g in showObjects)
		{
			g.SetActive(true);
		}
		
		foreach(GameObject g in hideObjects)
		{
			g.SetActive(false);
		}
		arrow.SetActive(true);
		buttonNext.SetActive(true);
		buttonStart.SetActive(false);
		index =0;
		PlayStep();
	}
	/// <summary>
	/// Each step first clears the previous step's fingers, enemy and gun, then enables only what
	/// its own action needs.
	/// </summary>
	void PlayStep()
	{
		isStep = true;
		TutStep step = steps[index];
		anim.Play(step.animation);
		time = step.time;
		
		actionName.text = step.actionName;
		actionTitle.text = step.actionTitle;
		finger2.StopPlayback();
		finger2.StopPlayback();
		
		finger1.gameObject.SetActive(false);
		finger2.gameObject.SetActive(false);
		
		enemy.gameObject.SetActive(false);
		
		gun.Stop();
		
		switch(step.action)
		{
		case TutAction.MoveLeft:

			finger2.gameObject.SetActive(true);
			finger2.SetTrigger("ShowTap");
			player.SetTrigger("Run");
			// A negative x scale on the parent mirrors the player to face left; the other actions
			// force a positive scale to face right.
			player.transform.parent.localScale = new Vector3(-Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);
			break;
		case TutAction.MoveRight:
			finger2.gameObject.SetActive(true);
			finger2.SetTrigger("ShowTap");
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);
			player.SetTrigger("Run");
			break;
		case TutAction.Car:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);
			break;
		case TutAction.Frozen:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);
			finger2.gameObject.SetActive(true);
			finger2.SetTrigger("ShowTap");
			enemy.gameObject.SetActive(true);
			break;
		case TutAction.Jump:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);

			finger1.gameObject.SetActive(true);
			finger1.SetTrigger("ShowTap");
			player.SetTrigger("Jump");
			shottime = 0;
			break;
		case TutAction.Grenade:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);

			player.SetTrigger("Idle");
			finger1.gameObject.SetActive(true);
			finger1.SetTrigger("ShowTap");
			player.SetTrigger("Run");
			break;
		case TutAction.Fire:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);

			finger1.gameObject.SetActive(true);
			finger1.SetTrigger("Normal");
			player.SetTrigger("Idle");
			break;
		case TutAction.FireAndJump:
			player.transform.parent.localScale = new Vector3(Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);

			finger2.gameObject.SetActive(true);
			finger1.gameObject.SetActive(true);
			finger1.SetTrigger("Normal");
			player.SetTrigger("Jump");
			finger2.SetTrigger("ShowTap");
			break;
		}
	}

	void FixedUpdate()
	{
		if(isStep && index <steps.Length){
			if(steps[index].action == TutAction.Fire || steps[index].action == TutAction.FireAndJump)
			{
				// The fire stick's normalized local offset drives both the aim blend and the
				// facing: an offset of (-3, 4) gives Horizontal -0.6, Vertical 0.8 and a player
				// facing left.
				Vector3 pos = fireStick.transform.localPosition;
				pos = pos.normalized;
				player.SetFloat("Vertical", pos.y);
				player.SetFloat("Horizontal", pos.x);
				player.transform.parent.localScale = new Vector3(Mathf.Sign(pos.x) * Mathf.Abs(player.transform.parent.localScale.x), 
			                                                 player.transform.parent.localScale.y, 1);
				// Fires at most once every 0.5 seconds of accumulated step time.
				if(shottime <= 0)
				{
					gun.Shot();
					shottime = 0.5f;
				}else
				{
					shottime -= Time.deltaTime;
				}
			}
			if(steps[index].action == TutAction.Jump)
			{
				// The timer starts at the step's time, so a value of 1 or more jumps at once;
				// after that the player jumps once a second.
				if(time >= 1)
				{
					player.SetTrigger("Jump");
					time = 0;
				}
				time += Time.deltaTime;
			}
			if(steps[index].action == TutAction.Grenade)
			{
				if(time >= 1)
				{
					// One grenade a second is thrown up and to the right from the player and drawn
					// on the UI sorting layer.
					GameObject g = Instantiate(grenades, player.transform.position, Quaternion.identity);
				
					g.GetComponent<SpriteRenderer>().sortingLayerName = "UI";

					g.GetComponent<Rigidbody2D>().AddForce(300*(Vector2.right + Vector2.up));

					time = 0;
				}
				time += Time.deltaTime;
			}
			if(steps[index].action == TutAction.Frozen)
			{
				// A 4-second cycle, checked from the latest threshold down: the finger appears at
				// 0.8, the enemy freezes at 1, the finger hides at 1.5, and at 4 the enemy thaws
				// and the cycle restarts. Between 1 and 1.5 the freeze call repeats on every step.
				if(time >= 4)
				{
					time = 0;
					enemy.speed = 1;
					GameManager.Instance.Defrozen(enemy.gameObject);
				}else if(time >= 1.5f)
				{
					finger2.gameObject.SetActive(false);
				}
				else if(time >= 1)
				{
					enemy.speed = 0;
				GameManager.Instance.FrozenSprite(enemy.gameObject);
				}else if(time >= 0.8f)
				{
					finger2.gameObject.SetActive(true);
				}
				time += Time.deltaTime;
			}
			if(steps[index].action == TutAction.MoveLeft)
			{
				MoveWay(false);
			}
			if(steps[index].action == TutAction.MoveRight)
			{
				MoveWay(true);
			}
			if(steps[index].action == TutAction.Car)
			{
				if(carState == 1)
				{
					MoveWay(true);
				}else if(carState == 2)
				{
					MoveWay(false);
				}
			}
		}
	}
	/// <summary>
	/// Each of the car methods sets or clears carState, which FixedUpdate reads only during the Car
	/// step.
	/// </summary>
	public void CarEnter()
	{
		arrow.SetActive(true);
		carState = 0;
		finger2.gameObject.SetActive(true);
		finger2.SetTrigger("ShowTap");

	}
	public void CarMoveRight()
	{
		carState = 1;
		finger2.SetTrigger("ShowTap");
		arrow.SetActive(false);
	}
	public void CarMoveLeft()
	{
		carState = 2;
		finger2.SetTrigger("ShowTap");
	}
	public void Finger2Normal()
	{
		carState = 0;
		finger2.SetTrigger("Normal");
	}

	public void StopCar()
	{
		carState = 0;
		finger2.SetTrigger("Normal");
		finger2.gameObject.SetActive(false);
		finger1.gameObject.SetActive(true);
	}

	public void EndCar()
	{
		finger1.gameObject.SetActive(false);
	}
	/// <summary>
	/// Scrolls every way tile by one unit per fixed step, against the player's direction, so
	/// driving right shifts the tiles left.
	/// </summary>
	void MoveWay(bool isRight)
	{
		float dx = 1;
		if(isRight)
		{
			dx = - 1;
		}

		for(int i=0; i<ways.Length; i++)
		{
			RectTransform rt = ways[i].transform as RectTransform;
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + dx, rt.anchoredPosition.y); 
		}

		// The tiles must share the first tile's parent, whose width sets the wrap bounds, and ways
		// must not be empty.
		RectTransform parent = ways[0].transform.parent as RectTransform;
		for(int i=0; i<ways.Length; i++)
		{
			RectTransform child = ways[i].transform as RectTransform;
			if(isRight)
			{
				// A tile more than its own width past the parent's edge jumps ahead by ways.Length
				// times (width - 1). With 3 tiles 100 wide in a 400-wide parent, a tile below x =
				// -300 moves forward by 297.
				if(child.anchoredPosition.x < - parent.sizeDelta.x / 2 - child.sizeDelta.x)
				{
					child.anchoredPosition = new Vector2(child.anchoredPosition.x + ways.Length*(child.sizeDelta.x - 1), child.anchoredPosition.y);
				}
			}else
			{
				if(child.anchoredPosition.x > parent.sizeDelta.x / 2 + child.sizeDelta.x)
				{
					child.anchoredPosition = new Vector2(child.anchoredPosition.x - ways.Length*(child.sizeDelta.x - 1), child.anchoredPosition.y);
				}
			}
		}
	}
	/// <summary>
	/// Advances to the next step, or closes the tutorial after the last one; closing raises
	/// SHOW_TUT and invokes OnClosed.
	/// </summary>
	public void PlayNext()
	{
		isStep = false;
		index ++;
		if(index >= steps.Length)
		{
			OnCloseButton();
		}else{
			PlayStep();
		}
	}
}
