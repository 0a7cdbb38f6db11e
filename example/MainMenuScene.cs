/*
 * Builds the MainMenu scene: camera, audio manager, IABManager, and a canvas whose MainMenu
 * component gets the menu, level, settings, store, in-app and replay panels plus the mask and
 * spinner. SettingsPanel, StorePanel, ReplayPanel and MessagePanel are public because
 * MainGameScene calls them too, so a change to one of them reaches both scenes. Every panel comes
 * from Ui.Panel created active. The level and store panels read GameAssets.Worlds and
 * GameAssets.Store, which GameAssets.Build must have filled first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The MainMenu scene, built in code: what its scripts' public fields and lookups need, buttons wired to their handlers.</summary>
public static class MainMenuScene
{
    public static void Build()
    {
        Ui.Thing("Main Camera", null, 0, 0, typeof(Camera)).tag = "MainCamera";
        GameAssets.Audio(null);
        Ui.Thing("IABManager", null, 0, 0, typeof(IABManager));
        Transform canvas = Ui.Node("Canvas", null).transform;

        // MainMenu sits on its own node made before the panels, because every panel's buttons are
        // wired to its methods.
        GameObject menuObject = Ui.Node("MainMenu", canvas);
        MainMenu menu = menuObject.AddComponent<MainMenu>();

        GameObject panelMenu = Ui.Panel("PanelMenu", canvas, true);
        menu.totalCoinText = Ui.Text("TotalCoin", panelMenu.transform);
        Ui.Button("Play", panelMenu.transform, menu.ShowLevels);
        // Wrapped in a lambda because ShowHideStore takes a bool; the menu always passes true.
        Ui.Button("Store", panelMenu.transform, () => menu.ShowHideStore(true));
        Ui.Button("Settings", panelMenu.transform, menu.Setting);
        Ui.Button("Coins", panelMenu.transform, menu.ShowInAppPanel);
        Ui.Button("Rate", panelMenu.transform, menu.RateApp);
        Ui.Button("Invite", panelMenu.transform, menu.OnInvite);
        Ui.Button("QuitGame", panelMenu.transform, menu.Quit);
        menu.PanelMenu = panelMenu;

        menu.PanelLevel = LevelPanel(canvas, menu);
        menu.PanelSetting = SettingsPanel(canvas);
        menu.PanelStore = StorePanel(canvas);
        // The hide action is passed in, while MainGameScene builds its own in-app panel inline and
        // wires it to UIManager.
        menu.PanelInApp = InAppPanel(canvas, menu.HideInAppPanel);
        menu.PanelReplay = ReplayPanel(canvas);
        // The message panel is not stored on MainMenu.
        MessagePanel(canvas);
        menu.maskPanel = Ui.Image("Mask", canvas).gameObject;
        menu.spiner = Ui.Text("Spinner", canvas, "Loading...").gameObject;
    }

    static GameObject LevelPanel(Transform canvas, MainMenu menu)
    {
        GameObject panel = Ui.Panel("PanelLevel", canvas, true);
        LevelSelect select = panel.AddComponent<LevelSelect>();
        select.worlds = GameAssets.Worlds;
        // Five columns matches the five levels BuildWorlds puts in each world.
        select.numberColumns = 5;
        select.disableItem = GameAssets.NewSprite("locked");
        // The world root and the world item below both get a 1280 × 720 size.
        GameObject root = Ui.Node("Worlds", panel.transform);
        ((RectTransform)root.transform).sizeDelta = new Vector2(1280, 720);
        select.worldRootObject = root;

        GameObject world = Ui.Node("World", panel.transform, typeof(Image));
        ((RectTransform)world.transform).sizeDelta = new Vector2(1280, 720);
        Ui.Text("WorldName", world.transform);
        select.worldItem = world;

        // "lv" is a level item built once under the panel and kept in levelItem, with Number and
        // Desc texts as children.
        GameObject level = Ui.Node("lv", panel.transform, typeof(Image));
        level.AddComponent<Button>().onClick.AddListener(select.OnLevelItemSelect);
        Ui.Text("Number", level.transform);
        Ui.Text("Desc", level.transform);
        select.levelItem = level;

        select.worldPage = Ui.Text("Page", panel.transform);
        Ui.Button("Left", panel.transform, select.OnLeft);
        Ui.Button("Right", panel.transform, select.OnRight);
        Ui.Button("Back", panel.transform, menu.HideLevels);
        return panel;
    }

    /// <summary>The settings panel (both scenes hold one).</summary>
    public static GameObject SettingsPanel(Transform canvas)
    {
        GameObject panel = Ui.Panel("PanelSetting", canvas, true);
        SettingsPanel settings = panel.AddComponent<SettingsPanel>();
        // Each of the four icons is a new blank sprite named by state.
        settings.musicOn = GameAssets.NewSprite("music-on");
        settings.musicOff = GameAssets.NewSprite("music-off");
        settings.soundOn = GameAssets.NewSprite("sound-on");
        settings.soundOff = GameAssets.NewSprite("sound-off");
        // The button's Image is stored so the settings code can swap the on and off sprites on it.
        settings.musicButton = Ui.Button("Music", panel.transform, settings.OnMusicOnOff).GetComponent<Image>();
        settings.soundButton = Ui.Button("Sound", panel.transform, settings.OnSoundOnOff).GetComponent<Image>();
        settings.musicSlider = Ui.Node("MusicSlider", panel.transform).AddComponent<Slider>();
        // The slider's new value is dropped; the handlers take no argument.
        settings.musicSlider.onValueChanged.AddListener(v => settings.OnMusicChanged());
        settings.soundSlider = Ui.Node("SoundSlider", panel.transform).AddComponent<Slider>();
        settings.soundSlider.onValueChanged.AddListener(v => settings.OnSoundChanged());
        Ui.Button("CloseSettings", panel.transform, settings.HidePanel);
        return panel;
    }

    /// <summary>The store panel (both scenes hold one); its Close button hides it through the scene's menu.</summary>
    public static GameObject StorePanel(Transform canvas)
    {
        GameObject panel = Ui.Panel("PanelStore", canvas, true);
        StorePanel store = panel.AddComponent<StorePanel>();
        store.model = GameAssets.Store;
        store.playerHolder = Ui.Node("PlayerHolder", panel.transform);
        store.gunHolder = Ui.Node("GunHolder", panel.transform);
        // currentColor is white and selectedColor yellow.
        store.currentColor = Color.white;
        store.selectedColor = Color.yellow;

        // One gun item node at 400 × 80 under gunHolder; its own Image is the bg and its Button
        // calls OnClick.
        GameObject item = Ui.Node("GunItem", store.gunHolder.transform);
        ((RectTransform)item.transform).sizeDelta = new Vector2(400, 80);
        GunMenuItem gunItem = item.AddComponent<GunMenuItem>();
        gunItem.bg = item.AddComponent<Image>();
        item.AddComponent<Button>().onClick.AddListener(gunItem.OnClick);
        gunItem.icon = Ui.Image("Icon", item.transform);
        gunItem.nameText = Ui.Text("GunName", item.transform);
        gunItem.speedText = Ui.Text("Speed", item.transform);
        gunItem.damageText = Ui.Text("Damage", item.transform);
        gunItem.priceText = Ui.Text("Price", item.transform);
        gunItem.descText = Ui.Text("GunDesc", item.transform);

        store.totalCoinText = Ui.Text("StoreCoins", panel.transform);
        store.playerName = Ui.Text("PlayerName", panel.transform);
        store.playerPrice = Ui.Text("PlayerPrice", panel.transform);
        Ui.Button("Prev", panel.transform, store.OnPrev);
        Ui.Button("Next", panel.transform, store.OnNext);
        Ui.Button("Accept", panel.transform, store.OnAccept);
        Ui.Button("CloseStore", panel.transform, store.ClosePanel);
        return panel;
    }

    /// <summary>
    /// Only a title and a close button that runs the passed action.
    /// </summary>
    static GameObject InAppPanel(Transform canvas, UnityEngine.Events.UnityAction hide)
    {
        GameObject panel = Ui.Panel("PanelInApp", canvas, true);
        Ui.Text("InAppTitle", panel.transform, "Buy coins");
        Ui.Button("CloseInApp", panel.transform, hide);
        return panel;
    }

    /// <summary>The "play from the checkpoint" panel (both scenes hold one).</summary>
    public static GameObject ReplayPanel(Transform canvas)
    {
        GameObject panel = Ui.Panel("PanelReplay", canvas, true);
        PlayCheckPointPanel replay = panel.AddComponent<PlayCheckPointPanel>();
        Ui.Text("ReplayTitle", panel.transform, "Play from the checkpoint?");
        replay.costText = Ui.Text("Cost", panel.transform);
        // Resume is wired to Accept and Restart to Reset.
        Ui.Button("Resume", panel.transform, replay.Accept);
        Ui.Button("Restart", panel.transform, replay.Reset);
        return panel;
    }

    /// <summary>The message panel (both scenes hold one).</summary>
    public static GameObject MessagePanel(Transform canvas)
    {
        GameObject panel = Ui.Panel("MessagePanel", canvas, true);
        MessagePanel message = panel.AddComponent<MessagePanel>();
        message.msgText = Ui.Text("Message", panel.transform);
        // The buy button is stored on the panel as well as wired to OnBuyButtonClick.
        message.buyButton = Ui.Button("BuyCoins", panel.transform, message.OnBuyButtonClick).gameObject;
        Ui.Button("CloseMessage", panel.transform, message.HidePanel);
        return panel;
    }
}
