/*
 * Builds the MainGame scene: a GameManager holding level and item assets, the player object, a
 * camera with CameraController, an audio manager, an IABManager, and one canvas whose UIManager
 * gets the HUD, the controls and every panel. Each helper creates its objects under the canvas and
 * returns the root that UIManager keeps, and each button is wired to a method of the component
 * that owns it. The settings, store, replay and message panels come from MainMenuScene's public
 * builders, so both scenes get the same layout. All of this reads GameAssets fields that stay null
 * until GameAssets.Build has run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The MainGame scene, built in code: what its scripts' public fields and lookups need, buttons wired to their handlers.</summary>
public static class MainGameScene
{
    public static void Build()
    {
        // gunItems and gunParachuteItems each get a one-element array holding the same GunItem.
        Ui.Add<GameManager>(Ui.Thing("GameManager", null), m =>
        {
            m.worlds = GameAssets.Worlds;
            m.instructions = GameAssets.Instructions;
            m.bloodItem = GameAssets.BloodItem;
            m.gunItems = new[] { GameAssets.GunItem };
            m.gunParachuteItems = new[] { GameAssets.GunItem };
            // Every Build makes two new materials, with the shaders looked up by name when Build
            // runs.
            m.frozenMaterial = new Material(Shader.Find("Sprites/Frozen"));
            m.spriteMaterial = new Material(Shader.Find("Sprites/Default"));
            m.carryItem = GameAssets.Carrier;
            m.grenadesItem = GameAssets.GrenadesItem;
            m.fireWork = GameAssets.FireWork;
        });
        Player();
        // The camera is placed at (2, 2), one unit above the player that Player puts at (2, 1),
        // and carries the "MainCamera" tag.
        Ui.Thing("Main Camera", null, 2, 2, typeof(Camera), typeof(CameraController)).tag = "MainCamera";
        GameAssets.Audio(null);
        Ui.Thing("IABManager", null, 0, 0, typeof(IABManager));

        // The canvas is a root node; every HUD element and panel below is its child, in creation
        // order.
        Transform canvas = Ui.Node("Canvas", null).transform;
        UIManager ui = canvas.gameObject.AddComponent<UIManager>();
        ui.spriteGo = GameAssets.NewSprite("go");
        ui.tutorial = GameAssets.Tutorial;
        // BloodLose starts hidden, unlike the panels, which Ui.Panel is asked to create active.
        ui.BloodLose = Ui.Image("BloodLose", canvas).gameObject;
        ui.BloodLose.SetActive(false);
        TopPanel(canvas, ui);
        ui.Controls = Controls(canvas, ui);
        // Its three children are kept in no field; only their names and their place under
        // InstructionPanel identify them.
        ui.InstructionPanel = Ui.Node("InstructionPanel", canvas);
        Ui.Text("InstructionText", ui.InstructionPanel.transform);
        Ui.Image("InstructionImage", ui.InstructionPanel.transform);
        Ui.Text("InstructionIntro", ui.InstructionPanel.transform);
        // The dialog is stored on no UIManager field; DialogMessage holds its own speaker and
        // text.
        Dialog(canvas);
        ui.GameOverPanel = GameOver(canvas, ui);
        ui.LevelCompletedPanel = Completed(canvas, ui);
        ui.PanelLucky = Lucky(canvas);
        ui.TimerPanel = Timer(canvas);
        // The replay panel is the shared one from MainMenuScene, so it matches the menu scene's
        // copy.
        ui.ReplayPanel = MainMenuScene.ReplayPanel(canvas);

        // These three panels are built inline, each with a title and buttons wired to UIManager.
        ui.ConfirmQuitPanel = Ui.Panel("ConfirmQuitPanel", canvas, true);
        Ui.Text("QuitTitle", ui.ConfirmQuitPanel.transform, "Quit the level?");
        Ui.Button("QuitYes", ui.ConfirmQuitPanel.transform, ui.Quit);
        Ui.Button("QuitNo", ui.ConfirmQuitPanel.transform, ui.HideConfirmQuit);
        ui.PanelInApp = Ui.Panel("PanelInApp", canvas, true);
        Ui.Text("InAppTitle", ui.PanelInApp.transform, "Buy coins");
        Ui.Button("CloseInApp", ui.PanelInApp.transform, ui.HideInAppPanel);
        ui.PanelSorry = Ui.Panel("PanelSorry", canvas, true);
        Ui.Text("SorryTitle", ui.PanelSorry.transform, "Sorry! More levels are coming soon.");
        // SorryHome calls the same Quit as the quit dialog's yes button.
        Ui.Button("SorryHome", ui.PanelSorry.transform, ui.Quit);

        // The shared settings, store and message panels and the share panel are not stored on
        // UIManager here.
        MainMenuScene.SettingsPanel(canvas);
        MainMenuScene.StorePanel(canvas);
        Share(canvas);
        MainMenuScene.MessagePanel(canvas);
        // Mask and spinner are made last, so as the canvas's last children they draw above every
        // panel made before them.
        ui.maskPanel = Ui.Image("Mask", canvas).gameObject;
        ui.spiner = Ui.Text("Spinner", canvas, "Loading...").gameObject;
    }

    /// <summary>The player's object: body, box, Health on the same object, the controller with players, guns and effects.</summary>
    static void Player()
    {
        // The player starts at (2, 1) on the "Player" layer, the same layer every bullet's
        // layerNotDamaged mask leaves out.
        GameObject g = Ui.Thing("Player", null, 2, 1);
        g.layer = LayerMask.NameToLayer("Player");
        // Rotation is frozen so the 0.8 × 1.6 box body stays upright under physics.
        Ui.Add<Rigidbody2D>(g, b => b.freezeRotation = true);
        Ui.Box(g, 0.8f, 1.6f);
        Ui.Add<Health>(g, h =>
        {
            h.isAutoBrokenEffect = false;
            // Health gets empty arrays rather than null for what it creates or activates on death.
            h.CreateOnDead = new CreateObject[0];
            h.ActiveOnDead = new GameObject[0];
        });
        GameObject shield = Ui.Thing("Shield", g.transform);
        Ui.Sprite(shield, GameAssets.Blank);
        Ui.Add<PlayerController>(g, p =>
        {
            // players and guns are the same prefab arrays the store lists use, in the same index
            // order.
            p.players = GameAssets.Players;
            p.guns = GameAssets.Guns;
            p.speed = 5;
            p.shield = shield;
            p.grenade = GameAssets.Grenade;
            p.IceEffect = GameAssets.IceEffect;
            p.CoinEffect = GameAssets.CoinEffect;
        });
    }

    /// <summary>The top bar: level, coins, mission count, lives with the avatar, bullet bar, pause and settings.</summary>
    static void TopPanel(Transform canvas, UIManager ui)
    {
        // TopPanel carries an Animation component, the same way the panels made by Ui.Panel do.
        ui.TopPanel = Ui.Node("TopPanel", canvas, typeof(Animation));
        Transform top = ui.TopPanel.transform;
        // levelsText is a one-element array holding the single level label.
        ui.levelsText = new[] { Ui.Text("Level", top) };
        ui.coinText = Ui.Text("Coins", top);
        ui.missionText = Ui.Text("MissionCount", Ui.Node("Mission", top).transform);
        Transform lives = Ui.Node("Lives", top).transform;
        Ui.Image("Avatar", lives);
        ui.lives = new GameObject[3];
        // ui.lives[i] holds the heart named Life(i + 1), so index 0 is Life1.
        for (int i = 0; i < 3; i++) ui.lives[i] = Ui.Text("Life" + (i + 1), lives, "♥").gameObject;
        ui.bulletFill = Ui.Image("BulletFill", top);
        // Pause opens the quit confirmation rather than calling a separate pause handler.
        Ui.Button("Pause", top, ui.ShowConfirmQuit);
        Ui.Button("Settings", top, ui.ShowSettings);
    }

    /// <summary>The control buttons: jump, grenade (with its count), frozen power, enter car; the arrows and the stick are shown, not tapped.</summary>
    static GameObject Controls(Transform canvas, UIManager ui)
    {
        // Left, Right and FireStick are plain images with no Button, so their clicks reach no
        // handler wired here.
        GameObject g = Ui.Node("Controls", canvas);
        ControlButtons c = g.AddComponent<ControlButtons>();
        c.LeftButton = Ui.Image("Left", g.transform).gameObject;
        c.RightButton = Ui.Image("Right", g.transform).gameObject;
        c.FireButton = Ui.Image("FireStick", g.transform).gameObject;
        c.JumpButton1 = Ui.Button("Jump", g.transform, c.OnJump).gameObject;
        // A second jump button wired to the same OnJump starts hidden.
        c.JumpButton2 = Ui.Button("Jump2", g.transform, c.OnJump).gameObject;
        c.JumpButton2.SetActive(false);
        // The chained assignment puts the one grenade button on both ControlButtons and UIManager;
        // its GrenadeCount text is a child of it.
        c.GrenedesButton = ui.GrenadeButton = Ui.Button("Grenade", g.transform, c.OnGrenade).gameObject;
        Ui.Text("GrenadeCount", c.GrenedesButton.transform);
        c.FrozenButton = Ui.Button("Frozen", g.transform, c.OnFrozen).gameObject;
        // FrozenItem sits on the Frozen button itself, with its fill, icon and value text as
        // children of that button.
        ui.frozenItem = Ui.Add<FrozenItem>(c.FrozenButton, f =>
        {
            f.imageValue = Ui.Image("FrozenFill", f.transform);
            f.imageIcon = Ui.Image("FrozenIcon", f.transform);
            f.text = Ui.Text("FrozenValue", f.transform);
            f.coinToEnabled = 6;
            f.colorValue = Color.white;
            // colorActive is cyan (0, 1, 1, 1) and colorValue is white; coinToEnabled is 6.
            f.colorActive = new Color(0, 1, 1, 1);
        });
        // EnterCarButton and CarButton are the same object.
        c.EnterCarButton = c.CarButton = Ui.Button("EnterCar", g.transform, c.OnDriveCar).gameObject;
        // In car mode jump, grenade and frozen are hidden; in racing car mode the arrows, grenade
        // and frozen are hidden, but jump stays.
        c.HidenButtonsInCarMode = new[] { c.JumpButton1, c.GrenedesButton, c.FrozenButton };
        c.HidenButtonsInRacingCarMode = new[] { c.LeftButton, c.RightButton, c.GrenedesButton, c.FrozenButton };
        return g;
    }

    /// <summary>The speaker's dialog box that types a level's instruction.</summary>
    static void Dialog(Transform canvas)
    {
        GameObject g = Ui.Node("Dialog", canvas);
        DialogMessage d = g.AddComponent<DialogMessage>();
        // Node adds the Image and the Animator, and GetComponent then fetches the Animator it just
        // added.
        d.animator = Ui.Node("Speaker", g.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        d.msgText = Ui.Text("DialogText", g.transform);
    }

    /// <summary>
    /// The children's names come from the prefix, so "ContinueClock" gets "ContinueClockFill" and
    /// "ContinueClockTime"; totalTime is what the caller passes in.
    /// </summary>
    static Clock Clock(string name, Transform parent, float total)
    {
        Clock clock = Ui.Node(name, parent).AddComponent<Clock>();
        clock.totalTime = total;
        clock.valueImage = Ui.Image(name + "Fill", clock.transform);
        clock.textValue = Ui.Text(name + "Time", clock.transform);
        return clock;
    }

    /// <summary>The game over panel: continue for coins within the clock, watch an ad, skip, then replay, home, levels, settings, store.</summary>
    static GameObject GameOver(Transform canvas, UIManager ui)
    {
        GameObject panel = Ui.Panel("GameOverPanel", canvas, true);
        Transform t = panel.transform;
        GameOverPanel over = panel.AddComponent<GameOverPanel>();
        Ui.Text("GameOverTitle", t, "GAME OVER");
        // The continue clock runs 10 seconds, the wait clock in Timer 60.
        over.clock = Clock("ContinueClock", t, 10);
        over.titleText = Ui.Text("ContinueTitle", t, "Continue?").gameObject;
        over.totalCoinText = Ui.Text("OverTotalCoin", t);
        over.inGameCoinText = Ui.Text("OverCoin", t);
        over.missionText = Ui.Text("OverDefeated", t);
        // Continue, watch-ad and skip sit under one node and the after-game buttons under another,
        // and the panel stores both roots.
        over.continueButtons = Ui.Node("ContinueButtons", t);
        Transform c = over.continueButtons.transform;
        Ui.Button("Continue", c, over.ContinueGame);
        over.continueText = Ui.Text("ContinueCost", c);
        over.watchAdButton = Ui.Button("WatchAd", c, over.WatchAds).gameObject;
        Ui.Button("Skip", c, over.Skip);
        over.bottomButtons = Ui.Node("BottomButtons", t);
        Transform b = over.bottomButtons.transform;
        Ui.Button("Replay", b, ui.Replay);
        Ui.Button("Home", b, ui.Quit);
        Ui.Button("Levels", b, ui.LevelSelect);
        Ui.Button("OverSettings", b, ui.ShowSettings);
        // A lambda because ShowHideStore takes arguments; it passes true and null.
        Ui.Button("Shop", b, () => ui.ShowHideStore(true, null));
        over.spinner = Ui.Text("OverSpinner", t, "Loading...").gameObject;
        return panel;
    }

    /// <summary>The level completed panel: coins, total, enemies x/y, share, play next, home.</summary>
    static GameObject Completed(Transform canvas, UIManager ui)
    {
        GameObject panel = Ui.Panel("LevelCompletedPanel", canvas, true);
        Transform t = panel.transform;
        LevelCompletedPanel done = panel.AddComponent<LevelCompletedPanel>();
        Ui.Text("CompletedTitle", t, "LEVEL COMPLETED");
        done.coinText = Ui.Text("CompletedCoin", t);
        done.totalCoinText = Ui.Text("CompletedTotal", t);
        done.enemyText = Ui.Text("CompletedEnemies", t);
        done.userImage = Ui.Image("CompletedAvatar", t);
        done.userNameText = Ui.Text("CompletedUser", t);
        // Share is wired to the completed panel's own handler, not to UIManager.
        done.shareFaceBookButton = Ui.Button("Share", t, done.OnSharedFaceBookClick).gameObject;
        Ui.Button("PlayNext", t, ui.PlayNext);
        Ui.Button("CompletedHome", t, ui.Quit);
        return panel;
    }

    /// <summary>The lucky wheel: 100 coins, gun 2, or nothing, a third of the wheel each.</summary>
    static GameObject Lucky(Transform canvas)
    {
        GameObject panel = Ui.Panel("PanelLucky", canvas, true);
        Transform t = panel.transform;
        LuckyWheel lucky = panel.AddComponent<LuckyWheel>();
        lucky.titleText = Ui.Text("LuckyTitle", t);
        lucky.wheel = Ui.Image("Wheel", t).gameObject;
        lucky.indicatior = Ui.Image("Indicator", t).gameObject;
        lucky.coinBag = Ui.Node("CoinBag", t, typeof(Image), typeof(Animator));
        Ui.Text("CoinBagText", lucky.coinBag.transform);
        lucky.gunImage = Ui.Node("GunPrize", t, typeof(Image));
        Ui.Text("GunPrizeText", lucky.gunImage.transform);
        lucky.userImage = Ui.Image("LuckyAvatar", t);
        lucky.userNameText = Ui.Text("LuckyUser", t);
        lucky.startButton = Ui.Button("Spin", t, lucky.StartButton).gameObject;
        lucky.closeButton = Ui.Button("CloseLucky", t, lucky.CloseButton).gameObject;
        // The close button starts hidden while the spin button is shown.
        lucky.closeButton.SetActive(false);
        // The three ranges meet end to end and cover 0 to 360 with no gap, 120 degrees each: coins
        // with data 100, the gun with data 2, and nothing.
        lucky.items = new[]
        {
            new LuckyItem { itemType = LuckyItemType.Coin, fromAngle = 0, toAngle = 120, data = 100 },
            new LuckyItem { itemType = LuckyItemType.Gun, fromAngle = 120, toAngle = 240, data = 2 },
            new LuckyItem { itemType = LuckyItemType.None, fromAngle = 240, toAngle = 360 }
        };
        return panel;
    }

    /// <summary>The wait timer when no lives are left: its clock, buy lives, invite friends, continue.</summary>
    static GameObject Timer(Transform canvas)
    {
        GameObject panel = Ui.Panel("TimerPanel", canvas, true);
        Transform t = panel.transform;
        TimerPanel timer = panel.AddComponent<TimerPanel>();
        // The wait clock is not stored on TimerPanel; only its name and place under the panel
        // identify it.
        Clock("WaitClock", t, 60);
        timer.playerAvatar = Ui.Image("TimerAvatar", t);
        timer.fillPlayer = Ui.Image("TimerFill", t);
        timer.lblWait = Ui.Text("WaitText", t);
        timer.lblCoin = Ui.Text("LifeCost", t);
        timer.lblTotalCoin = Ui.Text("TimerTotalCoin", t);
        timer.BuyButton = Ui.Button("BuyLife", t, timer.OnBuyLifeClick).gameObject;
        timer.InviteButton = Ui.Button("InviteFriends", t, timer.InviteFriendToClearWait).gameObject;
        timer.StartButton = Ui.Button("ContinueTimer", t, timer.OnContinue).gameObject;
        return panel;
    }

    /// <summary>The Facebook share panel: message, screen shot, user, send and cancel.</summary>
    static void Share(Transform canvas)
    {
        GameObject panel = Ui.Panel("PanelShare", canvas, true);
        Transform t = panel.transform;
        ShareFaceBookPanel share = panel.AddComponent<ShareFaceBookPanel>();
        // The share message is an InputField on its own node, stored as statusText.
        share.statusText = Ui.Node("ShareMessage", t).AddComponent<InputField>();
        share.imgShare = Ui.Image("ShareImage", t);
        share.userName = Ui.Text("ShareUser", t);
        share.userAvatar = Ui.Image("ShareAvatar", t);
        Ui.Button("SendShare", t, share.OnSendButton);
        Ui.Button("CancelShare", t, share.CancelButton);
    }
}
