/*
 * Runs a wait countdown through a child Clock. ShowPanel sets up and starts the clock, plays a
 * looping clock sound and opens this panel as a UIManager dialog. Buying a life or a successful
 * friend invite pushes the clock forward. When the clock reports that it has finished, the start
 * button replaces the buy and invite buttons, and OnContinue closes the dialog and calls the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerPanel : MonoBehaviour {
	
	public UIEventHandler OnFinished;
	public GameObject BuyButton;
	public GameObject InviteButton;
	public GameObject StartButton;
	public Image playerAvatar;
	public Image fillPlayer;
	public Text lblWait;
	public Text lblCoin;
	public Text lblTotalCoin;

	Clock clock;
	
	public void ShowPanel(float current, float time, int totalCoin, Sprite avatar, UIEventHandler OnFinished)
	{
		clock = GetComponentInChildren<Clock>();
		clock.totalTime = time;
		clock.OnFinished = OnFinishedClock;
		clock.StartRun();
		clock.currentTime = current;
		AudioManager.Instance.PlayLongEffect("clock");

		UIManager.Instance.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
		this.OnFinished = OnFinished;
		BuyButton.SetActive(true);
		InviteButton.SetActive(true);
		StartButton.SetActive(false);
		playerAvatar.sprite = avatar;
		lblWait.text = "Wait...";
		lblCoin.text = GameManager.Instance.GetLivesCoin() + " coins";
		lblTotalCoin.text = totalCoin.ToString();

	}

	public void UpdateTotalCoin(int totalCoin)
	{
		lblTotalCoin.text = totalCoin.ToString();
	}
	void Update()
	{
		if(clock != null)
			fillPlayer.fillAmount = 1 - clock.GetFillAmount();
	}

	public void OnBuyLifeClick()
	{
		if(GameManager.Instance.BuyLives())
		{
			clock.currentTime = clock.totalTime;
		}else{
			MessagePanel.Instance.ShowPanel("Not enough coin to buy live!", true, UIManager.Instance);
		}
	}

	public void OnContinue(){
		UIManager.Instance.HideDialog();
		OnFinished(gameObject);
		gameObject.SetActive(false);
	}

	public void OnFinishedClock(GameObject g)
	{
		AudioManager.Instance.StopLongEffect("clock");
		BuyButton.SetActive(false);
		InviteButton.SetActive(false);
		StartButton.SetActive(true);
		lblWait.text = "Completed!";

	}

	public void InviteFriendToClearWait()
	{
		FBManager.InviteFriends(OnInviteCallBack);
	}

	void OnInviteCallBack(object result)
	{

		// The callback result is cast to int, so it must be a boxed int; any count above zero
		// moves the clock to its end.
		if(clock!= null && ((int)result) > 0)
		{
			clock.MoveToEnd();
		}
	}
}
