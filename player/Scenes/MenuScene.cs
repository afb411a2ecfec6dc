// The "Menu" scene and its UI prefabs: splash, main menu (options, settings, credits, quit), character
// menu (turntable, touch panel, select panel with tabs, selection container, model select, colour
// select and picker, purchase and confirm panels, coin bank).
using UnityEngine;
using static Build;

public partial class Scenes
{
    /// <summary>
    /// These hold menu prefab objects built once by MenuPrefabs, which uses mSplash as its flag.
    /// BuildGame reuses mSettingsPanel through PauseMenu.
    /// </summary>
    GameObject mSplash;
    GameObject mMainMenu;
    GameObject mCharacterMenu;
    GameObject mSettingsPanel;
    GameObject mCreditsPanel;
    GameObject mConfirmUnlock;

    void BuildMenu()
    {
        // BuildMenu shares MenuPrefabs with BuildGame, and the guard inside it lets either scene
        // reuse the same prefabs.
        MenuPrefabs();
        Persistent();
        // World gets a point 1.2 up and 4 back, while the turntable centre sits 1 ahead of the
        // origin.
        World(new Vector3(0f, 1.2f, -4f));
        GameObject ui = UiRoot();
        Go("TurnTableCenter", null, 0f, 0f, 1f).AddComponent<TurnTable>();

        GameObject go = Go("_Menu");
        MenuBehaviour menu = go.AddComponent<MenuBehaviour>();
        // Root is the UI root object itself, while the three menus are components on prefabs.
        menu.Root = ui;
        menu.SplashMenu = mSplash.GetComponent<SplashMenu>();
        menu.MainMenu = mMainMenu.GetComponent<MainMenu>();
        menu.CharacterMenu = mCharacterMenu.GetComponent<CharacterMenu>();
        go.AddComponent<SoundManager>();
    }

    void MenuPrefabs()
    {
        // A second call returns here, so no menu prefab is built twice.
        if (mSplash != null)
        {
            return;
        }
        mSplash = Prefab("SplashMenu");
        mSplash.AddComponent<SplashMenu>();
        Sprite(mSplash, "Logo", "logo");
        Label(mSplash, "Studio", "presents");

        // These panels are built before the menus that read them: MainMenu's OptionsMenu reads the
        // settings and credits panels, and SelectPanel reads mConfirmUnlock.
        mSettingsPanel = SettingsPanel();
        mCreditsPanel = CreditsPanel();
        mConfirmUnlock = ConfirmUnlockPanel();
        mMainMenu = MainMenu();
        mCharacterMenu = CharacterMenu();
    }

    GameObject MainMenu()
    {
        GameObject go = Prefab("MainMenu");
        MainMenu menu = go.AddComponent<MainMenu>();
        go.AddComponent<TitleAnimator>();
        // QuitPanel is its own prefab, not a child of the main menu, and reaches the menu only
        // through PrefabQuitPanel.
        GameObject quit = Prefab("QuitPanel");
        QuitPanel qp = quit.AddComponent<QuitPanel>();
        Window(quit, "Quit?");
        Button(quit, "OKButton", qp, "OnOK", "OK");
        Button(quit, "CancelButton", qp, "OnCancel", "CANCEL");
        menu.PrefabQuitPanel = qp;

        GameObject title = Go("Title", go);
        Sprite(title, "Horde", "title_horde");
        Sprite(title, "Rush", "title_rush");
        Sprite(title, "OccasionGraphic", "occasion_halloween");
        Button(go, "PlayButton", menu, "OnButton", "PLAY");
        Button(go, "OptionsButton", menu, "OnOptionsButton", "OPTIONS");
        Label(go, "BuildLabel", "");

        GameObject options = Go("Options", go);
        options.AddComponent<UIWidget>();
        OptionsMenu om = options.AddComponent<OptionsMenu>();
        om.SettingsPanel = mSettingsPanel.GetComponent<SettingsPanel>();
        om.CreditsPanel = mCreditsPanel.GetComponent<CreditsPanel>();
        // This button has no text, so its caption is the separately named SignInLabel child next
        // to a badge sprite.
        UIButton log = Button(options, "LogInOutButton", om, "OnLogInOut");
        Label(log.gameObject, "SignInLabel", "Sign In");
        Sprite(log.gameObject, "GooglePlay", "ic_play_games_badge_white");
        Button(options, "SettingsButton", om, "OnSettings", "SETTINGS");
        Button(options, "CreditsButton", om, "OnCredits", "CREDITS");
        // DebugOptions groups the reset buttons, and each calls a different OptionsMenu method.
        GameObject debug = Go("DebugOptions", options);
        Button(debug, "ResetHighScore", om, "OnResetHighScore", "RESET HIGH SCORE");
        Button(debug, "ResetLeaderboard", om, "OnResetLeaderboardHighScore", "RESET LEADERBOARD");
        Button(debug, "ResetAchievements", om, "OnResetAchievements", "RESET ACHIEVEMENTS");
        Button(debug, "ResetPlayerPrefs", om, "OnResetPlayerPrefs", "RESET PLAYER PREFS");
        Button(debug, "ResetIGCP", om, "OnResetIGCP", "RESET IGCP");
        return go;
    }

    /// <summary>Settings: a scroll pane of toggles and sliders, and Done (shared by main and pause menus).</summary>
    GameObject SettingsPanel()
    {
        GameObject go = Prefab("SettingsPanel");
        SettingsPanel panel = go.AddComponent<SettingsPanel>();
        Window(go, "SETTINGS");
        Button(go, "DoneButton", panel, "OnSettingsDone", "DONE");
        GameObject pane = Go("ScrollPane", go);
        // The toggles, sliders and Reset Tutorial button bind to SettingsScrollPane on the pane;
        // only DONE binds to SettingsPanel.
        SettingsScrollPane sp = pane.AddComponent<SettingsScrollPane>();
        Toggle(pane, "CastShadowsToggle", sp, "OnChangeCastShadows", "CAST SHADOWS");
        Toggle(pane, "ReceiveShadowsToggle", sp, "OnChangeReceiveShadows", "RECEIVE SHADOWS");
        Toggle(pane, "SoundFXToggle", sp, "OnToggleSoundEffects", "SOUND EFFECTS");
        Toggle(pane, "MonsterShading", sp, "OnShaderQuality", "MONSTER SHADING");
        Toggle(pane, "ScreenOrientation", sp, "OnToggleScreenOrientationLock", "LOCK ORIENTATION");
        Slider(pane, "AmbientLight", sp, "OnAmbientLightValueChanged", "AMBIENT LIGHT");
        Slider(pane, "ShadowQuality", sp, "OnShadowQualityChanged", "SHADOW QUALITY");
        Button(pane, "ResetTutorialButton", sp, "OnResetTutorial", "RESET TUTORIAL");
        return go;
    }

    GameObject CreditsPanel()
    {
        GameObject go = Prefab("CreditsPanel");
        CreditsPanel panel = go.AddComponent<CreditsPanel>();
        Window(go, "CREDITS", "Made by a small team of monster hunters.");
        Button(go, "Button", panel, "OnClick", "OK");
        return go;
    }

    GameObject ConfirmUnlockPanel()
    {
        GameObject go = Prefab("ConfirmUnlockPanel");
        ConfirmUnlockPanel panel = go.AddComponent<ConfirmUnlockPanel>();
        // The title starts empty.
        Label(go, "Title", "");
        Button(go, "OKButton", panel, "OnOK", "OK");
        Button(go, "CancelButton", panel, "OnCancel", "CANCEL");
        return go;
    }

    GameObject CharacterMenu()
    {
        GameObject go = Prefab("CharacterMenu");
        CharacterMenu menu = go.AddComponent<CharacterMenu>();
        // The select panel is built as its own prefab and held only by reference, not parented
        // under the character menu.
        menu.PrefabSelectPanelPortrait = SelectPanel();
        menu.BuyCharacterSound = Art.Sound("buy_character", 1f);
        menu.BuyCostumeSound = Art.Sound("buy_costume", 1f);
        // UIWidget and TouchPanel both go on the TouchPanel object; the chain reaches that object
        // through the widget's gameObject.
        Go("TouchPanel", go).AddComponent<UIWidget>().gameObject.AddComponent<TouchPanel>();
        Button(go, "Button_Next", menu, "OnNextButton", "NEXT");
        Button(go, "Button_Back", menu, "OnBackButton", "BACK");
        GameObject bank = Go("CoinBank", go);
        Sprite(bank, "CoinIcon", "coin");
        Label(bank, "CoinsLabel", "0");
        return go;
    }

    GameObject SelectPanel()
    {
        GameObject go = Prefab("SelectPanelPortrait");
        SelectPanel panel = go.AddComponent<SelectPanel>();
        panel.PortraitMode = true;
        go.AddComponent<ColorSelect>();
        Button(go, "FaceTab", panel, "OnFaceTab", "FACE");
        Button(go, "CostumeTab", panel, "OnCostumeTab", "COSTUME");
        // ColorTab gets no target, so its onClick stays empty.
        Button(go, "ColorTab", null, null, "COLOR");
        GameObject occasion = Go("Occasion", go);
        occasion.AddComponent<SpecialBlowout>();
        Sprite(occasion, "Arrow", "occasion_arrow");
        Label(occasion, "CountdownLabel", "");

        GameObject sc = Go("SelectionContainer", go);
        SelectionContainer container = sc.AddComponent<SelectionContainer>();
        // These container fields are copied into IAPMenu below, so they must be set first; both
        // components then share one confirm panel and the same clips.
        container.PrefabConfirmUnlock = mConfirmUnlock.GetComponent<ConfirmUnlockPanel>();
        container.PurchaseAudio = Art.Sound("purchase", 1f);
        container.CancelAudio = Art.Sound("purchase_cancel");
        Button(sc, "EyeArrowLeft", container, "OnLeft");
        Button(sc, "EyeArrowRight", container, "OnRight");

        GameObject ms = Go("ModelSelect", sc);
        ms.AddComponent<ModelSelect>();
        GameObject iap = Go("IAP", ms);
        IAPMenu menu = iap.AddComponent<IAPMenu>();
        menu.PrefabConfirmUnlock = container.PrefabConfirmUnlock;
        menu.PurchaseAudio = container.PurchaseAudio;
        menu.CancelAudio = container.CancelAudio;
        UIButton get = Button(iap, "GetButton", menu, "OnClick", "GET");
        Label(get.gameObject, "CoinPrice", "0");
        // There are three swatch buttons, one each for hair, skin and costume.
        Swatch(ms, "HairSwatch", ColorSwatch.Category.Hair);
        Swatch(ms, "SkinSwatch", ColorSwatch.Category.Skin);
        Swatch(ms, "CostumeSwatch", ColorSwatch.Category.Costume);
        Sprite(ms, "Image_Face", "icon_face");
        Sprite(ms, "Image_Shirt", "icon_shirt");
        Label(ms, "ItemIndex", "");

        UIButton charIap = Button(sc, "CharacterIAP", container, "OnClickPurchaseCharacterIAP", "UNLOCK");
        Label(charIap.gameObject, "PriceLabel", "0");

        GameObject cp = Go("ColorSelectionPanel", go);
        ColorSelectionPanel colors = cp.AddComponent<ColorSelectionPanel>();
        // ColorTexture nests inside the Background sprite, and the picker shares its object with
        // the UITexture.
        GameObject texture = Go("ColorTexture", Sprite(cp, "Background", "window").gameObject);
        texture.AddComponent<UITexture>();
        UIColorPicker picker = texture.AddComponent<UIColorPicker>();
        // Picker changes call OnColorPickerChange, and OK and Cancel bind to the same
        // ColorSelectionPanel.
        EventDelegate.Add(picker.onChange, new EventDelegate(colors, "OnColorPickerChange"));
        Button(cp, "OKButton", colors, "OnClickOK", "OK");
        Button(cp, "CancelButton", colors, "OnClickCancel", "CANCEL");
        return go;
    }

    static void Swatch(GameObject parent, string name, ColorSwatch.Category category)
    {
        // With no target, the swatch button has no click binding; it only gets a ColorSwatch
        // component with its category.
        UIButton button = Button(parent, name, null, null);
        button.gameObject.AddComponent<ColorSwatch>().SwatchCategory = category;
    }
}
