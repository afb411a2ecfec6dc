// Stand-in for the phone-services plug-in's Google Play games manager (global namespace): GooglePlayManager,
// GooglePlayResult, GPLeaderBoard, GPScore, GPAchievement and their enums. Leaderboards and achievements are
// kept in memory for the signed-in player; load results arrive on the next frame; "show" screens print.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPBoardTimeSpan { TODAY, WEEK, ALL_TIME }
public enum GPCollectionType { GLOBAL, FRIENDS }
public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }

public class GooglePlayResult
{
    public GooglePlayResult(bool success) { isSuccess = success; }

    public bool isSuccess { get; private set; }
}

public class GPScore
{
    public GPScore(long score, GPBoardTimeSpan span, GPCollectionType collection)
    {
        LongScore = score;
        TimeSpan = span;
        Collection = collection;
    }

    /// <summary>
    /// Both values are fixed here. Google Play gives the signed-in player's own id and a rank taken
    /// from the board's real standings.
    /// </summary>
    public string PlayerId { get { return "local-player"; } }
    public int Rank { get { return 1; } }  // the only player on this machine
    public long LongScore { get; private set; }
    /// <summary>The score read as a time in milliseconds (for time leaderboards).</summary>
    public System.TimeSpan TimeScore { get { return System.TimeSpan.FromMilliseconds(LongScore); } }
    public GPBoardTimeSpan TimeSpan { get; private set; }
    public GPCollectionType Collection { get; private set; }
}

/// <summary>A live view of one leaderboard: the player's best submitted score (same for every span and collection).</summary>
public class GPLeaderBoard
{
    private readonly Dictionary<string, long> mBest;

    internal GPLeaderBoard(string id, Dictionary<string, long> best) { Id = id; mBest = best; }

    public string Id { get; private set; }

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        long best;
        return mBest.TryGetValue(Id, out best) ? new GPScore(best, timeSpan, collection) : null;
    }

    public List<GPScore> CurrentPlayerScore
    {
        get
        {
            List<GPScore> scores = new List<GPScore>();
            foreach (GPBoardTimeSpan span in Enum.GetValues(typeof(GPBoardTimeSpan)))
                foreach (GPCollectionType collection in Enum.GetValues(typeof(GPCollectionType)))
                {
                    GPScore s = GetCurrentPlayerScore(span, collection);
                    if (s != null) scores.Add(s);
                }
            return scores;
        }
    }
}

public class GPAchievement
{
    public string id;
    public int currentSteps;
    public int totalSteps;
    public GPAchievementState state = GPAchievementState.STATE_REVEALED;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    /// <summary>Steps of each incremental achievement, as set up on the play console (the player or a test fills
    /// this); an incremental achievement not listed here keeps counting and never unlocks.</summary>
    public static readonly Dictionary<string, int> AchievementTotalSteps = new Dictionary<string, int>();

    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    static GooglePlayManager()
    {
        // A new start in the same process begins without the last one's listeners.
        PlayerRuntime.Resetting += () => { ActionLeaderboardsLoaded = null; ActionAchievementsLoaded = null; };
    }

    private readonly Dictionary<string, long> mBest = new Dictionary<string, long>();
    private readonly Dictionary<string, GPLeaderBoard> mBoards = new Dictionary<string, GPLeaderBoard>();
    private bool mBoardsLoaded;
    private readonly Dictionary<string, GPAchievement> mAchievements = new Dictionary<string, GPAchievement>();

    public Dictionary<string, GPAchievement> achievements { get { return mAchievements; } }

    private static bool Connected { get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; } }

    // Leaderboards
    public void SubmitScoreById(string leaderboardId, long score)
    {
        if (!Connected) { PlayerRuntime.Print("leaderboard: not signed in, score " + score + " for " + leaderboardId + " not sent"); return; }
        long best;
        // The larger score is always kept, so submitting 90 and then 80 leaves 90. A Google Play
        // board ordered smaller-is-better, such as a time board, would keep 80.
        mBest[leaderboardId] = mBest.TryGetValue(leaderboardId, out best) ? Math.Max(best, score) : score;
        PlayerRuntime.Print("leaderboard: submit " + score + " to " + leaderboardId + " (best " + mBest[leaderboardId] + ")");
    }

    public void ResetLeaderBoard(string leaderboardId)
    {
        mBest.Remove(leaderboardId);
        PlayerRuntime.Print("leaderboard: reset " + leaderboardId);
    }

    public void LoadLeaderBoards()
    {
        PlayerRuntime.Print("leaderboard: loading");
        PluginQueue.Post(this, () =>
        {
            bool ok = Connected;
            mBoardsLoaded |= ok;
            PlayerRuntime.Print(ok ? "leaderboard: loaded" : "leaderboard: load failed, not signed in");
            if (ActionLeaderboardsLoaded != null) ActionLeaderboardsLoaded(new GooglePlayResult(ok));
        });
    }

    /// <summary>Null until the leaderboards have been loaded once.</summary>
    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        if (!mBoardsLoaded) return null;
        GPLeaderBoard board;
        if (!mBoards.TryGetValue(leaderboardId, out board)) mBoards[leaderboardId] = board = new GPLeaderBoard(leaderboardId, mBest);
        return board;
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        long best;
        PlayerRuntime.Print("leaderboard: show " + leaderboardId + " (best " + (mBest.TryGetValue(leaderboardId, out best) ? best.ToString() : "none") + ")");
    }

    // Achievements
    public void LoadAchievements()
    {
        PlayerRuntime.Print("achievement: loading");
        PluginQueue.Post(this, () =>
        {
            bool ok = Connected;
            // Nothing is fetched. The count covers only ids unlocked or incremented on this
            // instance since it was made or last reset, whereas Google Play returns every
            // achievement defined for the game.
            PlayerRuntime.Print(ok ? "achievement: loaded " + mAchievements.Count : "achievement: load failed, not signed in");
            if (ActionAchievementsLoaded != null) ActionAchievementsLoaded(new GooglePlayResult(ok));
        });
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (!Connected) { PlayerRuntime.Print("achievement: not signed in, unlock " + achievementId + " not sent"); return; }
        // Any id is accepted and created on first use, while Google Play knows only the
        // achievements defined for the game.
        Get(achievementId).state = GPAchievementState.STATE_UNLOCKED;
        PlayerRuntime.Print("achievement: unlocked " + achievementId);
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        if (!Connected) { PlayerRuntime.Print("achievement: not signed in, increment " + achievementId + " not sent"); return; }
        GPAchievement a = Get(achievementId);
        if (a.state == GPAchievementState.STATE_UNLOCKED) { PlayerRuntime.Print("achievement: " + achievementId + " already unlocked"); return; }
        int total;
        a.totalSteps = AchievementTotalSteps.TryGetValue(achievementId, out total) ? total : 0;
        a.currentSteps += numsteps;
        if (a.totalSteps > 0 && a.currentSteps >= a.totalSteps)
        {
            a.currentSteps = a.totalSteps;
            a.state = GPAchievementState.STATE_UNLOCKED;
        }
        PlayerRuntime.Print("achievement: " + achievementId + " step " + a.currentSteps + "/" + (a.totalSteps > 0 ? a.totalSteps.ToString() : "?")
            + (a.state == GPAchievementState.STATE_UNLOCKED ? ", unlocked" : ""));
    }

    public GPAchievement GetAchievement(string achievementId)
    {
        GPAchievement a;
        return mAchievements.TryGetValue(achievementId, out a) ? a : null;
    }

    public void ShowAchievementsUI()
    {
        int unlocked = mAchievements.Values.Count(a => a.state == GPAchievementState.STATE_UNLOCKED);
        PlayerRuntime.Print("achievement: show (" + unlocked + " unlocked: "
            + string.Join(", ", mAchievements.Values.Where(a => a.state == GPAchievementState.STATE_UNLOCKED).Select(a => a.id)) + ")");
    }

    public void ResetAllAchievements()
    {
        mAchievements.Clear();
        PlayerRuntime.Print("achievement: reset all");
    }

    private GPAchievement Get(string achievementId)
    {
        GPAchievement a = GetAchievement(achievementId);
        if (a == null) mAchievements[achievementId] = a = new GPAchievement { id = achievementId };
        return a;
    }
}
