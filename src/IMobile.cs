/*
 * Declares the platform contract that Mobile calls through, covering connection, leaderboard,
 * achievement, purchase and share operations. Android and iOS implement it. Init hands over three
 * callbacks the implementation raises on connect results, disconnects and state changes. Shutdown
 * undoes what Init set up.
 */
using UnityEngine;

public abstract class IMobile
{
	public delegate void ConnectionCallback(bool success, string code);
	public delegate void ConnectionStateChangeCallback(int state);
	public delegate void DisconnectionCallback();

	public abstract void Init(ConnectionCallback onConnect, DisconnectionCallback onDisconnect, ConnectionStateChangeCallback onConnectionChanged);
	public abstract void Shutdown();

	// Auth
	public abstract bool IsConnected();
	public abstract void LogIn();
	public abstract void LogOut();

	// Leaderboards
	public abstract long GetHighScore();
	public abstract void SubmitScore(int points);
	public abstract void ResetLeaderboard();
	public abstract void LoadLeaderboard(bool openAfterLoad, int points);
	public abstract void ShowLeaderboard();
	public abstract bool IsLeaderboardLoaded();
	public abstract void SetLeaderboardId(string leaderboardId);

	// Achievements
	public abstract void LoadAchievements(bool openAfterLoad);
	/// <summary>
	/// increment is a fraction of the goal; Mobile passes 1 divided by the total, e.g. 0.25 for a
	/// total of 4.
	/// </summary>
	public abstract void UnlockAchievement(string id, bool incremental, float increment = 1f);
	public abstract bool IsAchievementUnlocked(string id);
	public abstract void ShowAchievements();
	public abstract void ResetAchievements();

	// In-App Purchase
	public abstract int PurchaseIAP(string itemId);
	public abstract int ConsumeIAP(string itemId);

	// Misc
	public abstract void Share(string caption, string text, Texture2D texture);
}
