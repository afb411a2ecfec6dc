using UnityEngine;

/// <summary>
/// Singleton for what outlives a scene: the persistent object (GamePersistentBehaviour with its
/// Mobile, made in the Menu scene and kept across scene loads), the scene changes and the player
/// preferences. Setters change PlayerPrefs in memory; SavePlayerPrefs writes them out.
/// </summary>
public class Persistence
{
    public enum Level { Menu, InGame }

    public static float kDefaultAmbientLight = 1.0f;

    const string kKeyHighScore = "highscore";
    const string kKeyCoins = "coins";
    const string kKeySoundFx = "soundfx";
    const string kKeyShaderQuality = "shaderquality";
    const string kKeyShadowCast = "shadowcast";
    const string kKeyShadowReceive = "shadowreceive";
    const string kKeyShadowQuality = "shadowquality";
    const string kKeyAmbientLight = "ambientlight";
    const string kKeyOrientation = "orientation";
    const string kKeyPermitOnline = "permitonline";

    static Persistence sInstance = null;
    GamePersistentBehaviour mPersistent;

    Persistence()
    {
    }

    public static Persistence Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new Persistence();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Found on first use, and again once destroyed; no script keeps it across scenes, so this does.
    /// </summary>
    GamePersistentBehaviour Persistent
    {
        get
        {
            if (mPersistent == null)
            {
                mPersistent = Object.FindObjectOfType<GamePersistentBehaviour>();
                Dbg.Assert(mPersistent != null, "Expected a GamePersistentBehaviour in the scene");
                if (mPersistent != null)
                {
                    Object.DontDestroyOnLoad(mPersistent.gameObject);
                }
            }
            return mPersistent;
        }
    }

    public Mobile Mobile { get { return Persistent.Mobile; } }

    public string GetCharacterCatalogRoot() { return Persistent.CharacterCatalogRoot; }
    public string GetHeroBaseName() { return Persistent.HeroBaseName; }

    public CustomCharacterDataEx GetCharacterData() { return Persistent.GetCharacterData(); }
    public void SetCharacterData(CustomCharacterDataEx data) { Persistent.SetCharacterData(data); }

    /// <summary>
    /// Set when leaving the game for the character menu, so the Menu scene skips the splash.
    /// </summary>
    public bool IsCharacterMenuMode() { return Persistent.LoadCharacterMenu; }
    public void SetCharacterMode() { Persistent.LoadCharacterMenu = true; }

    public void LoadLevel(Level level)
    {
        Application.LoadLevel(level.ToString());
    }

    public int GetHighScore() { return GetInt(kKeyHighScore, 0); }
    public void SetHighScore(int score) { PlayerPrefs.SetInt(kKeyHighScore, score); }

    public int GetCoins() { return GetInt(kKeyCoins, 0); }
    public void SetCoins(int coins) { PlayerPrefs.SetInt(kKeyCoins, coins); }

    public bool GetSoundFx() { return GetInt(kKeySoundFx, 1) != 0; }
    public void SetSoundFx(bool on) { PlayerPrefs.SetInt(kKeySoundFx, on ? 1 : 0); }

    public bool GetShaderQuality() { return GetInt(kKeyShaderQuality, 1) != 0; }
    public void SetShaderQuality(bool high) { PlayerPrefs.SetInt(kKeyShaderQuality, high ? 1 : 0); }

    /// <summary>
    /// A new object each call, so callers may change it before SaveShadowSettings.
    /// </summary>
    public ShadowSettings GetShadowSettings()
    {
        ShadowSettings settings = new ShadowSettings();
        settings.mCast = GetInt(kKeyShadowCast, ShadowSettings.kDefaultShadowCast ? 1 : 0) != 0;
        settings.mReceive = GetInt(kKeyShadowReceive, ShadowSettings.kDefaultShadowReceive ? 1 : 0) != 0;
        return settings;
    }

    public void SaveShadowSettings(ShadowSettings settings)
    {
        PlayerPrefs.SetInt(kKeyShadowCast, settings.mCast ? 1 : 0);
        PlayerPrefs.SetInt(kKeyShadowReceive, settings.mReceive ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A ShadowQualityMessage.Value, which ShadowManager uses as the quality level index.
    /// </summary>
    public int GetShadowQuality() { return GetInt(kKeyShadowQuality, (int)ShadowQualityMessage.Value.Med); }
    public void SetShadowQuality(int level) { PlayerPrefs.SetInt(kKeyShadowQuality, level); }

    /// <summary>
    /// The directional light's intensity, 0..1 as the settings slider shows it.
    /// </summary>
    public float GetAmbientLightLevel()
    {
        return PlayerPrefs.HasKey(kKeyAmbientLight) ? PlayerPrefs.GetFloat(kKeyAmbientLight) : kDefaultAmbientLight;
    }
    public void SetAmbientLightLevel(float level) { PlayerPrefs.SetFloat(kKeyAmbientLight, level); }

    /// <summary>
    /// The orientation the screen is locked to; AutoRotation when not locked.
    /// </summary>
    public ScreenOrientation GetOrientationLocked()
    {
        return (ScreenOrientation)GetInt(kKeyOrientation, (int)ScreenOrientation.AutoRotation);
    }
    public bool IsOrientationLocked() { return GetOrientationLocked() != ScreenOrientation.AutoRotation; }
    public void SetOrientationLock(ScreenOrientation orientation) { PlayerPrefs.SetInt(kKeyOrientation, (int)orientation); }

    /// <summary>
    /// True once the player has connected to the phone services; signing out clears it.
    /// </summary>
    public bool GetPermitOnline() { return GetInt(kKeyPermitOnline, 0) != 0; }
    public void SetPermitOnline(bool permit) { PlayerPrefs.SetInt(kKeyPermitOnline, permit ? 1 : 0); }

    /// <summary>
    /// Nothing in the game buys the unlock, so only a debug build with DebugIAPUnlocked has it.
    /// </summary>
    public bool IsIAPUnlocked()
    {
        return Debug.isDebugBuild && Persistent != null && Persistent.DebugIAPUnlocked;
    }

    public void SavePlayerPrefs()
    {
        PlayerPrefs.Save();
    }

    static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
    }
}
