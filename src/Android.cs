/*
 * Adapts Google Play game services to the IMobile contract and wraps Unity Ads for rewarded video.
 * Android stores the three callbacks from Init and relays the plugin's connection events to them
 * until Shutdown removes the handlers. Score calls use the leaderboard id set by SetLeaderboardId.
 * Loading leaderboards or achievements is asynchronous: each Load call records whether to open the
 * UI, adds a one-shot handler and starts the request. On success, the leaderboard handler caches
 * the board, reconciles the stored high score and submits the points. UnityAdManager is a lazily
 * created singleton whose countdown, reduced by Update, must reach zero before Play shows an ad.
 */
using System;

using UnityEngine.Advertisements;

/// <summary>
/// Google Play implementation of IMobile.
/// </summary>
public class Android : IMobile
{
	/// <summary>
	/// Null until a successful leaderboard load finds the board; GetHighScore and
	/// IsLeaderboardLoaded both treat null as not loaded.
	/// </summary>
	private GPLeaderBoard mLeaderboard = null;
	/// <summary>
	/// These three hold state between LoadLeaderboard or LoadAchievements and the matching
	/// completion handler: whether to open the UI, and which points to submit.
	/// </summary>
	private bool mShowLeaderboard = false;
	private bool mShowAchievements = false;
	private int mPoints = 0;
	private ConnectionCallback mOnConnect;
	private DisconnectionCallback mOnDisconnect;
	private ConnectionStateChangeCallback mOnConnectionChanged;
	private string mLeaderboardId = string.Empty;

	public override void Init(ConnectionCallback onConnect, DisconnectionCallback onDisconnect, ConnectionStateChangeCallback onConnectionChanged)
	{
		mOnConnect = onConnect;
		mOnDisconnect = onDisconnect;
		mOnConnectionChanged = onConnectionChanged;

		// Init must run before LogIn, or connection results reach no IMobile callback; Shutdown
		// removes these same three handlers.
		GooglePlayConnection.ActionConnectionResultReceived += OnActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionStateChanged += OnConnectionChanged;
	}

	public override void Shutdown()
	{
		GooglePlayConnection.ActionConnectionResultReceived -= OnActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionStateChanged -= OnConnectionChanged;
	}

	private void OnActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		// Any callback may be null, so each relay checks before invoking it.
		if(mOnConnect != null)
		{
			mOnConnect(result.IsSuccess, result.code.ToString());
		}
	}

	private void OnPlayerDisconnected()
	{
		if(mOnDisconnect != null)
		{
			mOnDisconnect();
		}
	}

	private void OnConnectionChanged(GPConnectionState state)
	{
		if(mOnConnectionChanged != null)
		{
			// The delegate takes an int, so the plugin's state enum is cast to its underlying
			// value.
			mOnConnectionChanged((int)state);
		}
	}

	// Auth
	public override bool IsConnected()
	{
		return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
	}

	public override void LogIn()
	{
		SA_Singleton<GooglePlayConnection>.Instance.Connect();
	}

	public override void LogOut()
	{
		SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
	}

	// Leaderboards
	public override long GetHighScore()
	{
		// Returns 0 both before the board is loaded and when the plugin has no all-time friends
		// score for the player, so 0 cannot tell "no score" apart from a zero score.
		if(mLeaderboard == null)
		{
			return 0;
		}

		GPScore score = mLeaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
		if(score == null)
		{
			return 0;
		}

		return score.LongScore;
	}

	public override void SubmitScore(int points)
	{
		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(mLeaderboardId, points);
	}

	public override void ResetLeaderboard()
	{
		SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(mLeaderboardId);
	}

	// In-App Purchase
	public override int PurchaseIAP(string itemId) {return 0;}
	public override int ConsumeIAP(string itemId) {return 0;}

	// Misc
	public override void Share(string caption, string text, UnityEngine.Texture2D texture)
	{
		if(texture != null)
		{
			AndroidSocialGate.StartShareIntent(caption, text, texture, string.Empty);
		}
		else
		{
			AndroidSocialGate.StartShareIntent(caption, text, string.Empty);
		}
	}

	public override bool IsLeaderboardLoaded()
	{
		return mLeaderboard != null;
	}

	public override void LoadLeaderboard(bool openAfterLoad, int points)
	{
		mShowLeaderboard = openAfterLoad;
		mPoints = points;

		// The handler is added before the request starts, so a result raised during
		// LoadLeaderBoards is still caught; the handler removes itself on the first result.
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderboardsLoaded;
		SA_Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
	}

	private void OnLeaderboardsLoaded(GooglePlayResult result)
	{
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderboardsLoaded;

		// On failure nothing is cached, and the open-after-load flag stays set until the next load
		// or ShowLeaderboard.
		if(result.isSuccess)
		{
			SyncOfflineHighScores(mPoints);

			if(mShowLeaderboard)
			{
				ShowLeaderboard();
			}
		}
	}

	private void SyncOfflineHighScores(int points)
	{
		Dbg.Log("Syncing high scores");

		// Refreshes the cached board; if the plugin has none under this id, the method stops
		// before submitting anything.
		mLeaderboard = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(mLeaderboardId);
		if(mLeaderboard == null)
		{
			return;
		}

		long onlineHighScoreLong = GetHighScore();
		int onlineHighScore = (int)onlineHighScoreLong;
		int offlineHighScore = PointsManager.Instance.GetHighScore();

		Dbg.Log("High Scores: [offline " + offlineHighScore.ToString() + "] [online " + onlineHighScore.ToString() + "] [lOnline " + onlineHighScoreLong.ToString() + "]");

		System.Collections.Generic.List<GPScore> scores = mLeaderboard.CurrentPlayerScore;
		foreach(GPScore score in scores)
		{
			Dbg.Log("Score: id: " + score.PlayerId +
			        " rank: " + score.Rank +
			        " score: " + score.LongScore +
			        " timescore: " + score.TimeScore +
			        " timespan: " + score.TimeSpan +
			        " collection: " + score.Collection);
		}

		// The online value compared below was read before this submission, so it reflects the
		// board as loaded.
		SubmitScore(points);

		// A higher online value replaces the local one; a lower one leaves the local record.
		if(onlineHighScore > offlineHighScore)
		{
			// Example: online 500 and offline 320 sets the local high score to 500; online 200
			// leaves 320 in place.
			PointsManager.Instance.ForceSetHighScore(onlineHighScore);
		}

		Dbg.Log("leaderboards", "current player score: " + points.ToString());
	}

	public override void ShowLeaderboard()
	{
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(Mobile.LeaderboardId);
		// Clearing the flag stops a later load from opening the UI on its own.
		mShowLeaderboard = false;
	}

	public override void SetLeaderboardId(string leaderboardId)
	{
		mLeaderboardId = leaderboardId;
	}

	// Achievements
	public override void LoadAchievements(bool openAfterLoad)
	{
		mShowAchievements = openAfterLoad;

		// Same one-shot pattern as LoadLeaderboard: the handler is added before the request and
		// removes itself on the first result.
		GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
		SA_Singleton<GooglePlayManager>.Instance.LoadAchievements();
	}

	private void OnAchievementsLoaded(GooglePlayResult result)
	{
		GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;

		// The achievements UI opens only when the load succeeded and the caller asked for it.
		if(result.isSuccess && mShowAchievements)
		{
			ShowAchievements();
		}
	}

	public override void UnlockAchievement(string id, bool incremental, float increment = 1f)
	{
		// A non-incremental unlock completes the achievement at once; otherwise the plugin's
		// increment call is used.
		if(!incremental)
		{
			SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
		}
		else
		{
			SA_Singleton<GooglePlayManager>.Instance.IncrementAchievementById(id, 1);
		}
	}

	public override bool IsAchievementUnlocked(string id)
	{
		// Ids are matched case-insensitively against the loaded achievement keys; an id not among
		// them, including before achievements load, reads as locked.
		foreach(string key in SA_Singleton<GooglePlayManager>.Instance.achievements.Keys)
		{
			if(string.Compare(key, id, true) == 0)
			{
				GPAchievement achievement = SA_Singleton<GooglePlayManager>.Instance.GetAchievement(key);
				return achievement.state == GPAchievementState.STATE_UNLOCKED;
			}
		}

		return false;
	}

	public override void ShowAchievements()
	{
		SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		mShowAchievements = false;
	}

	public override void ResetAchievements()
	{
		SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
	}
}

/// <summary>
/// Unity Ads wrapper.
/// Singleton.
/// </summary>
public class UnityAdManager
{
	private static string kGameId = "YOUR_UNITY_ADS_GAME_ID";
	private static string kZoneId = "rewardedVideoZone";
	/// <summary>
	/// Cooldown set by ResetTimer: 180 seconds, or 5 seconds in debug builds.
	/// </summary>
	private static float kCoolDownTime = 60f * 3f;
	private static float kDebugCoolDownTime = 5f;

	/// <summary>
	/// Any positive value blocks ads; the timer counts down to zero or below.
	/// </summary>
	private float mCoolDownTimer = 0f; // in sec.

	private static UnityAdManager mAdMgr = null;
	private UnityAdManager(){}

	public void Init(float coolDownSec)
	{
		// The debug-build flag is passed as the SDK's test-mode argument.
		Advertisement.Initialize(kGameId, UnityEngine.Debug.isDebugBuild);
		// The first cooldown comes from the caller rather than from the ResetTimer constants, so
		// passing 0 allows an ad as soon as the SDK is ready.
		SetCoolDownTime(coolDownSec);
	}

	public void ResetTimer()
	{
		mCoolDownTimer = UnityEngine.Debug.isDebugBuild ? kDebugCoolDownTime : kCoolDownTime;
	}

	// Usually dtSec passed in is Time.deltaTime, which is in Sec.
	public void Update(float dtSec)
	{
		if(IsCoolingDown())
		{
			// Example: with 5 s left and dtSec 0.016, about 313 frames pass before the timer
			// reaches zero or below, after which it stops decreasing.
			mCoolDownTimer -= dtSec;
		}
	}

	private bool IsCoolingDown()
	{
		return mCoolDownTimer > 0;
	}

	public float GetCoolDownTime()
	{
		return mCoolDownTimer;
	}

	public void SetCoolDownTime(float coolDownSec)
	{
		mCoolDownTimer = coolDownSec;
	}

	public bool IsReady()
	{
		bool ready = Advertisement.isReady();
		// Both conditions must hold: the SDK reports ready and no cooldown is running.
		return ready && !IsCoolingDown();
	}

	public void Play(OnAdComplete onAdCompleteCallback)
	{
		// When not ready, the call does nothing and the callback is never invoked, so callers must
		// not wait on it.
		if(IsReady())
		{
			ShowOptions options = new ShowOptions();
			// ShowOptions.resultCallback takes an Action<ShowResult>, so the custom delegate is
			// wrapped in one.
			options.resultCallback = new System.Action<ShowResult>(onAdCompleteCallback);

			Advertisement.Show(kZoneId, options);
			Dbg.Log("Showing incentive ad.");
		}
	}

	public delegate void OnAdComplete(ShowResult result);

	public static UnityAdManager Instance
	{
		get
		{
			if (mAdMgr == null)
			{
				// Created on first access and then reused for every later call.
				mAdMgr = new UnityAdManager();
			}

			return mAdMgr;
		}
	}
}
