/*
 * Defines the payloads Mobile publishes for sign-in results, disconnects and connection state
 * changes, plus payloads for leaderboard and achievement events.
 */
using UnityEngine;

public class ConnectionResultMessage
{
	public bool mSuccess = false;
	/// <summary>
	/// Mobile fills this with the plugin's result code as text.
	/// </summary>
	public string mCode = null;

	public ConnectionResultMessage(bool success, string code)
	{
		mSuccess = success;
		mCode = code;
	}
}

public class PlayerDisconnectionMessage
{
	public PlayerDisconnectionMessage(){}
}

public class ConnectionChangeMessage
{
	/// <summary>
	/// Holds the platform state as an int; on Android this is the GPConnectionState value cast to
	/// int.
	/// </summary>
	public int mState = 0;

	public ConnectionChangeMessage(int state)
	{
		mState = state;
	}
}

public class LeaderboardsLoadedMessage
{
	public int mPlayerHighScore = 0;

	public LeaderboardsLoadedMessage(int playerHighScore)
	{
		mPlayerHighScore = playerHighScore;
	}
}

public class AchievementsLoadedMessage
{
	public AchievementsLoadedMessage(){}
}

public class AchievementMessage
{
	public bool mIncremental = false;
	public string mAchievementId = string.Empty;
	public int mIncrementalTotal = 1;

	public AchievementMessage(string id, bool incremental = false, int incrementalTotal = 1)
	{
		mAchievementId = id;
		mIncremental = incremental;
		mIncrementalTotal = incrementalTotal;
	}
}
