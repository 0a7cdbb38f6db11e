/*
 * Game-over dialog that shows coin totals and the destroyed count. When continuing is allowed, it
 * runs a countdown Clock during which the player can pay coins or watch a rewarded ad; when the
 * clock finishes it swaps to the bottom buttons. AdsManager callbacks only set isRewarded, and
 * Update then calls GameManager.ContinueGame on a later frame. Awake must run first so that
 * clock.OnFinished is wired.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameOverPanel : MonoBehaviour
{
    public Clock clock;
    public GameObject bottomButtons;
    public GameObject continueButtons;
    public GameObject watchAdButton;
    public GameObject spinner;
    public Text continueText;
    public Text totalCoinText;
    public Text inGameCoinText;
    public Text missionText;
    public GameObject titleText;

    bool isRewarded;
    void Awake()
    {
        spinner.SetActive(false);
        clock.OnFinished = OnClockFinished;
        clock.gameObject.SetActive(false);
    }

    void OnClockFinished(GameObject g)
    {
        bottomButtons.SetActive(true);
        continueButtons.SetActive(false);
    }

    public void UpdateTotalCoin(int total)
    {
        // Shows GameManager's current total coin count.
        totalCoinText.text = GameManager.Instance.GetTotalCoin().ToString();
    }

    public void ShowGameOverPanel(int destroyCount, bool canContinue)
    {
        UIManager.Instance.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);

        totalCoinText.text = GameManager.Instance.GetTotalCoin().ToString();
        inGameCoinText.text = GameManager.Instance.GetInGameCoin().ToString();
        continueText.text = GameManager.Instance.GetContinueCoin().ToString() + " coins";

        missionText.text = destroyCount.ToString();
        clock.gameObject.SetActive(true);

        // Only a continuable game starts the countdown; otherwise the bottom buttons are shown at
        // once.
        if (canContinue)
        {
            bottomButtons.SetActive(false);
            continueButtons.SetActive(true);
            clock.enabled = true;
            clock.StartRun();
        }
        else
        {
            bottomButtons.SetActive(true);
            continueButtons.SetActive(false);
        }
    }

    public void WatchAds()
    {
        // The clock is disabled so the countdown cannot finish and swap the buttons while the ad
        // loads.
        clock.enabled = false;
        spinner.SetActive(true);
        watchAdButton.SetActive(false);
        titleText.SetActive(false);
        clock.gameObject.SetActive(false);

        isRewarded = false;
        AdsManager.RequestRewardBasedVideo(OnAdsLoaded, OnAdsFailedToLoad, OnAdsClosed);
    }

    void OnAdsLoaded(object sender, EventArgs e)
    {
        continueButtons.SetActive(true);
        spinner.SetActive(false);
        AdsManager.ShowRewardVideo(OnAdsReward);
    }

    void OnAdsReward(object sender, GoogleMobileAds.Api.Reward e)
    {
        // Only a reward with a positive amount marks the ad as earning a continue.
        if (e.Amount > 0)
        {
            isRewarded = true;
        }
    }

    void OnAdsClosed(object sender, EventArgs e)
    {
    }

    void Update()
    {
        if (isRewarded)
        {
            // The flag is cleared first so each reward triggers exactly one continue.
            isRewarded = false;
            GameManager.Instance.ContinueGame();
        }
    }

    void HidePanelAfterTime()
    {
        gameObject.GetComponent<Animation>().Play("HidePanel");
    }

    void OnAdsFailedToLoad(object sender, EventArgs e)
    {
        watchAdButton.SetActive(false);
        continueButtons.SetActive(true);
        titleText.gameObject.SetActive(true);
        clock.gameObject.SetActive(false);
        // The message goes into the Text under titleText.
        titleText.GetComponentInChildren<Text>().text = "OOP! THERE ARE NO ADS.";
        spinner.SetActive(false);
    }

    public void Skip()
    {
        spinner.SetActive(false);
        bottomButtons.SetActive(true);
        continueButtons.SetActive(false);
    }

    void OnCloseMessage(GameObject g)
    {
        clock.enabled = true;
    }
    public void ContinueGame()
    {
        // The clock is paused while buying. If the purchase fails, a message is shown and
        // OnCloseMessage resumes the clock when the message closes; if it succeeds, the clock
        // stays disabled.
        clock.enabled = false;
        if (!GameManager.Instance.BuyContinueGame())
        {
            MessagePanel.Instance.OnClosed = OnCloseMessage;
            MessagePanel.Instance.ShowPanel("Not enough coin to continue!", true, UIManager.Instance);
        }
    }
}
