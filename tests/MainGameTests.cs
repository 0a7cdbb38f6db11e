/*
 * Drives the MainGame scene end to end by sending console commands to Host.Execute and asserting
 * on the screen text each one returns. The tests also check saved PlayerPrefs and live objects
 * such as PlayerController.Instance and GameManager.Instance. Each test begins with Fresh.Start,
 * which resets the services and starts the host again, and most then enter a level through the
 * menu's Play and lv buttons. Time moves forward through wait commands, so an assertion after a
 * wait sees the game that many seconds later. Each test ends by requiring Engine.Errors to be
 * empty, so any error logged during the run fails it.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>The game scene: tutorial, lives, game over, winning and sounds, run through the console's commands.</summary>
public class MainGameTests
{
    /// <summary>
    /// Runs the lines in order and keeps only the screen from the last one; with no lines it
    /// returns string.Empty.
    /// </summary>
    static string Run(params string[] lines)
    {
        string screen = string.Empty;
        foreach (string line in lines) screen = Host.Execute(line);
        return screen;
    }

    /// <summary>
    /// Opens a level from the menu by clicking Play and then the lv button for its 0-based index,
    /// and returns the screen after that click; lv4, for example, is labelled "Level 5".
    /// </summary>
    static string PlayLevel(int index, bool skipTutorial = true)
    {
        // A saved SHOW_TUT of 5 opens the level on its dialog, while
        // LevelOneShowsTutorialThenTypesTheDialog, which passes false, lands on the TutStart
        // button instead.
        if (skipTutorial) PlayerPrefs.SetInt("SHOW_TUT", 5);
        return Run("click Play", "click lv" + index);
    }

    [Fact]
    public void LevelOneShowsTutorialThenTypesTheDialog()
    {
        Fresh.Start();
        string s = PlayLevel(0, false);
        Assert.Contains("[MainGame]", s);
        // Without the SHOW_TUT preset the level waits on TutStart, and the first tutorial step
        // asks the player to move left.
        Assert.Contains("buttons: TutStart", s);
        Assert.Contains("TutAction: MOVE LEFT", Host.Execute("click TutStart"));
        // Eight TutNext clicks finish the tutorial, leaving SHOW_TUT at 1 and starting the intro
        // dialog, which types one letter at a time, so only "W" shows at first.
        for (int i = 0; i < 8; i++) s = Host.Execute("click TutNext");
        Assert.Equal(1, PlayerPrefs.GetInt("SHOW_TUT"));
        Assert.Contains("DialogText: W", s);
        Assert.Contains("typing (loop)", s);
        // After 2.5 seconds the whole line is typed, and six more seconds end the dialog and start
        // the level with its label, background loop and a living player.
        Assert.Contains("DialogText: Welcome to the jungle, hero!", Host.Execute("wait 2.5"));
        s = Host.Execute("wait 6");
        Assert.Contains("Level: Level 1", s);
        Assert.Contains("bg (loop)", s);
        Assert.Equal(PlayerState.Alive, PlayerController.Instance.state);
        Assert.Equal(110, PlayerController.Instance.GetComponent<Health>().maxValue);

        // Saving CURRENT_LEVEL 15 and loading the scene directly, without the menu, makes it show
        // the Sorry panel instead of a level within a tenth of a second.
        PlayerPrefs.SetInt("CURRENT_LEVEL", 15);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainGame");
        Assert.Contains("SorryTitle: Sorry!", Host.Execute("wait 0.1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoLivesLeftWaitsOnTheTimer()
    {
        Fresh.Start();
        // With level 4 unlocked and a play count of 0, opening lv4 shows the wait panel with its
        // clock loop, and a fresh player cannot pay the 1500 coin life.
        PlayerPrefs.SetInt("UNLOCKED_LEVEL", 4);
        PlayerPrefs.SetInt("PLAY_COUNT", 0);
        string s = PlayLevel(4);
        Assert.Contains("WaitText: Wait...", s);
        Assert.Contains("LifeCost: 1500 coins", s);
        Assert.Contains("clock (loop)", s);
        Assert.Contains("Not enough coin to buy live!", Host.Execute("click BuyLife"));
        // After the message is closed, sixty seconds complete the timer and stop the clock loop;
        // ContinueTimer then offers CloseStore, and closing it starts level 5 with three lives
        // shown.
        s = Run("wait 1.1", "click CloseMessage", "wait 60");
        Assert.Contains("WaitText: Completed!", s);
        Assert.DoesNotContain("clock (loop)", s);
        Assert.Contains("CloseStore", Host.Execute("click ContinueTimer"));
        s = Run("wait 1.1", "click CloseStore", "wait 0.5");
        Assert.Contains("Level: Level 5", s);
        Assert.Contains("Life3: ♥", s);
        // A 1000 point hit kills the player, GAME OVER shows 2.5 seconds later, and by then
        // PLAY_COUNT has gone from 0 to 2.
        PlayerController.Instance.GetComponent<Health>().Decrease(1000, Vector2.zero);
        Assert.Contains("GAME OVER", Host.Execute("wait 2.5"));
        Assert.Equal(2, PlayerPrefs.GetInt("PLAY_COUNT"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GameOverOffersContinueAdsAndHome()
    {
        Fresh.Start();
        PlayLevel(0);
        Host.Execute("wait 8");
        PlayerController.Instance.GetComponent<Health>().Decrease(1000, Vector2.zero);
        string s = Host.Execute("wait 2");
        // With no coins, the 200 coin continue fails with a message.
        Assert.Contains("ContinueCost: 200 coins", s);
        Assert.Contains("buttons: Continue, WatchAd, Skip", s);
        // WatchAd with no ad filled only retitles the panel.
        Assert.Contains("Not enough coin to continue!", Host.Execute("click Continue"));
        s = Run("wait 1.1", "click CloseMessage", "click WatchAd");
        Assert.Contains("ContinueTitle: OOP! THERE ARE NO ADS.", s);
        // Skip shows the full set of game-over buttons, and Home goes back to MainMenu.
        Assert.Contains("Replay, Home, Levels, OverSettings, Shop", Host.Execute("click Skip"));
        Assert.Contains("[MainMenu]", Run("click Home", "wait 0.1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWatchedAdContinuesWhereThePlayerDied()
    {
        Fresh.Start();
        PlayLevel(0);
        // Walks right for a second and lets the player settle for 2.5 seconds before recording x,
        // so the revive position can be compared with where the player died.
        Run("wait 8", "press RightArrow", "wait 1", "release RightArrow", "wait 2.5");
        float x = PlayerController.Instance.transform.position.x;
        PlayerController.Instance.GetComponent<Health>().Decrease(1000, Vector2.zero);
        Host.Execute("wait 2");
        // With TestFill set, WatchAd shows a rewarded video; a tenth of a second later the player
        // is alive within one unit of its death x and the in-game buttons are back.
        GoogleMobileAds.Api.MobileAds.TestFill = true;
        Assert.Contains("[Ads] rewarded video shown", Host.Execute("click WatchAd"));
        string s = Host.Execute("wait 0.1");
        Assert.Equal(PlayerState.Alive, PlayerController.Instance.state);
        Assert.InRange(PlayerController.Instance.transform.position.x, x - 1, x + 1);
        Assert.Contains("Pause, Settings, Jump, Grenade, Frozen", s);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WalkingThroughTheLevelWins()
    {
        Fresh.Start();
        PlayLevel(0);
        // stick 1 0 keeps firing while RightArrow walks; the loop waits a second at a time, at
        // most 40 times, and stops as soon as the completion text shows.
        string s = Run("wait 8", "press RightArrow", "stick 1 0");
        for (int i = 0; i < 40 && !s.Contains("Mission completed!"); i++) s = Host.Execute("wait 1");
        Assert.Contains("InstructionText: Mission completed!", s);
        Assert.Contains("firework (loop)", s);
        // Winning level 0 unlocks level 1 and has already saved the 9 coins collected.
        Assert.Equal(1, PlayerPrefs.GetInt("UNLOCKED_LEVEL"));
        Assert.Equal(9, PlayerPrefs.GetInt("TOTAL_COIN"));
        Run("release RightArrow", "stick 0 0", "wait 2.5");
        // Forcing isLuckyLevel makes the next press open the lucky wheel instead of the completed
        // panel.
        GameManager.Instance.isLuckyLevel = true;
        Assert.Contains("LuckyTitle: PLEASE PRESS START!", Host.Execute("press Mouse0"));
        // Seeding Random before the spin fixes where the wheel stops, so the 15 second spin lands
        // on the 100 coin bag.
        UnityEngine.Random.InitState(1);
        s = Run("release Mouse0", "click Spin", "wait 15");
        Assert.Contains("CoinBagText: 100 coins", s);
        s = Host.Execute("click CloseLucky");
        // Closing the wheel shows the completed panel: 9 level coins plus the 100 won give 109,
        // which is also the saved total.
        Assert.Contains("CompletedEnemies: 6/6", s);
        Assert.Contains("CompletedCoin: 109", s);
        Assert.Contains("CompletedTotal: 109", s);
        Assert.Equal(109, PlayerPrefs.GetInt("TOTAL_COIN"));
        LuckyWheel wheel = UIManager.Instance.PanelLucky.GetComponent<LuckyWheel>();
        // Reopening the panel by hand checks that ShowPanel resets it to the start button with
        // close hidden, and CloseButton then shuts it; s still holds the CloseLucky screen.
        wheel.ShowPanel(g => { });
        Assert.True(wheel.startButton.activeSelf);
        Assert.False(wheel.closeButton.activeSelf);
        wheel.CloseButton();
        Assert.Contains("PlayNext", s);
        // PlayNext loads the following level, labelled Level 2.
        Assert.Contains("Level: Level 2", Run("click PlayNext", "wait 5"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SoundsMusicAndLongEffects()
    {
        Fresh.Start();
        // The dialog plays the typing loop and the background loop is on after 8 seconds; walking
        // right for 0.6 seconds picks up a coin, and a UI click plays click1.
        Assert.Contains("typing (loop)", PlayLevel(0));
        Assert.Contains("bg (loop)", Host.Execute("wait 8"));
        Assert.Contains("coin", Run("press RightArrow", "wait 0.6"));
        Assert.Contains("click1", Run("release RightArrow", "click Settings"));
        // Turning music off in settings stops the background loop and saves 0 as MUSIC_VOLUME.
        Assert.DoesNotContain("bg (loop)", Host.Execute("click Music"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("MUSIC_VOLUME"));
        // Calling GameWin directly, without reaching the end, still starts the firework loop.
        GameManager.Instance.GameWin();
        Assert.Contains("firework (loop)", Host.Execute("wait 0.1"));
        Assert.Empty(Engine.Errors);
    }
}

/// <summary>With a logged-in Facebook user: an invite ends the wait, a share that fails says so.</summary>
public class FacebookInGameTests
{
    [Fact]
    public void AnInviteEndsTheWaitAndAFailedShareSaysSo()
    {
        Fresh.Start();
        // With Ann logged in and Bob as the friend to pick, InviteFriends on the wait panel
        // completes the timer at once instead of after sixty seconds.
        FB.TestLogIn("Ann");
        FB.TestFriendsToPick = new[] { "Bob" };
        PlayerPrefs.SetInt("UNLOCKED_LEVEL", 4);
        PlayerPrefs.SetInt("PLAY_COUNT", 0);
        PlayerPrefs.SetInt("SHOW_TUT", 5);
        Host.Execute("click Play");
        Assert.Contains("WaitText: Wait...", Host.Execute("click lv4"));
        Assert.Contains("WaitText: Completed!", Host.Execute("click InviteFriends"));
        foreach (string line in new[] { "click ContinueTimer", "wait 1.1", "click CloseStore", "wait 0.5" }) Host.Execute(line);
        GameManager.Instance.GameWin();
        Host.Execute("wait 2.5");
        // Clearing isLuckyLevel makes the press after the win open the completed panel, which
        // names the logged-in user.
        GameManager.Instance.isLuckyLevel = false;
        string s = Host.Execute("press Mouse0");
        Assert.Contains("CompletedUser: Ann", s);
        // Share opens a panel with SendShare; the share fails here, and its message appears a
        // tenth of a second after sending.
        s = Host.Execute("click Share");
        Assert.Contains("SendShare", s);
        Host.Execute("click SendShare");
        s = Host.Execute("wait 0.1");
        Assert.Contains("Message: Opp!There is problem with share feature.", s);
        Assert.Empty(Engine.Errors);
    }
}

/// <summary>Replay after a game over past a checkpoint opens the checkpoint panel in the game scene.</summary>
public class ReplayFromCheckpointTests
{
    [Fact]
    public void ReplayPastACheckpointResumesThereForFiftyCoins()
    {
        Fresh.Start();
        // 120 saved coins cover the 50 coin checkpoint resume offered later.
        PlayerPrefs.SetInt("TOTAL_COIN", 120);
        PlayerPrefs.SetInt("SHOW_TUT", 5);
        foreach (string line in new[] { "click Play", "click lv0", "wait 8", "press RightArrow", "stick 1 0" }) Host.Execute(line);
        // Polls every half second, at most 60 times, until checkpoint 1 is saved for level 0.
        for (int i = 0; i < 60 && PlayerPrefs.GetInt("LAST_CHECKPOINT_0") == 0; i++) Host.Execute("wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("LAST_CHECKPOINT_0"));
        Host.Execute("release RightArrow");
        PlayerController.Instance.GetComponent<Health>().Decrease(1000, Vector2.zero);
        Host.Execute("wait 2");
        Host.Execute("click Skip");
        // After a game over past a checkpoint, Replay offers the resume for 50; resuming takes the
        // coins from 120 to 70 and rebuilds the level from Section2 without Section1.
        string s = Host.Execute("click Replay");
        Assert.Contains("Cost: 50", s);
        Assert.Contains("Resume", s);
        Host.Execute("click Resume");
        Host.Execute("wait 0.5");
        Assert.Equal(70, PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.NotNull(GameManager.Instance.transform.Find("Section2(Clone)"));
        Assert.Null(GameManager.Instance.transform.Find("Section1(Clone)"));
        Assert.Empty(Engine.Errors);
    }
}
