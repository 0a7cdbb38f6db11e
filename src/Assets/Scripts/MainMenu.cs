/*
 * Drives the main menu scene. Start hides the side panels, pushes the menu onto the MenuBase
 * dialog stack, wires its handlers into the settings, level, store and in-app singletons, and
 * requests ads once enough levels are unlocked. Button handlers open those panels over a mask and
 * get control back through the wired callbacks, which reload the coin display from the saved
 * TOTAL_COIN and restore the banner. Picking a level either offers a paid checkpoint resume or
 * clears the checkpoint, then starts the game scene. The static stepToLoad decides whether the
 * menu opens straight onto level selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MainMenu : MenuBase
{
    public GameObject PanelMenu;
    public GameObject PanelLevel;
    public GameObject PanelSetting;
    public GameObject PanelStore;
    public GameObject PanelInApp;
    public GameObject PanelReplay;
    public Text totalCoinText;

    public const string LINK_APP = "https://play.google.com/store/apps/details?id=com.torvonex.heroes.gunner";

    /// <summary>
    /// Cached copy of the saved TOTAL_COIN; UpdateTotalCoin reloads it and the coin text together.
    /// </summary>
    private int totalCoin;

    // ============================================================= //
    // Về menu hay bắt đầu game
    // 0: Về menu
    // 1: Bắt đầu game
    public static byte stepToLoad;
    // ============================================================= //

    private static MainMenu _Instance = null;
    /// <summary>
    /// Assigning the instance in the constructor lets other scripts reach it before Start runs;
    /// Start assigns it again.
    /// </summary>
    public MainMenu()
    {
        // Gán cho instance gần nhất
        _Instance = this;
    }

    public static MainMenu Instance
    {
        get
        {
            return _Instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Bắt sự kiện qua lại các panel
        _Instance = this;
        maskPanel.SetActive(false);
        spiner.SetActive(false);

        UpdateTotalCoin();

        // These callbacks are how the other panels hand control back, so those singletons must
        // already exist when this Start runs.
        SettingsPanel.Instance.OnClosed = OnSettingPanelClosed;
        LevelSelect.Instance.OnLevelSelected = OnLevelSelected;
        StorePanel.Instance.OnClosePanel = OnStoreClose;
        StorePanel.Instance.OnAcceptPanel = OnStoreAccept;
        IABManager.Instance.OnInitSucceed = OnInitInAppSucceed;
        IABManager.Instance.OnInitFailed = OnInitInAppFailed;

        ShowDialog(PanelMenu, true, string.Empty, string.Empty, true);
        // With stepToLoad set to 1, the level panel is pushed above the menu. Its list is filled
        // half a second later through Invoke, which finds InitLevelDelay by name.
        if (stepToLoad == 1)
        {
            ShowDialog(PanelLevel, true, "ShowLevelPanel", "HideLevelPanel", true);
            // Gọi lệnh pass thông tin level cho bảng chọn level
            Invoke("InitLevelDelay", 0.5f);
        }
        else
        {
            PanelLevel.SetActive(false);
        }

        PanelSetting.SetActive(false);
        PanelStore.SetActive(false);
        PanelInApp.SetActive(false);
        PanelReplay.SetActive(false);
        MessagePanel.Instance.gameObject.SetActive(false);

        // Khởi tạo Face
        FBManager.Init();
        AdsManager.ReadRemoveAds();

        int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL", 0);
        // Interstitial and banner ads are requested only once the saved UNLOCKED_LEVEL is at least
        // 2, so the menu shows none to a player below that.
        if (unlockedLevel >= 2)
        {
            AdsManager.RequestInterstitial(1f);
            AdsManager.RequestBanner();
        }
    }

    private void OnDestroy()
    {
        AdsManager.DestroyBanner();
    }

    private void InitLevelDelay()
    {
        LevelSelect.Instance.Init();
    }


    private void UpdateTotalCoin()
    {
        totalCoin = PlayerPrefs.GetInt("TOTAL_COIN", 0);
        totalCoinText.text = totalCoin.ToString();
    }

    // Event on the store was closed
    private void OnStoreClose(GameObject g)
    {
        maskPanel.SetActive(false);
        AdsManager.ShowBanner();
    }

    /// <summary>
    /// Unlike a plain close, accepting may have spent coins, so the total is reloaded before the
    /// mask is hidden.
    /// </summary>
    private void OnStoreAccept(GameObject g)
    {
        UpdateTotalCoin();
        maskPanel.SetActive(false);
        AdsManager.ShowBanner();
    }

    private void OnInitInAppFailed(GameObject g)
    {
        PanelInApp.SetActive(false);
        spiner.SetActive(false);
        // Passing this makes the message panel push itself onto this menu's dialog stack.
        MessagePanel.Instance.ShowPanel("Inapp purchase is not supported!", false, this);
    }

    private void OnInitInAppSucceed(GameObject g)
    {
        spiner.SetActive(false);

        AdsManager.HideBanner();

        FBManager.LogAppEvent(AppEventsName.IAPShow, 1f);
        ShowDialog(PanelInApp, false, "ShowPanel", "HidePanel", false);
    }

    /// <summary>
    /// Show panel in app purchase from menu
    /// </summary>
    public void ShowInAppPanel()
    {
        AudioManager.Instance.Play("click1", 1);

        maskPanel.SetActive(true);
        // The spinner stays up until IABManager reports back through OnInitInAppSucceed or
        // OnInitInAppFailed, both of which turn it off.
        spiner.SetActive(true);

        // Show panel in app
        PanelInApp.SetActive(true);
        IABManager.Instance.Initialize();
    }

    /// <summary>
    /// Hide panel in app
    /// </summary>
    public void HideInAppPanel()
    {
        // The store keeps its own coin count, so it is also given the reloaded total in case
        // purchases changed it.
        UpdateTotalCoin();
        StorePanel.Instance.UpdateCoins(totalCoin);

        maskPanel.SetActive(false);
        AdsManager.ShowBanner();
        HideDialog();
    }

    /// <summary>
    /// Event level was selected.
    /// </summary>
    private void OnLevelSelected(GameObject g)
    {
        AudioManager.Instance.Play("click1", 1);
        maskPanel.SetActive(true);
        int levelIndex = PlayerPrefs.GetInt("CURRENT_LEVEL");
        int checkPoint = PlayerPrefs.GetInt("LAST_CHECKPOINT_" + levelIndex, 0);
        // Đã qua 1 checkpoint nào đấy 
        if (totalCoin >= 50 && checkPoint > 0)
        {
            PlayCheckPointPanel panel = PanelReplay.GetComponent<PlayCheckPointPanel>();
            panel.OnLoadGame = OnLoadGame;
            panel.ShowPanel(50, levelIndex);
        }
        else
        {
            // Xử lý checkpoint
            PlayerPrefs.SetInt("LAST_CHECKPOINT_" + levelIndex, 0);
            OnLoadGame(gameObject);
        }
    }

    /// <summary>
    /// Common end of every level start path. The checkpoint panel also calls it through OnLoadGame
    /// before loading the scene itself.
    /// </summary>
    private void OnLoadGame(GameObject g)
    {
        spiner.SetActive(true);
        FBManager.LogAppEvent(AppEventsName.PlayGame, 1f);
        AdsManager.ShowInsterstitials();
        SceneManager.LoadSceneAsync("MainGame");
    }

    private void OnSettingPanelClosed(GameObject g)
    {
        maskPanel.SetActive(false);
    }

    /// <summary>
    /// Show store panel
    /// </summary>
    public void ShowHideStore(bool isShow)
    {
        if (isShow)
        {
            maskPanel.SetActive(true);
            AudioManager.Instance.Play("click1", 1);
            StorePanel.Instance.ShowPanel(totalCoin, this);
            FBManager.LogAppEvent(AppEventsName.StoreClick, 1f);
            AdsManager.HideBanner();
        }
        else
        {
            maskPanel.SetActive(false);
            AudioManager.Instance.Play("click1", 1);
            // Closing here plays the hide animation directly instead of popping the dialog stack.
            PanelStore.GetComponent<Animation>().Play("HidePanel");
            AdsManager.ShowBanner();
        }
    }

    /// <summary>
    /// Show levels panel
    /// </summary>
    public void ShowLevels()
    {
        AudioManager.Instance.Play("click1", 1);
        LevelSelect.Instance.Init();
        ShowDialog(PanelLevel, true, "ShowLevelPanel", "HideLevelPanel", true);
    }

    /// <summary>
    /// Hide levels panel from the level button
    /// </summary>
    public void HideLevels()
    {
        AudioManager.Instance.Play("click1", 1);
        HideDialog();
    }

    /// <summary>
    /// Quit game from the menu
    /// </summary>
    public void Quit()
    {
        AudioManager.Instance.Play("click1", 1);
        Application.Quit();
    }

    /// <summary>
    /// Show panel settings from the setting button
    /// </summary>
    public void Setting()
    {
        AudioManager.Instance.Play("click1", 1);
        maskPanel.SetActive(true);
        SettingsPanel.Instance.ShowPanel(this);
    }

    /// <summary>
    /// Show the app page in Google Play.
    /// </summary>
    public void RateApp()
    {
        AudioManager.Instance.Play("click1", 1);
        Application.OpenURL(LINK_APP);
    }

    public void OnInvite()
    {
        FBManager.InviteFriends(OnInviteCallBack);
    }

    private void OnInviteCallBack(object result)
    {
        // The result is unboxed as an int count of invited friends, each worth 100 coins. For
        // example, 3 invites add 300, which is written to TOTAL_COIN before the display is
        // reloaded.
        int invited = (int)result;
        if (invited > 0)
        {
            totalCoin += 100 * invited;
            PlayerPrefs.SetInt("TOTAL_COIN", totalCoin);
            UpdateTotalCoin();
            AudioManager.Instance.Play("buycoin", 1);
        }
    }
}
