// The "InGame" scene and its prefabs: the hero, the items (sword, bow, shield, arrow), enemies E01-E04,
// loot, effects, and the UI prefabs: HUD, pause menu with settings and debug panels, game over,
// tutorial panels and loot icon.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public partial class Scenes
{
    /// <summary>
    /// These hold prefab objects that are built once and reused. GamePrefabs fills them and uses
    /// mHero as its built-once flag, and BuildGame reads them to wire the scene components.
    /// </summary>
    GameObject mHero;
    GameObject mHud;
    GameObject mPauseMenu;
    GameObject mGameOver;
    GameObject mTutorial;
    /// <summary>
    /// The items are keyed by the names passed to Item and the enemies by ids "E01" to "E04".
    /// BuildGame indexes both directly, so a missing key throws KeyNotFoundException.
    /// </summary>
    readonly Dictionary<string, GameObject> mItems = new Dictionary<string, GameObject>();
    readonly Dictionary<string, GameObject> mEnemies = new Dictionary<string, GameObject>();
    GameObject mStun;
    GameObject mCoin;
    GameObject mArrows;

    void BuildGame()
    {
        // MenuPrefabs must come first because PauseMenu, called inside GamePrefabs, reads
        // mSettingsPanel, and only MenuPrefabs sets it.
        MenuPrefabs();
        GamePrefabs();
        Persistent();

        GameObject ground = Go("Ground");
        Ground g = ground.AddComponent<Ground>();
        // The ground textures are added grass first, then dirt, so their list order is fixed here.
        g.Textures.Add(Art.Texture(256, 256, "ground_grass"));
        g.Textures.Add(Art.Texture(256, 256, "ground_dirt"));
        Go("Decorations", ground).AddComponent<Decorations>();

        EnemiesBehaviour enemies = Go("Enemies").AddComponent<EnemiesBehaviour>();
        // All four enemy types share the one stun-effect prefab.
        enemies.PrefabStun = mStun;
        enemies.Enemy01 = mEnemies["E01"];
        enemies.Enemy02 = mEnemies["E02"];
        enemies.Enemy03 = mEnemies["E03"];
        enemies.Enemy04 = mEnemies["E04"];
        Go("EnemyProjectiles");

        // The crane starts 7 up and 6 back from the origin, and its position is what World
        // receives.
        GameObject crane = Go("CameraCrane", null, 0f, 7f, -6f);
        crane.AddComponent<CameraController>();
        GameObject lights = Go("Lights");
        Light sun = World(crane.transform.position, crane, lights);
        // GetChild(0) takes the crane's first child. Nothing above parents anything to the crane
        // except World, so this line must stay after that call; GetChild throws if the crane has
        // no child.
        crane.transform.GetChild(0).gameObject.AddComponent<UICamera>();    // touches on the world's colliders
        sun.shadows = LightShadows.Hard;
        Light spot = Go("Spotlight", lights, 0f, 6f, 0f).AddComponent<Light>();
        // The spotlight is placed 6 above the origin but switched off, so the scene starts without
        // it.
        spot.gameObject.SetActive(false);

        GameObject fog = Go("Fog");
        fog.AddComponent<Fog>();
        // The fog model's position is local to Fog: 0.2 up and 9 ahead. Its colour carries alpha
        // 0.3.
        Art.Model("GroundFog", new Color(1f, 1f, 1f, 0.3f), fog).transform.localPosition = new Vector3(0f, 0.2f, 9f);

        GameObject ui = UiRoot();

        // Components in the order the scene holds them; GameBehaviour comes last, so the others have
        // subscribed to the messenger before its Start publishes the first tutorial stage.
        GameObject game = Go("_Game");
        // UI is handed components on the HUD, pause, game-over and tutorial prefabs, not scene
        // instances; GetComponent returns null if a prefab lacks the component.
        UI uiScript = game.AddComponent<UI>();
        uiScript.EnabledInGame = true;
        uiScript.Root = ui.GetComponent<UIRoot>();
        uiScript.PrefabInGame = mHud.GetComponent<InGame>();
        uiScript.PrefabPauseMenu = mPauseMenu.GetComponent<PauseMenu>();
        uiScript.PrefabGameOverMenu = mGameOver.GetComponent<GameOverMenu>();
        uiScript.PrefabTutorialPanel = mTutorial.GetComponent<TutorialBehaviour>();
        ItemsBehaviour items = game.AddComponent<ItemsBehaviour>();
        items.SwordPrefab = mItems["Sword"];
        items.BowPrefab = mItems["Bow"];
        // RangedPrefab and BowPrefab refer to the same Bow prefab object.
        items.RangedPrefab = mItems["Bow"];
        items.ArrowPrefab = mItems["Arrow"];
        items.ShieldPrefab = mItems["Shield"];
        // Arrows start at 10 and are capped at 99.
        items.ArrowCountInitial = 10;
        items.ArrowCountMax = 99;
        MonsterManager monsters = game.AddComponent<MonsterManager>();
        monsters.SpawnTime = 1.5f;
        monsters.SpawnAcceleration = 0.01f;
        monsters.MaxEnemies = 30;
        LootManager loot = game.AddComponent<LootManager>();
        loot.PrefabCoin = mCoin;
        loot.PrefabArrows = mArrows;
        loot.NumEnemiesForCoins = 10;
        game.AddComponent<SoundFx>().ArrowSpecial = Art.Sound("arrow_special", 1f);
        ShaderManager shaders = game.AddComponent<ShaderManager>();
        shaders.LowQuality = Shader.Find("Mobile/Diffuse");
        shaders.HighQuality = Shader.Find("Toon/Lit");
        // The shadow manager gets the same Light that World returned, the one whose shadows were
        // set to Hard above.
        game.AddComponent<ShadowManager>().DirectionalLight = sun;
        game.AddComponent<InputBehaviour>();
        game.AddComponent<SoundManager>();
        GameBehaviour gb = game.AddComponent<GameBehaviour>();
        gb.Hero01 = mHero;
        // These are two separate 512 by 512 render targets with 24-bit depth buffers, alongside a
        // 128 by 32 watermark texture.
        gb.ScreenshotTexture = new RenderTexture(512, 512, 24);
        gb.ScreenshotWatermarkTexture = new RenderTexture(512, 512, 24);
        gb.ScreenshotWatermark = Art.Texture(128, 32, "watermark");
        gb.DebugFilters = new string[0];    // no filter: every debug channel shows
    }

    void GamePrefabs()
    {
        // A second call returns here, so prefabs and dictionary entries are not built twice.
        if (mHero != null)
        {
            return;
        }
        mStun = Art.Model("StunStars", Color.yellow);
        mCoin = Art.Model("CoinLoot", Color.yellow);
        mArrows = Art.Model("ArrowLoot", Color.grey);
        Items();
        // This loop runs after Items, so mItems holds all four weapons. Each weapon prefab carries
        // a component derived from Weapon, so GetComponent<Weapon> finds it and its resource path
        // is registered.
        foreach (GameObject item in mItems.Values)
        {
            Art.RegisterModel(item.GetComponent<Weapon>().GetResourcePath());
        }
        Enemies();
        mHero = Hero();
        mHud = Hud();
        // PauseMenu depends on mSettingsPanel from MenuPrefabs and builds its own DebugPanel
        // prefab.
        mPauseMenu = PauseMenu();
        mGameOver = GameOverMenu();
        mTutorial = TutorialPanel();
    }

    GameObject Hero()
    {
        GameObject go = Prefab("Hero01");
        Hero hero = go.AddComponent<Hero>();
        hero.Controller = Art.HeroController();
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        // Centre 0.8 and height 1.6 make the capsule span 0 to 1.6, so with radius 0.4 its base
        // rests at the object's origin.
        body.center = new Vector3(0f, 0.8f, 0f);
        body.radius = 0.4f;
        body.height = 1.6f;
        HeroFx fx = go.AddComponent<HeroFx>();
        fx.SwipeQuad = Art.Model("SwipeQuad", Color.white);
        fx.SwirlQuad = Art.Model("SwirlQuad", Color.white);
        fx.JabQuad = Art.Model("JabQuad", Color.white);
        fx.ChangeWeaponSound = Art.Sound("hero_change_weapon");
        fx.ShuffleFeet = Art.Sound("hero_shuffle_feet", 0.3f);
        fx.KnockDownSound = Art.Sound("hero_knock_down", 0.8f);
        fx.HeroDefendSound = Art.Sound("hero_defend");
        fx.HeroGruntSound = Art.Sound("hero_grunt");
        fx.HeroDieSound = Art.Sound("hero_die", 1.5f);
        fx.Sound_WeaponSelect = Art.Sound("ui_weapon_select", 0.2f);
        fx.Sound_DefenseOn = Art.Sound("ui_defense_on", 0.3f);
        fx.Sound_DefenseCanceled = Art.Sound("ui_defense_canceled", 0.3f);
        fx.Sound_SpecialActivated = Art.Sound("ui_special_activated", 1f);
        fx.Sound_SpecialUsed = Art.Sound("ui_special_used", 1f);
        return go;
    }

    GameObject Hud()
    {
        GameObject go = Prefab("InGame");
        InGame hud = go.AddComponent<InGame>();
        LootAnimator loot = go.AddComponent<LootAnimator>();
        loot.PrefabLootIcon = LootIcon();
        loot.CoinSound = Art.Sound("loot_coins", 0.6f);
        loot.ArrowSound = Art.Sound("loot_arrows", 0.6f);

        // The SKIP and pause buttons call InGame methods by name on the hud component created
        // above.
        Button(go, "SkipButton", hud, "OnSkip", "SKIP");
        Button(go, "PauseButton", hud, "OnPause");
        GameObject stats = Go("StatsBin", go);
        // Each stat bar sits on an icon object. Health and defense start full (value 1) and charge
        // starts empty, and only the health bar gets a Healthbar component.
        Bar(Go("HealthIcon", stats), "Health_BG").gameObject.AddComponent<Healthbar>();
        Bar(Go("DefenseIcon", stats), "Defense_BG");
        Bar(Go("ChargeIcon", stats), "Charge_BG", 0f);
        Label(Go("DeadMonsterIcon", stats), "KillCount", "0");
        Label(Go("CoinIcon", stats), "CoinCount", "0");
        UILabel best = Label(stats, "HiScoreLabel", "BEST");
        TweenAlpha fade = best.gameObject.AddComponent<TweenAlpha>();
        fade.from = 1f;     // shown, then faded out (HiScoreLabel plays forward to hide, reverse to show)
        fade.to = 0f;
        fade.enabled = false;
        // The scale tween ping-pongs toward 1.2 in x and y, keeping z at 1.
        TweenScale pulse = best.gameObject.AddComponent<TweenScale>();
        pulse.to = new Vector3(1.2f, 1.2f, 1f);
        pulse.style = UITweener.Style.PingPong;
        best.gameObject.AddComponent<HiScoreLabel>();
        // The score number is the child "Label", while the "BEST" text sits on HiScoreLabel
        // itself.
        Label(best.gameObject, "Label", "0");

        // Weapon buttons get their onClick bindings from InGame.Start.
        GameObject weapons = Go("WeaponsBin", go);
        IconButton(weapons, "MeleeButton");
        UIButton range = IconButton(weapons, "RangeButton");
        // The arrow count lives at RangeButton/Counter/CountLabel and starts at "0".
        Label(Go("Counter", range.gameObject), "CountLabel", "0");
        UIButton special = IconButton(weapons, "SpecialButton");
        // The special meter starts empty, while the defense meter below keeps the default 1 and
        // starts full; each is a child "Meter" of its button.
        Bar(special.gameObject, "Meter", 0f);
        Sprite(special.gameObject, "Meter_bg", "meter_bg");
        UIButton defense = IconButton(weapons, "DefenseButton");
        Sprite(defense.gameObject, "Background_Spiral", "defense_spiral");
        Bar(defense.gameObject, "Meter");
        Sprite(weapons, "TutorialHand", "tutorial_hand");

        Go("LootIcons", go);
        Sprite(go, "Plus", "touch_plus");
        Label(go, "BuildLabel", "");
        // Screenshot starts inactive. Its Panel/SquareContainer/KillCount label is separate from
        // StatsBin's DeadMonsterIcon/KillCount: same name, different path.
        GameObject shot = Inactive(Go("Screenshot", go));
        Label(Go("SquareContainer", Go("Panel", shot)), "KillCount", "0");
        return go;
    }

    GameObject LootIcon()
    {
        GameObject go = Prefab("LootIcon");
        // Both coin and arrow textures go on the component. The Sprite child starts with the coin
        // sprite, and the UILabel sits on the root.
        LootIcon icon = go.AddComponent<LootIcon>();
        icon.PrefabCoinTex = Art.Texture(32, 32, "loot_coin");
        icon.PrefabArrowTex = Art.Texture(32, 32, "loot_arrow");
        go.AddComponent<UILabel>();
        Sprite(go, "Sprite", "loot_coin");
        return go;
    }

    GameObject PauseMenu()
    {
        GameObject go = Prefab("PauseMenu");
        PauseMenu menu = go.AddComponent<PauseMenu>();
        // The same SettingsPanel component is handed to OptionsMenu in MainMenu, so both menus
        // point at one object.
        menu.SettingsPanel = mSettingsPanel.GetComponent<SettingsPanel>();
        // DebugPanel is built as its own prefab, not as a child of the pause menu, and is passed
        // as its component.
        menu.DebugPanel = DebugPanel();
        Label(go, "Title", "PAUSED");
        Button(go, "ResumeButton", menu, "OnResumeButton", "RESUME");
        Button(go, "SettingsButton", menu, "OnSettingsButton", "SETTINGS");
        Button(go, "DebugButton", menu, "OnDebugButton", "DEBUG");
        return go;
    }

    DebugPanel DebugPanel()
    {
        GameObject go = Prefab("DebugPanel");
        DebugPanel panel = go.AddComponent<DebugPanel>();
        Window(go, "DEBUG");
        // All four toggles and three buttons call methods on the DebugPanel component.
        Toggle(go, "ToggleSpawner", panel, "OnDebugToggleSpawner", "SPAWNER");
        Toggle(go, "GodMode", panel, "OnDebugGodMode", "GOD MODE");
        Toggle(go, "ToggleDebugAnim", panel, "OnDebugAnimViz", "ANIMATION DEBUG");
        Toggle(go, "CinemaCam", panel, "OnDebugCinematicCamera", "CINEMATIC CAMERA");
        Button(go, "ForceDieButton", panel, "OnDebugForceDie", "FORCE DIE");
        Button(go, "SpotlightButton", panel, "OnDebugToggleSpot", "SPOTLIGHT");
        Button(go, "ExitButton", panel, "OnExit", "EXIT");
        return panel;
    }

    GameObject GameOverMenu()
    {
        GameObject go = Prefab("GameOverMenu");
        GameOverMenu menu = go.AddComponent<GameOverMenu>();
        Label(go, "Title", "GAME OVER");
        GameObject results = Go("ResultsBanner", go);
        // The NEW HIGH SCORE caption is a child of the banner sprite, which itself sits under
        // ResultsBanner.
        Label(Sprite(results, "HighScoreBanner", "banner").gameObject, "Label", "NEW HIGH SCORE!");
        Label(results, "HighScore", "0");
        Label(results, "Coins", "0");
        Label(results, "CoinsReward", "");
        GameObject frame = Sprite(go, "ScreenshotFrame", "frame").gameObject;
        // The screenshot shows through a UITexture at ScreenshotFrame/Image.
        Go("Image", frame).AddComponent<UITexture>();
        GameObject gather = Go("GatherCoinsBanner", go);
        Label(gather, "Label", "WATCH A VIDEO FOR COINS");
        Button(gather, "WatchVideo", menu, "OnWatchVideo", "WATCH");
        // FoundTreasureBanner starts inactive, while GatherCoinsBanner starts active.
        GameObject treasure = Inactive(Go("FoundTreasureBanner", go));
        Button(treasure, "ClaimTreasure", menu, "OnClaimTreasure", "CLAIM");
        Button(go, "PlayButton", menu, "OnPlayButton", "PLAY AGAIN");
        Button(go, "CharactersButton", menu, "OnCharactersButton", "CHARACTERS");
        Button(go, "ShareButton", menu, "OnShareButton", "SHARE");
        Button(go, "LeaderboardsButton", menu, "OnLeaderboardsButton", "LEADERBOARDS");
        Button(go, "AchievementsButton", menu, "OnAchievementsButton", "ACHIEVEMENTS");
        return go;
    }

    /// <summary>The tutorial panel; Panels: weapons (jab, swipe, arrow), defense, special, status, final.</summary>
    GameObject TutorialPanel()
    {
        GameObject go = Prefab("TutorialPanel");
        TutorialBehaviour tutorial = go.AddComponent<TutorialBehaviour>();
        GameObject weapons = Go("WeaponsTutorial", go);
        weapons.AddComponent<WeaponsTutorial>();
        Label(weapons, "Text", "");
        // The cursor is a widget holding the hand sprite, which carries TutorialCursor and a Blip
        // child. The weapons text starts empty and this panel gets no button.
        GameObject cursor = Go("Cursor", weapons);
        cursor.AddComponent<UIWidget>();
        UISprite hand = Sprite(cursor, "Hand", "tutorial_hand");
        hand.gameObject.AddComponent<TutorialCursor>();
        Sprite(hand.gameObject, "Blip", "tutorial_blip");

        // Defense is built inline rather than through TutorialStep because it also needs the
        // DefenseTutorial component; its button calls OnDefend.
        GameObject defense = Go("DefenseTutorial", go);
        defense.AddComponent<DefenseTutorial>();
        Label(defense, "Text", "Tap the shield to defend. A blocked attack stuns the monster.");
        Button(defense, "Button", tutorial, "OnDefend", "OKAY");
        // Array indices follow this order: 0 weapons, 1 defense, 2 special, 3 status, 4 final. The
        // three TutorialStep calls run while the array is built and parent their panels under go.
        tutorial.Panels = new GameObject[]
        {
            weapons, defense,
            TutorialStep(go, tutorial, "SpecialTutorial", "Blocks charge the special. Use it when it glows!", "OnSpecial"),
            TutorialStep(go, tutorial, "StatusTutorial", "Watch your health. Don't let the horde get you.", "OnStatus"),
            TutorialStep(go, tutorial, "FinalTutorial", "Survive as long as you can!", "OnFinal"),
        };
        return go;
    }

    static GameObject TutorialStep(GameObject parent, TutorialBehaviour tutorial, string name, string text, string method)
    {
        // A step is a Text label plus an OKAY button that calls the named method on the shared
        // TutorialBehaviour.
        GameObject go = Go(name, parent);
        Label(go, "Text", text);
        Button(go, "Button", tutorial, method, "OKAY");
        return go;
    }

    void Items()
    {
        // Item returns the typed component, so Sword's SoundSpecial is set in the same statement.
        // Arrow and Shield pass no draw sound and get a null WeaponChangeSound.
        Item<Sword>("Sword", "models/weapons/sword", "sword_draw").SoundSpecial = Art.Sound("sword_swirl", 1f);
        Item<Bow>("Bow", "models/weapons/bow", "bow_draw");
        Item<Arrow>("Arrow", "models/weapons/arrow", null);
        Item<Shield>("Shield", "models/weapons/shield", null);
    }

    T Item<T>(string name, string model, string sound) where T : Weapon
    {
        GameObject go = Prefab(name);
        T weapon = go.AddComponent<T>();
        weapon.ModelPath = model;
        weapon.WeaponChangeSound = sound != null ? Art.Sound(sound) : null;
        // Storing under name replaces any earlier entry with the same name.
        mItems[name] = go;
        return weapon;
    }

    /// <summary>E01 zombie, E02 skeleton (throws bones from afar), E03 wolf (fast), E04 ogre (slow, hits hard).</summary>
    void Enemies()
    {
        // The bone projectile is built before the enemies because E02 references it; its model is
        // a child of the prefab.
        GameObject bone = Prefab("EnemyProjectile");
        EnemyProjectile projectile = bone.AddComponent<EnemyProjectile>();
        projectile.AttackDmg = 5;
        Art.Model("Bone", Color.white, bone);

        Enemy e = EnemyPrefab("E01", new Color(0.4f, 0.6f, 0.3f), 0.4f, 1.7f);
        // Stats not set here keep the Enemy component's own values. Only E02 throws projectiles, 3
        // bones with RangedDistance 6, and only E04 sets RangeToHero.
        e.Speed = 1.2f;
        e.AttackDmg = 5;
        e = EnemyPrefab("E02", new Color(0.9f, 0.9f, 0.8f), 0.35f, 1.8f);
        e.Speed = 1.5f;
        e.AttackDmg = 5;
        e.ThrowsProjectiles = true;
        e.ProjectilePrefab = bone;
        e.ProjectileCount = 3;
        e.RangedDistance = 6f;
        e = EnemyPrefab("E03", new Color(0.5f, 0.5f, 0.55f), 0.45f, 1.2f);
        e.Speed = 2.6f;
        e.AttackTime = 1f;
        e.AttackDmg = 8;
        e.ChargeValue = 8f;
        e.StunHeight = 1.6f;
        e = EnemyPrefab("E04", new Color(0.6f, 0.4f, 0.3f), 0.7f, 2.6f);
        e.Speed = 0.9f;
        e.RangeToHero = 1.6f;
        e.AttackTime = 2.5f;
        e.AttackDmg = 15;
        e.ChargeValue = 15f;
        e.StunHeight = 3f;
    }

    Enemy EnemyPrefab(string id, Color color, float radius, float height)
    {
        GameObject go = Prefab(id);
        // The enemy layer is set on the root before any components or the model are added.
        go.layer = kEnemyLayer;
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        // A centre at half the height keeps the capsule's base at the origin; E04's height of 2.6
        // gives a centre of 1.3, spanning 0 to 2.6.
        body.center = new Vector3(0f, height * 0.5f, 0f);
        body.radius = radius;
        body.height = height;
        go.AddComponent<AudioSource>();
        Enemy enemy = go.AddComponent<Enemy>();
        go.AddComponent<AttackManager>();
        GameObject model = Art.Model(id + "_model", color, go);
        // The Animator goes on the model child, not the root, with a controller built for this id.
        model.AddComponent<Animator>().runtimeAnimatorController = EnemyController(id);
        // Sound names come from the lower-cased id: "E02" gives e02_die1 and e02_die2, and the
        // attack and idle pairs follow the same pattern.
        string s = id.ToLowerInvariant();
        enemy.DieSounds = Art.Sounds(s + "_die1", s + "_die2");
        enemy.AttackSounds = Art.Sounds(s + "_attack1", s + "_attack2");
        enemy.IdleSounds = Art.Sounds(s + "_idle1", s + "_idle2");
        // Each enemy is registered by id for BuildGame's lookups of E01 to E04.
        mEnemies[id] = go;
        return enemy;
    }

    /// <summary>An enemy's graph: idle, walk (bool "walk"), attack and throw (triggers), die (trigger) then dead.</summary>
    static RuntimeAnimatorController EnemyController(string id)
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController(id);
        AnimatorState idle = c.AddState("Idle", 1.5f, true);
        AnimatorState walk = c.AddState("Walk", 1f, true);
        AnimatorState attack = c.AddState("Attack", 0.6f, false);
        AnimatorState throwing = c.AddState("Throw", 0.6f, false);
        AnimatorState die = c.AddState("Die", 1f, false);
        // Die leads on to Dead through next, with no trigger. Dead is not in the list below, so it
        // takes no transitions.
        die.next = c.AddState("Dead", 1f, true);
        // Each of the four live states moves to die, attack or throw on the matching trigger. Die
        // is left out, so these triggers don't leave it.
        foreach (AnimatorState s in new[] { idle, walk, attack, throwing })
        {
            c.AddTransition(s, die, "die");
            c.AddTransition(s, attack, "attack");
            c.AddTransition(s, throwing, "throw");
        }
        // Idle and walk switch on the bool "walk": true takes idle to walk, and false takes walk
        // back to idle.
        c.AddTransition(idle, walk, "walk", true);
        c.AddTransition(walk, idle, "walk", false);
        return c;
    }
}
