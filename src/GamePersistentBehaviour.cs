/*
 * Lives across the app and answers app-wide messages from Game.Messenger. It forwards achievements
 * to the Mobile component on the same object, locks or frees screen orientation and saves the
 * choice, records permission to go online, spawns sign-in and popup panels under the scene's
 * UIRoot, and plays menu sounds. It also holds the current custom character data, which other code
 * sets. The subscription starts in Start and ends in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Handles persistent application lifetime without the luxury of OnApplicationQuits.
/// </summary>
public class GamePersistentBehaviour : MonoBehaviour,
    IHandle<AchievementMessage>,
    IHandle<ScreenOrientationLockChangeMessage>,
    IHandle<ConnectionResultMessage>,
    IHandle<ShowGoogleSignInMessage>,
    IHandle<ShowPopupMessage>,
    IHandle<MenuSoundMessage>
{
    public bool LoadCharacterMenu = false;

    void Awake()
    {
    }

    void Start()
    {
        // Applies the orientation saved earlier before any message can change it.
        Screen.orientation = Persistence.Instance.GetOrientationLocked();

        Game.Messenger.Subscribe(this);

        Dbg.SetDebugEnabled(true); // always show debug menu
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Fetched with GetComponent on each access, so a Mobile component must sit on this same
    /// object.
    /// </summary>
    public Mobile Mobile
    {
        get { return GetComponent<Mobile>(); }
    }
    
    public string CharacterCatalogRoot = "models/heroes";
    public string HeroBaseName = "hero";

    public bool DebugIAPUnlocked = true;

    public GameObject PrefabSignInPanel;
    public GameObject PrefabPopupPanel;
    /// <summary>
    /// One clip for each MenuSoundMessage.Trigger, in the enum's order; played on this object's
    /// AudioSource.
    /// </summary>
    public AudioClip[] MenuSounds;

    private CustomCharacterDataEx mData;

    public void SetCharacterData(CustomCharacterDataEx data)
    {
        mData = data;
    }

    public CustomCharacterDataEx GetCharacterData()
    {
        return mData;
    }

    #region Message Handling

    public void Handle(AchievementMessage msg)
    {
        // While the player is not connected, achievements are dropped, not queued.
        if (!Mobile.IsConnected())
            return;

        if (msg.mIncremental)
        {
            Dbg.Log("achievements", "ACHIEVEMENT INCREMENTED: " + msg.mAchievementId);
            // Incremental achievements are always forwarded with their total; only one-shot ones
            // are checked for an earlier unlock.
            Mobile.UnlockAchievement(msg.mAchievementId, true, msg.mIncrementalTotal);
        }
        else
        {
            // Already unlocked? Don't duplicate reward by re-earning achievement.
            if (Mobile.IsAchievementUnlocked(msg.mAchievementId))
                return;

            Dbg.Log("achievements", "ACHIEVEMENT UNLOCKED: " + msg.mAchievementId);
            Mobile.UnlockAchievement(msg.mAchievementId, false, 1);
        }
    }

    public void Handle(ScreenOrientationLockChangeMessage msg)
    {
        // Locking fixes the screen to the device's current orientation and unlocking restores
        // auto-rotation; either result is stored and written to player prefs at once.
        ScreenOrientation orientation = SetScreenOrientation(msg.mLocked);
        Persistence.Instance.SetOrientationLock(orientation);

        Persistence.Instance.SavePlayerPrefs();
    }

    public void Handle(ConnectionResultMessage msg)
    {
        // remember that the player permits online connection
        if (msg.mSuccess)
        {
            // A failed connection leaves the earlier permission as it was.
            Persistence.Instance.SetPermitOnline(true);
        }
    }

    public void Handle(ShowGoogleSignInMessage msg)
    {
        // OK on the panel signs in and then carries out the action (leaderboard, achievements).
        GameObject panel = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, PrefabSignInPanel);
        panel.GetComponent<NativeSignInPanel>().SetPostSignInAction(msg.mAction);
    }

    public void Handle(ShowPopupMessage msg)
    {
        // Requires a UIRoot in the scene; the panel is added as its child and given the message's
        // title and text.
        PopupPanel panel = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, PrefabPopupPanel).GetComponent<PopupPanel>();
        panel.SetTitle(msg.mTitle);
        panel.SetMessage(msg.mMessage);
    }

    public void Handle(MenuSoundMessage msg)
    {
        // The trigger's enum value is the array index, so a trigger without a clip at that
        // position stays silent.
        int index = (int)msg.mTrigger;
        if (MenuSounds != null && index < MenuSounds.Length)
        {
            // AudioUtils leaves it silent when sound effects are off.
            AudioUtils.PlaySound(GetComponent<AudioSource>(), MenuSounds[index], 1.0f, false);
        }
    }

    #endregion // Message Handling


    private ScreenOrientation SetScreenOrientation(bool locked)
    {
        // The assignment expression yields the orientation just set, which the caller then
        // persists.
        return Screen.orientation = locked ? GetScreenOrientationFromDeviceOrientation()
                                          : ScreenOrientation.AutoRotation;
    }

    private ScreenOrientation GetScreenOrientationFromDeviceOrientation()
    {
        switch (Input.deviceOrientation)
        {
            // Flat and unknown device poses fall back to portrait; any unlisted value gives
            // ScreenOrientation.Unknown.
            case DeviceOrientation.Unknown:
            case DeviceOrientation.Portrait:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.FaceDown:
                return ScreenOrientation.Portrait;

            case DeviceOrientation.PortraitUpsideDown:
                return ScreenOrientation.PortraitUpsideDown;

            case DeviceOrientation.LandscapeLeft:
                return ScreenOrientation.LandscapeLeft;

            case DeviceOrientation.LandscapeRight:
                return ScreenOrientation.LandscapeRight;

            default:
                return ScreenOrientation.Unknown;
        }
    }
}
