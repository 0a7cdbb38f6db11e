/*
 * Drives the MainMenu scene through console commands, checking the screen text, saved PlayerPrefs
 * and the active scene name. Each test starts from Open, which resets the services through
 * Fresh.Start, writes the coin and unlock preferences, loads MainMenu and steps one frame so its
 * start-up has run before the first screen is read. Because Open starts everything over, a test
 * can call it again for a second case, as the checkpoint and billing tests do. Service states such
 * as billing availability or a login are set after Open, because Fresh.Start resets them.
 */
using Billing;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>The MainMenu scene as the example builds it, driven by the console's commands.</summary>
public class MenuTests
{
    /// <summary>Starts the game with these preferences saved, as a player who played before.</summary>
    static string Open(int coins = 0, int unlocked = 0)
    {
        // The preferences are written after Fresh.Start and before the scene loads, so MainMenu
        // reads them as it starts.
        Fresh.Start();
        PlayerPrefs.SetInt("TOTAL_COIN", coins);
        PlayerPrefs.SetInt("UNLOCKED_LEVEL", unlocked);
        Engine.LoadScene("MainMenu");
        // One Step runs the scene's first frame, and the returned screen reflects it.
        Engine.Step();
        return Host.Screen();
    }

    /// <summary>
    /// Runs the lines in order and returns only the last screen.
    /// </summary>
    static string Run(params string[] lines)
    {
        string screen = string.Empty;
        foreach (string line in lines) screen = Host.Execute(line);
        return screen;
    }

    [Fact]
    public void OpeningTheMenuShowsTheCoinsWithPanelsHiddenAndAsksForAds()
    {
        string screen = Open(coins: 250, unlocked: 2);
        Assert.Contains("TotalCoin: 250", screen);
        Assert.DoesNotContain("StoreCoins", screen);
        Assert.DoesNotContain("Page:", screen);
        // After Fresh.Start no ad is filled, so both the interstitial and banner requests report a
        // load failure.
        Assert.Contains("interstitial failed to load", screen);
        Assert.Contains("banner failed to load", screen);
        Assert.True(FB.IsInitialized);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelSelectShowsOnePageAWorldAndLocksLevelsPastTheUnlockedOne()
    {
        // With 1 unlocked, lv0 and lv1 are open and lv2 is locked, and the first of three pages
        // lists only its own missions.
        Open(unlocked: 1);
        string screen = Run("click Play", "wait 0.5");
        Assert.Contains("Page: 1/3", screen);
        Assert.Contains("Desc: Mission 5", screen);
        Assert.DoesNotContain("Mission 6", screen);
        Assert.Contains("lv1,", screen);
        Assert.Contains("lv2(locked)", screen);
        // Clicking the locked lv2 leaves the scene on MainMenu; Right turns to page 2, and Back
        // returns to the main panel with its coins.
        screen = Run("click lv2", "click Right", "wait 0.5");
        Assert.Contains("Page: 2/3", screen);
        Assert.Contains("Desc: Endless road", screen);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        screen = Run("click Back", "wait 1");
        Assert.Contains("TotalCoin", screen);
    }

    [Fact]
    public void PlayingALevelSavesItAndLoadsTheGame()
    {
        Open();
        Run("click Play", "click lv0", "wait 0.1");
        // The -1 default tells a saved 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_LEVEL", -1));
        Assert.Equal("MainGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASavedCheckpointWithFiftyCoinsOffersToResumeThereForFifty()
    {
        // With 80 coins and checkpoint 2 saved for level 1, lv1 offers a 50 coin resume; Resume
        // leaves 80 − 50 = 30 coins and keeps the checkpoint.
        Open(coins: 80, unlocked: 2);
        PlayerPrefs.SetInt("LAST_CHECKPOINT_1", 2);
        string screen = Run("click Play", "click lv1");
        Assert.Contains("Cost: 50", screen);
        Run("click Resume", "wait 0.1");
        Assert.Equal(30, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Equal(2, PlayerPrefs.GetInt("LAST_CHECKPOINT_1"));
        Assert.Equal("MainGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Open(coins: 80, unlocked: 2);
        PlayerPrefs.SetInt("LAST_CHECKPOINT_1", 2);
        // Restart instead clears the checkpoint to 0 and takes no coins.
        Run("click Play", "click lv1", "click Restart", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_CHECKPOINT_1"));
        Assert.Equal(80, PlayerPrefs.GetInt("TOTAL_COIN"));

        // With 40 coins, below the 50 cost, no offer appears: the checkpoint is cleared and the
        // game loads straight away.
        Open(coins: 40, unlocked: 2);
        PlayerPrefs.SetInt("LAST_CHECKPOINT_1", 2);
        Run("click Play", "click lv1", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_CHECKPOINT_1"));
        Assert.Equal("MainGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsTurnMusicAndSoundOffAndKeepTheVolumes()
    {
        Open();
        // Music off sets the slider and saved volume to 0 and stops the background music; Sound
        // off saves 0 in the same way.
        string screen = Run("click Settings", "click Music");
        Assert.Contains("MusicSlider: 0", screen);
        Assert.Equal(0f, PlayerPrefs.GetFloat("MUSIC_VOLUME", -1));
        Assert.False(AudioManager.Instance.BgMusic.isPlaying);
        Run("click Sound");
        Assert.Equal(0f, PlayerPrefs.GetFloat("SOUND_VOLUME", -1));
        // Moving the slider saves its value and restarts the music, and a second Sound click
        // restores the sound volume to 1.
        Slider("MusicSlider").value = 0.4f;
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MUSIC_VOLUME"));
        Assert.True(AudioManager.Instance.BgMusic.isPlaying);
        screen = Run("click Sound", "click CloseSettings", "wait 1");
        Assert.Equal(1f, PlayerPrefs.GetFloat("SOUND_VOLUME"));
        Assert.Contains("TotalCoin", screen);
    }

    /// <summary>
    /// Returns the Slider on the first scene object with exactly this name, or null when none
    /// matches.
    /// </summary>
    static UnityEngine.UI.Slider Slider(string name)
    {
        foreach (GameObject g in Engine.SceneObjects())
        {
            if (g.name == name) return g.GetComponent<UnityEngine.UI.Slider>();
        }
        return null;
    }

    [Fact]
    public void TheStoreSellsPlayersAndGunsForCoins()
    {
        Open(coins: 2000);
        string screen = Run("click Store");
        // The default player is free and a gun shows a 500 price; starting from 2000, choosing the
        // next player at 1000 plus gun item #2 shows 500 left before anything is paid.
        Assert.Contains("PlayerPrice: FREE", screen);
        Assert.Contains("Price: 500 coins", screen);
        Assert.Contains("StoreCoins: 2000", screen);
        screen = Run("click Next", "click GunItem(Clone)#2");
        Assert.Contains("PlayerPrice: 1000 coins", screen);
        Assert.Contains("StoreCoins: 500", screen);
        // Accept pays for both at once, saving player 1, gun "2" and 500 coins.
        Run("click Accept", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_INDEX"));
        Assert.Equal("2", PlayerPrefs.GetString("GUN_ID"));
        Assert.Equal(500, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Contains("TotalCoin: 500", Host.Screen());

        // Reopened, the bought player and gun show as purchased and used; gun item #3 costs more
        // than the 500 left, so Accept fails and offers BuyCoins, and closing leaves the 500
        // untouched.
        screen = Run("click Store");
        Assert.Contains("PlayerPrice: PURCHASED", screen);
        Assert.Contains("Price: USED", screen);
        screen = Run("click GunItem(Clone)#3", "click Accept");
        Assert.Contains("Message: Not enough coins!", screen);
        Assert.Contains("BuyCoins", screen);
        screen = Run("click CloseMessage", "click CloseStore", "wait 1");
        Assert.Equal(500, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Contains("TotalCoin: 500", screen);
    }

    [Fact]
    public void InAppPurchaseIsNotSupportedWhenBillingIsUnavailable()
    {
        // Billing is unavailable after Fresh.Start, so Coins shows a message instead of the in-app
        // panel; once TestAvailable is set the panel opens, and closing it leaves the coins at 0.
        Open();
        string screen = Run("click Coins");
        Assert.Contains("Message: Inapp purchase is not supported!", screen);
        Assert.DoesNotContain("InAppTitle", screen);

        Open();
        BillingService.TestAvailable = true;
        screen = Run("click Coins", "wait 0.5");
        Assert.Contains("InAppTitle: Buy coins", screen);
        screen = Run("click CloseInApp", "wait 1");
        Assert.Contains("TotalCoin: 0", screen);
    }

    [Fact]
    public void RateOpensTheStoreLinkAndQuitQuits()
    {
        Open();
        // Compares against the MainMenu.LINK_APP constant rather than a literal.
        Assert.Contains("OpenURL: " + MainMenu.LINK_APP, Run("click Rate"));
        Assert.Contains("Application.Quit", Run("click QuitGame"));
    }

    [Fact]
    public void InvitedFriendsEarnAHundredCoinsEach()
    {
        // Logged out, Invite changes nothing; logged in with two friends picked, it adds 100 for
        // each, 10 + 2 × 100 = 210, and saves the total.
        Open(coins: 10);
        Assert.Contains("TotalCoin: 10", Run("click Invite"));
        FB.TestLogIn("Ann");
        FB.TestFriendsToPick = new[] { "Bob", "Cy" };
        Assert.Contains("TotalCoin: 210", Run("click Invite"));
        Assert.Equal(210, PlayerPrefs.GetInt("TOTAL_COIN"));
    }
}
