using UnityEngine;

/// <summary>
/// Owns the scene setup and forwards the game messages to the Game singleton.
/// </summary>
public class GameBehaviour : MonoBehaviour,
    IHandle<HeroDeathMessage>,
    IHandle<PauseMessage>,
    IHandle<LootCollectMessage>,
    IHandle<HeroStatMessage>
{
    public GameObject Hero01;
    public RenderTexture ScreenshotTexture;
    public RenderTexture ScreenshotWatermarkTexture;
    public Texture2D ScreenshotWatermark;

    public string[] DebugFilters;

    void Awake()
    {
        Dbg.SetDebugEnabled(Debug.isDebugBuild);
        Dbg.RegisterFilter(DebugFilters);

        GameObject hero = null;
        if (Hero01 != null)
        {
            // The hero is created in Awake so that Game.Init in the same Awake can find its
            // components.
            hero = GameObject.Instantiate(Hero01);   
        }

        Game.Instance.Init(hero);

        UnityAdManager.Instance.Init(15.0f);
    }

    void Start()
    {
        // Subscribing in Start happens after every Awake, so Game.Init has already run when
        // messages arrive.
        Game.Messenger.Subscribe(this);

        // Further initialize the game now that subscribers exist for our first
        // publish, assuming we don't want to publish anything else during init.
        Tutorial.Instance.InitStage();

        if (Game.Instance.UI.EnabledInGame)
        {
            InitUI();
        }
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void Update()
    {
        // Ads are advanced by TimeManager's dtSec (unscaled, zero while paused), not by Unity's frame delta.
        UnityAdManager.Instance.Update(TimeManager.Instance.dtSec);
    }

    private void InitUI()
    {
        // Sending the unpaused state puts the UI in its in-game state at startup.
        Game.Messenger.Publish(new PauseMenuMessage(false));
    }

    #region Message Handling

    public void Handle(PauseMessage msg)
    {
        Game.Instance.OnPause();
    }

    public void Handle(LootCollectMessage msg)
    {
        Game.Instance.OnLootCollect(msg.mLootType, msg.mCount);
    }

    public void Handle(HeroDeathMessage msg)
    {
        Game.Instance.OnHeroDeath(msg.mExpired);
    }

    public void Handle(HeroStatMessage msg)
    {
        Game.Instance.OnHeroStat(msg.mStat);
    }

    #endregion // Message Handling
}
