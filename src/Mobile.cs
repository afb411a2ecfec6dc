using UnityEngine;
using System;
using System.Collections;

/*
 * Wrapper class that wraps all specific platform's implementations.
 */
public class Mobile : MonoBehaviour
{
	// Achievements
	public static string LeaderboardId = "YOUR_LEADERBOARD_ID";
	public static string Achievement_FirstDeath = "YOUR_ACHIEVEMENT_FIRST_DEATH_ID";
	public static string Achievement_Twofer = "YOUR_ACHIEVEMENT_TWOFER_ID";
	public static string Achievement_Kebab = "YOUR_ACHIEVEMENT_KEBAB_ID";
	public static string Achievement_Whirlwind = "YOUR_ACHIEVEMENT_WHIRLWIND_ID";
	public static string Achievement_PinballWizard = "YOUR_ACHIEVEMENT_PINBALL_WIZARD_ID";
	public static string Achievement_Turtle = "YOUR_ACHIEVEMENT_TURTLE_ID";
	public static string Achievement_BoneCrusher = "YOUR_ACHIEVEMENT_BONE_CRUSHER_ID";
	public static string Achievement_WolfHunter = "YOUR_ACHIEVEMENT_WOLF_HUNTER_ID";
	public static string Achievement_Alamo = "YOUR_ACHIEVEMENT_ALAMO_ID";
	public static string Achievement_Thermopylae = "YOUR_ACHIEVEMENT_THERMOPYLAE_ID";
	public static int Achievement_Alamo_Total = 13;
	/// <summary>
	/// 100 * 3 = 300.
	/// </summary>
	public static int Achievement_Thermopylae_Total = 100 * 3; // <-- Goal is to collect 300 coins... initial goal was 100.

	public enum PostSignInAction { None, Leaderboard, Achievements, }

	private IMobile mMobileImpl = null;
	private MobileIAP mIAP = null;
	Texture2D mScreenshot;
	private PostSignInAction mPostSignInAction = PostSignInAction.None;

	void Awake()
	{
		Init();

		Game.Messenger.Subscribe(this);
	}

	void OnDestroy()
	{
		Game.Messenger.Unsubscribe(this);

		Shutdown();
	}

	// Only to be invoked once.
	public void Init()
	{
		// Disable sleeping
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Platform agnostic impl (to allow for easy alt platform logins and modularity.)
		mMobileImpl = new Android(); // implements IMobile

		if(mMobileImpl != null)
		{
			mMobileImpl.Init(
				new IMobile.ConnectionCallback(this.OnConnectionCallback),
				new IMobile.DisconnectionCallback(this.OnDisconnectionCallback),
				new IMobile.ConnectionStateChangeCallback(this.OnConnectionStateChangeCallback));

			mMobileImpl.SetLeaderboardId(LeaderboardId);
		}

		// Connects to billing and looks up what the player owns.
		mIAP = new MobileIAP();
		mIAP.Init();
	}

	// Only to be invoked on app shutdown.
	public void Shutdown()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.Shutdown();
		}
	}

	public void OnConnectionCallback(bool success, string code)
	{
		if(!success)
		{
			// A failed sign-in publishes only the popup, not a ConnectionResultMessage.
			Game.Messenger.Publish(new ShowPopupMessage("ERROR", "Unable to sign into Google Play game services."));
		}
		else
		{
			Game.Messenger.Publish(new ConnectionResultMessage(success, code));

			if(mMobileImpl != null)
			{
				// We pretty much always load the leaderboard since we need the httpHighScore.
				int currScore = PointsManager.Instance.GetPoints();
				mMobileImpl.LoadLeaderboard(mPostSignInAction == PostSignInAction.Leaderboard, currScore);

				// Achievements are loaded on every successful connect.
				mMobileImpl.LoadAchievements(mPostSignInAction == PostSignInAction.Achievements);
			}
		}

		// Reset on success and failure alike so a pending action never carries into a later
		// sign-in.
		mPostSignInAction = PostSignInAction.None;
	}

	public void OnDisconnectionCallback()
	{
		Game.Messenger.Publish(new PlayerDisconnectionMessage());
	}

	public void OnConnectionStateChangeCallback(int state)
	{
		Game.Messenger.Publish(new ConnectionChangeMessage(state));
	}

	// Invokes IMobile's login which when it successfully completes will invoke OnConnectionCallback, which invokes a message - which this class is listening on.
	public void LogIn(PostSignInAction action)
	{
		mPostSignInAction = action;

		// When already connected the stored action is not acted on here, since no connect callback
		// follows.
		if(!IsConnected())
		{
			StartCoroutine("StartGooglePlay");
		}
	}

	IEnumerator StartGooglePlay()
	{
		if(!IsConnected())
		{
			if(mMobileImpl != null)
			{
				mMobileImpl.LogIn();
			}

			yield return new WaitForSeconds(1);
		}
	}

	// Auth
	public bool IsConnected()
	{
		return mMobileImpl != null ? mMobileImpl.IsConnected() : false;
	}

	public void LogOut()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.LogOut();
		}
	}

	// Leaderboards
	public long GetHighScore()
	{
		return (mMobileImpl != null) ? mMobileImpl.GetHighScore() : 0;
	}

	public void SubmitScore(int highScore)
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.SubmitScore(highScore);
		}
	}
	// Call Mobile->LogOut() then login to finish the reset and it will get latest gPlay high score and set PointsManager.
	public void ResetLeaderboard()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.ResetLeaderboard();
		}
	}

	public bool IsLeaderboardLoaded()
	{
		// With no platform, reports loaded so callers do not wait.
		return mMobileImpl != null ? mMobileImpl.IsLeaderboardLoaded() : true;
	}

	public void ShowLeaderboard()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.ShowLeaderboard();
		}
	}

	public void ShowAchievements()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.ShowAchievements();
		}
	}

	// Achievements
	public bool IsAchievementUnlocked(string id)
	{
		// With no platform, reports unlocked so callers do not try to unlock.
		return (mMobileImpl != null) ? mMobileImpl.IsAchievementUnlocked(id) : true;
	}

	public void UnlockAchievement(string id, bool incremental = false, int incrementalTotal = 1)
	{
		if(mMobileImpl != null)
		{
			// Integer division is avoided by 1f; an incrementalTotal of zero gives infinity.
			float increment = 1f / incrementalTotal;
			mMobileImpl.UnlockAchievement(id, incremental, increment);
		}
	}

	public void ResetAchievements()
	{
		if(mMobileImpl != null)
		{
			mMobileImpl.ResetAchievements();
		}
	}

	// In-App Purchase
	public int PurchaseIAP(string itemId)
	{
		return 0;
	}

	public int ConsumeIAP(string itemId)
	{
		return 0;
	}

	public void Share(string caption, string text, Texture2D texture)
	{
		// Other platforms, including the editor, share nothing.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(mMobileImpl != null)
			{
				mMobileImpl.Share(caption, text, texture);
			}
		}
	}

	public Texture2D Screenshot
	{
		get { return mScreenshot; }
		set { mScreenshot = value; }
	}
}
