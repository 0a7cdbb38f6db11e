/*
 * Drives the in-game UI and is reached through a static instance. InitMenu wires panel callbacks
 * and hides every panel. The other methods show or hide dialogs and HUD parts for game over, level
 * complete, the store, in-app purchase, the timer and the tutorial, often toggling the shared mask
 * panel and spinner. Instructions pass through a queue that Update drains one entry at a time,
 * each entry staying visible until its timeToClose runs out. Callers push coin, bullet, lives,
 * mission and level values, which go straight into texts and images.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class UIManager : MenuBase {

	public GameObject BloodLose;
	public GameObject GrenadeButton;
	public GameObject TopPanel;
	public GameObject Controls;
	public GameObject GameOverPanel;
	public GameObject LevelCompletedPanel;
	public GameObject ReplayPanel;
	public GameObject InstructionPanel;
	public GameObject ConfirmQuitPanel;
	public GameObject TimerPanel;
	public GameObject PanelInApp;
	public GameObject PanelSorry;
	public GameObject PanelLucky;


	float timeBloodEffect;

	static UIManager _Instance;
	/// <summary>
	/// The static pointer is set in the constructor, so Instance refers to the most recently
	/// constructed UIManager.
	/// </summary>
	public UIManager()
	{
		_Instance = this;
	}
	public static UIManager Instance
	{
		get
		{
			return _Instance;
		}
	}
	/// <summary>
	/// Pending instructions; allowIntruction stays false while one is on screen.
	/// </summary>
	List<InstructionInfo> instructions = new List<InstructionInfo>();
	bool allowIntruction = true;
	public Text coinText;

	public Text missionText;
	public Text[] levelsText;
	public Sprite spriteGo;
	public FrozenItem frozenItem;
	public Image bulletFill;
	/// <summary>
	/// The bullet count that means a full bar; zero hides the bar and makes UpdateBullet ignore
	/// updates.
	/// </summary>
	int totalBullet;

	public GameObject[] lives;
	public GameObject tutorial;
	public void InitMenu()
	{
		// These assignments replace any earlier handlers rather than adding to them.
		SettingsPanel.Instance.OnClosed = new UIEventHandler(OnCloseSetting);


		StorePanel.Instance.OnClosePanel = new UIEventHandler(OnStoreClose);
		StorePanel.Instance.OnAcceptPanel = new UIEventHandler(OnStoreAccept);
		IABManager.Instance.OnInitSucceed  = new UIEventHandler(OnInitInAppSucceed);
		IABManager.Instance.OnInitFailed = new UIEventHandler(OnInitInAppFailed);

		GameOverPanel.SetActive(false);
		LevelCompletedPanel.SetActive(false);
		ReplayPanel.SetActive(false);
		InstructionPanel.SetActive(false);
		ConfirmQuitPanel.SetActive(false);
		TimerPanel.SetActive(false);
		PanelInApp.SetActive(false);
		PanelSorry.SetActive(false);
		PanelLucky.SetActive(false);
		ShareFaceBookPanel.Instance.gameObject.SetActive(false);
		missionText.transform.parent.gameObject.SetActive(false);
		SettingsPanel.Instance.gameObject.SetActive(false);
		StorePanel.Instance.gameObject.SetActive(false);
		MessagePanel.Instance.gameObject.SetActive(false);
	}

	public void ShowSorryPanel()
	{
		ShowDialog(PanelSorry, false, "ShowPanel", "HidePanel", false);
	}

	public void ShowLuckyWheel(UIEventHandler OnClosed)
	{
		PanelLucky.GetComponent<LuckyWheel>().ShowPanel(OnClosed);
	}

	public void ShowTutorial(UIEventHandler OnTutoriolClosed)
	{
		// Once the tutorial has been closed five times, the callback runs at once and no tutorial
		// is created.
		if(PlayerPrefs.GetInt("SHOW_TUT") >= 5)
		{
			OnTutoriolClosed(gameObject);
		}else{
			// Created as a child of this UI; its TutorialManager calls the callback when it
			// closes.
			GameObject g = Instantiate(tutorial, gameObject.transform) as GameObject;
			g.GetComponent<TutorialManager>().OnClosed = OnTutoriolClosed;
		}

	}
	public void ShowHideStore(bool isShow, UIEventHandler OnStoreClosed)
	{
		if(isShow)
		{
			maskPanel.SetActive(true);

			// The caller's callback is added to both close and accept, so it runs whichever way
			// the store closes. OnStoreClose and OnStoreAccept then reset both handlers, which
			// drops it so it cannot fire on a later store visit.
			StorePanel.Instance.OnClosePanel += OnStoreClosed;
			StorePanel.Instance.OnAcceptPanel += OnStoreClosed;
			StorePanel.Instance.ShowPanel(GameManager.Instance.GetTotalCoin(), this);
			AudioManager.Instance.Play("click1", 1);
			FBManager.LogAppEvent(AppEventsName.StoreClick, 1);
		}else{
			maskPanel.SetActive(false);
			AudioManager.Instance.Play("click1", 1);
			StorePanel.Instance.GetComponent<Animation>().Play("HidePanel");
		}
	}

	void OnStoreClose(GameObject g)
	{
		// Reassigning here does not stop the caller's handler in the call already running, because
		// a delegate's invocation list is fixed when it is invoked.
		StorePanel.Instance.OnClosePanel  = new UIEventHandler(OnStoreClose);
		StorePanel.Instance.OnAcceptPanel = new UIEventHandler(OnStoreAccept);
		maskPanel.SetActive(false);
	}
	void OnStoreAccept(GameObject g)
	{
		StorePanel.Instance.OnClosePanel  = new UIEventHandler(OnStoreClose);
		StorePanel.Instance.OnAcceptPanel = new UIEventHandler(OnStoreAccept);
		GameManager.Instance.UpdateTotalCoin();
		maskPanel.SetActive(false);
	}

	void OnInitInAppFailed(GameObject g)
	{
		maskPanel.SetActive(false);
		spiner.SetActive(false);
		// After a failed init, the in-app purchase manager is switched off.
		IABManager.Instance.gameObject.SetActive(false);
		MessagePanel.Instance.ShowPanel("Inapp purchase is not supported!", false, this);
	}
	void OnInitInAppSucceed(GameObject g)
	{
		spiner.SetActive(false);
		FBManager.LogAppEvent(AppEventsName.IAPShow, 1);
		ShowDialog(PanelInApp, false, "ShowPanel", "HidePanel", false);
	}

	public void ShowHideLoading(bool isShow)
	{
		maskPanel.SetActive(isShow);
		spiner.SetActive(isShow);
	}
	void OnCloseSetting(GameObject g)
	{
		maskPanel.SetActive(false);
	}
	
	public void ShowGameOver(int mission, bool canContinue)
	{
		TopPanel.GetComponent<Animation>().Play("HideTopPanel");
		GameOverPanel.GetComponent<GameOverPanel>().ShowGameOverPanel(mission, canContinue);
		
		Controls.SetActive(false);
	}
	
	public void UpdateGrenadeInfo(int count)
	{
		if(count <= 0)
		{
			GrenadeButton.SetActive(false);
		}else{
			GrenadeButton.GetComponentInChildren<Text>().text = count.ToString();
			GrenadeButton.SetActive(true);
		}
	}

	public void UpdateMission(int count)
	{
		missionText.text = count.ToString();
		// The mission badge shows only for a positive count and hides for zero or less.
		if(count > 0 && !missionText.transform.parent.gameObject.activeSelf)
		{
			missionText.transform.parent.gameObject.SetActive(true);
		}else if(count <= 0){
			missionText.transform.parent.gameObject.SetActive(false);
		}
	}
	public void ShowConfirmQuit()
	{
		maskPanel.SetActive(true);
		ShowDialog(ConfirmQuitPanel, false, "ShowPanel", "HidePanel", false);
	}
	
	public void HideConfirmQuit()
	{
		maskPanel.SetActive(false);
		HideDialog();
	}
	
	public void ShowControlsPanel()
	{
		TopPanel.GetComponent<Animation>().Play("ShowTopPanel");
		HideDialog();
		Controls.SetActive(true);
		
	}

	public void ShowHideTopPanel(bool show = false)
	{
		TopPanel.SetActive(show);
	}
	
	public void ShowSettings()
	{
		maskPanel.SetActive(true);
		AudioManager.Instance.Play("click1", 1);
		SettingsPanel.Instance.ShowPanel(this);
		
	}
	
	public void ShowReplayPanel(int cost, int level)
	{
		PlayCheckPointPanel rePlayCheckPointPanel = ReplayPanel.GetComponent<PlayCheckPointPanel>();
		rePlayCheckPointPanel.OnLoadGame = new UIEventHandler(ShowSpiner);
		rePlayCheckPointPanel.ShowPanel(cost, level);
	}

	void ShowSpiner(GameObject g)
	{
		spiner.SetActive(true);
	}
	
	public void HideGameOverPanel()
	{
		HideDialog();
	}
	
	public void Replay()
	{
		AudioManager.Instance.Play("click1", 1);
		GameManager.Instance.ReplayGame();
	}

	public void Quit()
	{
		MainMenu.stepToLoad = 0;
		AudioManager.Instance.Play("click1", 1);
		int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL");

		// No interstitial is shown until at least one level is unlocked.
		if(unlockedLevel >= 1)
		{
			AdsManager.ShowInsterstitials();
		}

		Dictionary<string, object> itemParameters = new Dictionary<string, object>();
		// The level is logged as CURRENT_LEVEL plus one, so a stored 0 is reported as level 1.
		itemParameters.Add("LEVEL", PlayerPrefs.GetInt("CURRENT_LEVEL") + 1);
		FBManager.LogAppEvent(AppEventsName.BackToHome, 1, itemParameters);

		SceneManager.LoadScene("MainMenu");
	}

	public void LevelSelect()
	{
		MainMenu.stepToLoad = 1;
		AudioManager.Instance.Play("click1", 1);
		SceneManager.LoadScene("MainMenu");
	}
	
	public void PlayNext()
	{
		maskPanel.SetActive(true);
		spiner.SetActive(true);

		AudioManager.Instance.Play("click1", 1);

		Dictionary<string, object> itemParameters = new Dictionary<string, object>();
		itemParameters.Add("LEVEL", PlayerPrefs.GetInt("CURRENT_LEVEL") + 1);
		FBManager.LogAppEvent(AppEventsName.PlayGame, 1, itemParameters);

		// Loads asynchronously while the mask and spinner cover the screen.
		SceneManager.LoadSceneAsync("MainGame");
	}
	
	public void ShowCompletedLevel(string defeatedText)
	{
		Controls.SetActive(false);
		TopPanel.GetComponent<Animation>().Play("HideTopPanel");
		LevelCompletedPanel.GetComponent<LevelCompletedPanel>().ShowPanel(defeatedText);
		
	}
	
	public void ShowBloodEffect()
	{
		// The flash starts only when it is not already showing and at least 0.5 seconds have
		// passed since the last one; it hides itself 0.2 seconds later.
		if(!BloodLose.activeSelf && Time.timeSinceLevelLoad - timeBloodEffect >= .5f)
		{
			timeBloodEffect = Time.timeSinceLevelLoad;
			BloodLose.SetActive(true);
			AudioManager.Instance.Play("ouch", 1);
			
			Invoke("DisableBlood", 0.2f);
		}
	}
	
	public void ShowGoIntruction()
	{
		InstructionInfo info = new InstructionInfo();
		info.soundEffect = "go";
		info.image = spriteGo;
		ShowInstruction(info);
	}
	public void ShowLevelCompletedInstruction()
	{
		InstructionInfo info = new InstructionInfo();
		info.text = "Mission completed!";
		ShowInstruction(info);
	}

	public void SetAvatar(Sprite sprite)
	{
		// The avatar image is the first child of the container that holds the life icons.
		lives[0].transform.parent.GetChild(0).GetComponent<Image>().sprite = sprite;
	}
	public void SetLive(int live)
	{
		// Shows only the first live icons: with live = 2 and three icons, icons 0 and 1 show and
		// icon 2 hides.
		for(int i=0; i<lives.Length; i++)
		{
			lives[i].SetActive(live > i);
		}
	}

	public void DisableLive()
	{
		DisableTimer();
		// Hides the whole lives container, not only the icons.
		lives[0].transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Queues the instruction; Update shows it once the panel is free.
	/// </summary>
	public void ShowInstruction(InstructionInfo instruction)
	{
		instructions.Add(instruction);
	}

	public bool ShowInstructionIfAvaiable(InstructionInfo instruction)
	{
		// Queues only when nothing is showing or waiting; the return value tells the caller
		// whether it was accepted.
		if(allowIntruction && instructions.Count == 0)
		{
			instructions.Add(instruction);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Shows the oldest queued instruction if the panel is free, then blocks the next one until
	/// HideInstruction runs after timeToClose. The panel's children are read by index: 0 holds the
	/// text, 1 the image and 2 the intro.
	/// </summary>
	void ShowInstruction()
	{
		if(instructions.Count > 0 && allowIntruction)
		{
			InstructionInfo info = instructions[0];
			instructions.RemoveAt(0);
			allowIntruction = false;
			InstructionPanel.SetActive(true);
			
			Text text = InstructionPanel.transform.GetChild(0).GetComponentInChildren<Text>();
			if(info.text.Trim().Length > 0)
			{
				text.gameObject.SetActive(true);
				text.text = info.text;
			}else{
				text.gameObject.SetActive(false);
			}
			
			Image image = InstructionPanel.transform.GetChild(1).GetComponentInChildren<Image>();
			if(info.image != null)
			{
				image.gameObject.SetActive(true);
				image.sprite = info.image;
				Vector2 size = image.rectTransform.sizeDelta;
				// Keeps the sprite's aspect at the current height: a box 100 high with a sprite
				// twice as wide as it is tall becomes 200 wide.
				image.rectTransform.sizeDelta = new Vector2(size.y * info.image.bounds.size.x / info.image.bounds.size.y, size.y);
			}else{
				image.gameObject.SetActive(false);
			}

			Text intro = InstructionPanel.transform.GetChild(2).GetComponentInChildren<Text>();
			intro.text = info.intro;
			// The intro is optional; a null or empty intro hides its text object.
			if(info.intro == null || info.intro.Length == 0)
			{
				intro.gameObject.SetActive(false);
			}else{
				intro.gameObject.SetActive(true);
			}
			
			if(info.soundEffect != null && info.soundEffect.Length > 0)
			{
				AudioManager.Instance.Play(info.soundEffect, 1);
			}
			// HideInstruction is invoked by name, so renaming it means updating this string.
			Invoke("HideInstruction", info.timeToClose);
		}
	}
	void HideInstruction()
	{
		allowIntruction = true;
		InstructionPanel.SetActive(false);
	}
	
	/// <summary>
	/// Polls the queue every frame so queued instructions appear in order.
	/// </summary>
	void Update()
	{
		ShowInstruction();
	}
	
	void DisableBlood()
	{
		BloodLose.SetActive(false);
	}

	public void UpdateCoin(int coin, int increase)
	{
		// Also adds frozen-item progress by increase.
		UpdateCoin(coin);
		frozenItem.IncreaseFrozen(increase);
	}

	public void UpdateCoin(int coin)
	{
		coinText.text = coin.ToString();
	}

	public void UpdateLevel(int level)
	{
		foreach(Text t in levelsText)
		{
			t.text = "Level " + level;
		}
	}

	public void InitBullet(int total)
	{
		totalBullet = total;
		if(total>0)
		{
			bulletFill.gameObject.SetActive(true);
			bulletFill.fillAmount = 1;
		}else
		{
			bulletFill.gameObject.SetActive(false);
		}
	}
	public void UpdateBullet(int bullet)
	{
		if(totalBullet>0)
		{
			// The fill is the remaining fraction: 15 of 30 bullets gives 0.5.
			bulletFill.fillAmount = (float)bullet / totalBullet;
		}
	}

	public void ShowTimerPanel(float current, float time, int totalCoin, Sprite avatar, UIEventHandler OnFinished)
	{
		TimerPanel.GetComponent<TimerPanel>().ShowPanel(current, time, totalCoin, avatar, OnFinished);
		// The mask is turned off after the timer dialog opens.
		maskPanel.SetActive(false);
	}

	public void DisableTimer()
	{
		TimerPanel.SetActive(false);
	}

	/// <summary>
	/// Closes the in-app dialog and refreshes the total coin shown in the game over, store and
	/// timer panels.
	/// </summary>
	public void HideInAppPanel()
	{
		maskPanel.SetActive(false);
		HideDialog();
		GameManager.Instance.UpdateTotalCoin();
		GameOverPanel.GetComponent<GameOverPanel>().UpdateTotalCoin(GameManager.Instance.GetTotalCoin());
		StorePanel.Instance.UpdateCoins(GameManager.Instance.GetTotalCoin());
		TimerPanel.GetComponent<TimerPanel>().UpdateTotalCoin(GameManager.Instance.GetTotalCoin());
	}
}
