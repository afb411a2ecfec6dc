/*
 * Implements IMobile without calling any game service. It keeps the callbacks, leaderboard id and
 * open-after-load flags the way Android does, but its connection, score, achievement, purchase and
 * share calls do nothing or return fixed values.
 */
using UnityEngine;

public class iOS : IMobile
{
	private bool mShowLeaderboard = false;
	private bool mShowAchievements = false;
	private int mPoints = 0;
	private ConnectionCallback mOnConnect;
	private DisconnectionCallback mOnDisconnect;
	private ConnectionStateChangeCallback mOnConnectionChanged;
	private string mLeaderboardId = string.Empty;

	public override void Init(ConnectionCallback onConnect, DisconnectionCallback onDisconnect, ConnectionStateChangeCallback onConnectionChanged)
	{
		// The callbacks are stored but never invoked by this class.
		mOnConnect = onConnect;
		mOnDisconnect = onDisconnect;
		mOnConnectionChanged = onConnectionChanged;
	}

	public override void Shutdown() {}

	public override bool IsConnected()
	{
		// Always reports connected, so Mobile.LogIn never starts a login. Callers then see a high
		// score of 0, a leaderboard that is not loaded and locked achievements.
		return true;
	}

	public override void LogIn() {}
	public override void LogOut() {}
	public override long GetHighScore() { return 0; }
	public override void SubmitScore(int points) {}
	public override void ResetLeaderboard() {}
	public override int PurchaseIAP(string itemId) {return 0;}
	public override int ConsumeIAP(string itemId) {return 0;}

	public override void Share(string caption, string text, Texture2D texture)
	{
	}

	public override bool IsLeaderboardLoaded()
	{
		return false;
	}

	public override void LoadLeaderboard(bool openAfterLoad, int points)
	{
		// Only records the request; nothing loads, so the flag stays set until ShowLeaderboard
		// clears it.
		mShowLeaderboard = openAfterLoad;
		mPoints = points;
	}

	private void SyncOfflineHighScores(int points) {}

	public override void ShowLeaderboard()
	{
		mShowLeaderboard = false;
	}

	public override void SetLeaderboardId(string leaderboardId)
	{
		mLeaderboardId = leaderboardId;
	}

	public override void LoadAchievements(bool openAfterLoad)
	{
		mShowAchievements = openAfterLoad;
	}

	public override void UnlockAchievement(string id, bool incremental, float increment = 1f) {}
	public override bool IsAchievementUnlocked(string id) { return false; }

	public override void ShowAchievements()
	{
		mShowAchievements = false;
	}

	public override void ResetAchievements() {}
}
