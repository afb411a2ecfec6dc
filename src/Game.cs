/*
 * Keeps one shared Game that caches the scene's main components and turns gameplay events into
 * changes to time scale, points, ammo and achievements. Init must run first: it looks up named
 * scene objects, resets points and builds the hero's custom character, and the properties and
 * handlers below read what it cached. Results are announced through the static Messenger. Reset
 * puts points, hero, monsters, ground, UI and, if present, the camera back to their start state
 * for a new run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton holder for locating game entities by some sortof service locator pattern.
/// </summary>
public class Game
{
    Game()
    {
        // nothing yet...
    }

    /// <summary>
    /// Created lazily by Instance; the private constructor prevents any other instance from being
    /// made.
    /// </summary>
    private static Game sGame = null;
    private GameBehaviour mScript;
    private MonsterManager mMonsterMgr;
    private Hero mHero;
    private Ground mGround;
    private GameObject mEnemies;
    private GameObject mEnemyProjectiles;
    private ItemsBehaviour mItems;
    private SoundFx mSoundFx;
    private UI mUI;
    private CameraController mCamera;

    private bool mPaused = false;

    /// <summary>
    /// Static, so it exists before Instance is first used, and publishers here and in GameBehaviour
    /// share this one aggregator.
    /// </summary>
    public static IEventAggregator Messenger = new EventAggregator();

    public void OnPause()
    {
        Hero hero = Instance.Hero;
        if (hero == null || hero.IsDeadOrDying()) // lock pause during death
        {
            return;
        }

        // Each call flips the state, and the published message carries the new state so listeners
        // learn whether the game is now paused.
        mPaused = !mPaused;
        if (mPaused)
        {
            Time.timeScale = 0.0f;
        }
        else  //unpaused
        {
            Time.timeScale = 1.0f;
        }

        Messenger.Publish(new PauseMenuMessage(mPaused));
    }

    public void OnLootCollect(LootManager.LootType lootType, int count)
    {
        if (lootType == LootManager.LootType.Coins)
        {
            PointsManager.Instance.AddCoins(count);
        }
        else if (lootType == LootManager.LootType.Arrows)
        {
            // Arrows go to the hero's ranged weapon, and the new total is published; for example
            // 12 held plus 5 collected publishes 17.
            Weapon rangedWeapon = mHero.GetWeapon(Hero.SelectedWeaponType.Ranged);
            int curAmmo = rangedWeapon.GetAmmoCount();
            int newCount = curAmmo + count;

            rangedWeapon.SetAmmoCount(newCount);

            Messenger.Publish(new HeroProjectileMessage(newCount));
        }
    }

    public void OnHeroDeath(bool expired)
    {
        // expired true means the death has finished and normal speed returns; false means the hero
        // is still dying, and the game runs at one fifth speed meanwhile.
        TimeManager.Instance.Scale = expired ? 1.0f : 0.2f;

        if (expired)
        {
            PointsManager.Instance.UpdateHighScore();

            // Achievements need at least 100 points; in development builds the bar drops to 1.
            int minAchievementPoints = 100;
            if (Debug.isDebugBuild)
            {
                minAchievementPoints = 1;
            }

            const string kMap = "GAME";
            const string kAction = "END";
            int points = PointsManager.Instance.GetPoints();
            if (points >= minAchievementPoints)
            {
                // Both are incremental achievements, each advanced with its total, and only when
                // the run reached the threshold; the analytics event below is sent for every
                // finished run.
                Messenger.Publish(new AchievementMessage(Mobile.Achievement_Alamo, true, Mobile.Achievement_Alamo_Total));
                Messenger.Publish(new AchievementMessage(Mobile.Achievement_Thermopylae, true, Mobile.Achievement_Thermopylae_Total));
            }
            Game.Messenger.Publish(new AnalyticsMessage(kMap, kAction, points.ToString()));
        }
    }

	#region Health
	public void OnHeroStat(HeroStat stat)
	{
		if (stat.GetStatType() != HeroStatType.Health)
			return;

		float value = stat.Get();

		// At 15 health or below, time slows to 0.7; nothing here restores it, since Reset and
		// OnHeroDeath set the scale again.
		if (value <= 15.0f)
			TimeManager.Instance.Scale = 0.7f;

	}
	#endregion // Health

    /// <summary>
    /// Reward the player for completing an Incentive Task.
    ///
    /// The reward is based on the current points and is the same regardless
    /// of which task the player has completed.
    /// </summary>
    public void OnIncentiveTaskComplete()
	{
		// Half the current points, rounded up, then clamped to the reward bounds in Constants; for
		// example 301 points gives CeilToInt(150.5) = 151 coins before clamping.
		int coins = Mathf.CeilToInt(0.5f * PointsManager.Instance.GetPoints());
		int coinCount = Mathf.Clamp(coins, Constants.kIncentiveRewardCountMin, Constants.kIncentiveRewardCountMax);
		PointsManager.Instance.AddCoins(coinCount);

        Messenger.Publish(new IncentiveCompleteMessage(coinCount));
    }

	public void Init(GameObject hero)
    {
        // The camera is optional; Reset skips it when there is none.
        GameObject camera = GameObject.Find("CameraCrane");
        if (camera != null)
        {
            mCamera = camera.GetComponent<CameraController>();
        }

        // "_Game" and "Ground" are used without a null check, so both objects must exist in the
        // scene.
        GameObject game = GameObject.Find("_Game");
        mScript = game.GetComponent<GameBehaviour>();
        mMonsterMgr = game.GetComponent<MonsterManager>();
        mItems = game.GetComponent<ItemsBehaviour>();
        mUI = game.GetComponent<UI>();
        mSoundFx = game.GetComponent<SoundFx>();

        GameObject ground = GameObject.Find("Ground");
        mGround = ground.GetComponent<Ground>();

        PointsManager.Instance.Reset();

        mHero = hero.GetComponent<Hero>();
        InitCustomCharacter(mHero); // renders hero visible

        mEnemies = GameObject.Find("Enemies");
        mEnemyProjectiles = GameObject.Find("EnemyProjectiles");
    }

	public void Reset()
	{
		TimeManager.Instance.Scale = 1.0f;

		PointsManager.Instance.Reset();
		mHero.Reset();
		mMonsterMgr.Reset();
        mGround.Reset();

        mUI.Reset();
        if (mCamera != null)
            mCamera.Reset();
	}

	public GameBehaviour Script { get { return mScript; } }
	public MonsterManager MonsterMgr { get { return mMonsterMgr; } }
	public UI UI { get { return mUI; } }
	public Hero Hero { get { return mHero; } }
	public GameObject Enemies { get { return mEnemies; } }
	public GameObject EnemyProjectiles { get { return mEnemyProjectiles; } }

    public List<GameObject> GetActiveEnemies()
	{
        // Returns null rather than an empty list when there is no "Enemies" object, so callers
        // must check.
        if (mEnemies == null)
            return null;

        List<GameObject> enemies = new List<GameObject>();
        
        // Only direct children of Enemies are checked, and only those active in the hierarchy are
        // listed; a new list is built on each call.
        int count = mEnemies.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform tfm = mEnemies.transform.GetChild(i);
            if (tfm.gameObject.activeInHierarchy)
            {
                enemies.Add(tfm.gameObject);
            }
        }

        return enemies;
    }

	public EnemiesBehaviour EnemyPrefabs { get { return mEnemies.GetComponent<EnemiesBehaviour>(); } }
	public ItemsBehaviour Items { get { return mItems; } }

    public SoundFx SoundFx { get { return mSoundFx; } }
	public Ground Ground { get { return mGround; } }

    private void InitCustomCharacter(Hero hero)
    {
        CustomCharacterDataEx data = Persistence.Instance.GetCharacterData();

        // Asset names are root/base + rig id + a bracketed tag + "_rigify"; with rig id "A",
        // character "c" and body costume "b", the body is "root/baseA[c.b]_rigify" and the
        // skeleton "root/baseA[rig]_rigify".
        string baseName = Persistence.Instance.GetCharacterCatalogRoot() + "/" + Persistence.Instance.GetHeroBaseName();

        string skeletonId = data.mRigId;
        string skeletonName = baseName + skeletonId + "[rig]_rigify";
        CustomCharacter cc = new CustomCharacter(skeletonName);

        string bodyName = baseName + skeletonId + "[" + data.mCharacterId + "." + data.mBodyCostumeId + "]_rigify";
        // The body is a skinned part tinted with skin and costume colours, while head and hair are
        // bone-attached parts with one colour each.
        CustomPartDef bodyPartDef = new SkinnedPartDef(bodyName, "body", data.mSkinColor, data.mCostumeColor);
        cc.Add(bodyPartDef);

        string headName = baseName + skeletonId + "[" + data.mCharacterId + "." + data.mHeadCostumeId + "]_rigify";
        CustomPartDef headPartDef = new BonePartDef(headName, "head", data.mSkinColor);
        cc.Add(headPartDef);

        string hairName = baseName + skeletonId + "[" + data.mCharacterId + "." + data.mHairCostumeId + "]_rigify";
        CustomPartDef hairPartDef = new BonePartDef(hairName, "hair", data.mHairColor);
        cc.Add(hairPartDef);

        // Maps the hero's left and right hand attach ids to the bones named "attach.L" and
        // "attach.R".
        cc.mAttachmentDefs.Add(new AttachPointDef(Hero.kAttachIdHandLeft, "attach.L"));
        cc.mAttachmentDefs.Add(new AttachPointDef(Hero.kAttachIdHandRight, "attach.R"));

        hero.Init(cc);
    }

    public static void TryLogin()
    {
        // Sign-in is tried only on Android, when the player has allowed online play and is not
        // already connected.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Persistence.Instance.GetPermitOnline() && !Persistence.Instance.Mobile.IsConnected())
            {
                Persistence.Instance.Mobile.LogIn(Mobile.PostSignInAction.None);
            }
        }
    }

    public static Game Instance
    {
        get
        {
            if (sGame == null)
            {
                sGame = new Game();
            }
            return sGame;
        }
    }
}
