/// <summary>
/// Defines the payload classes published on the game messenger. Each class is one event type, and
/// its public fields, filled by the constructor, carry the data subscribers need: click positions,
/// pause state, graphics settings, sound triggers, sign-in requests and popups.
/// </summary>
public class PositionClickMessage
{
	public UnityEngine.Vector3 mPosition;		// Screen click
	public UnityEngine.GameObject mStabObject;	// Stab position, not nec due to click

	public PositionClickMessage(UnityEngine.Vector3 pos, UnityEngine.GameObject obj)
	{
		mPosition = pos;
		mStabObject = obj;
	}
}

public class StartPlayMessage
{
	public StartPlayMessage(){}
}

public class PauseMessage
{
	public PauseMessage(){}
}

public class PauseMenuMessage
{
	public bool mPaused;

	public PauseMenuMessage(bool paused)
	{
		mPaused = paused;
	}
}

public class ScreenshotMessage
{
	public ScreenshotMessage(){}
}

public class NewHighScoreMessage
{
	public int mScore = 0;

	public NewHighScoreMessage(int score)
	{
		mScore = score;
	}
}

public class IncentiveCompleteMessage
{
	public int mCoinCount = 0;

	public IncentiveCompleteMessage(int coinCount)
	{
		mCoinCount = coinCount;
	}
}

public class ShadowSettingsChangeMessage
{
	/// <summary>
	/// The constructor replaces the initializer's object with its argument, so a null argument
	/// leaves the field null.
	/// </summary>
	public ShadowSettings mSettings = new ShadowSettings();

	public ShadowSettingsChangeMessage(ShadowSettings settings)
	{
		mSettings = settings;
	}
}

public class ShaderQualityMessage
{
	public bool mHigh = true;

	public ShaderQualityMessage(bool high)
	{
		mHigh = high;
	}
}

public class ShadowQualityMessage
{
	/// <summary>
	/// Members start at 1, so default(Value) is 0 and matches none of them; GetNormalized sends
	/// such values to 0.5.
	/// </summary>
	public enum Value { Low = 1, Med = 2, High = 3, }

	public Value mQuality = Value.Med;

	public ShadowQualityMessage(Value value)
	{
		mQuality = value;
	}

	public ShadowQualityMessage(float normalized /* = [0f, 1f] */) /* 0f = Low, 0.5f = Medium, 1f = High */
	{
		mQuality = Get(normalized);
	}

	/// <summary>
	/// Maps a slider value to three bands: below 0.25 is Low, above 0.75 is High, and 0.25 through
	/// 0.75 (both ends included) is Med. Values outside [0, 1] fall into Low or High. For example,
	/// 0.3 gives Med and 0.8 gives High.
	/// </summary>
	public static Value Get(float normalized)
	{
		if(normalized < 0.25f)
		{
			return Value.Low;
		}
		else if(normalized > 0.75f)
		{
			return Value.High;
		}

		return Value.Med;
	}

	/// <summary>
	/// Inverse of Get for the three members, so Get(GetNormalized(v)) returns v; any other enum
	/// value maps to 0.5.
	/// </summary>
	public static float GetNormalized(Value value)
	{
		switch(value)
		{
			case Value.Low:
				return 0f;
			case Value.Med:
				return 0.5f;
			case Value.High:
				return 1f;
			default:
				return 0.5f;
		}
	}
}

public class ScreenOrientationLockChangeMessage
{
	public bool mLocked;

	public ScreenOrientationLockChangeMessage(bool locked)
	{
		mLocked = locked;
	}
}

public class AmbientLightLevelMessage
{
	/// <summary>
	/// Starts at the persisted default, but the constructor always overwrites it.
	/// </summary>
	public float mLevel = Persistence.kDefaultAmbientLight;

	public AmbientLightLevelMessage(float level)
	{
		mLevel = level;
	}
}

/*
 * In-game sounds
 */
public class GameUISoundMessage
{
	/// <summary>
	/// Unknown is 0, so an unset Trigger reads as Unknown; the remaining members number upward from
	/// 1.
	/// </summary>
	public enum Trigger { Unknown = 0, WeaponSelect, DefenseOn, DefenseCanceled, SpecialActivated, SpecialUsed, }

	public Trigger mTrigger;

	public GameUISoundMessage(Trigger trigger)
	{
		mTrigger = trigger;
	}
}

/*
 * Menu sounds
 */
public class MenuSoundMessage
{
	/* These are menu triggers -- do not use for gameplay purposes. */
	public enum Trigger { Unknown = 0, Start, Primary, Secondary, Cancel, Toggle, Drag, CoinUp, CoinDown, Pause, }

	public Trigger mTrigger;

	public MenuSoundMessage(Trigger trigger)
	{
		mTrigger = trigger;
	}
}

public class ShowGoogleSignInMessage
{
	/// <summary>
	/// Mobile.LogIn takes the same enum. After a successful connection it opens the leaderboard or
	/// achievements accordingly, then resets the value to None.
	/// </summary>
	public Mobile.PostSignInAction mAction;

	public ShowGoogleSignInMessage(Mobile.PostSignInAction action)
	{
		mAction = action;
	}
}

public class ShowPopupMessage
{
	public string mTitle = string.Empty;
	public string mMessage = string.Empty;

	public ShowPopupMessage(string title, string message)
	{
		mTitle = title;
		mMessage = message;
	}
}

public class JabEffectMessage
{
	public UnityEngine.Vector3 mPosition;

	public JabEffectMessage(UnityEngine.Vector3 pos)
	{
		mPosition = pos;
	}
}

public class CloseColorSelectorMessage
{
	public CloseColorSelectorMessage(){}
}

public class KillCountMessage
{
	public KillCountMessage(){}
}
