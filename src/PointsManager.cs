using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton holding the run's kill points, coins and per-enemy-type kill tallies; only reachable
/// through Instance.
/// </summary>
public class PointsManager
{
    private int mKillPoints;            // total enemy kill points
    private int mKillPointsHigh;            // high score

    private int mCoins;

    Dictionary<string, int> mEnemyTypeKillCounts = new Dictionary<string,int>();

    // http://en.wikipedia.org/wiki/Singleton_pattern
    private PointsManager()
    {
    }

    private static PointsManager sInstance = null;
    bool mHighScoreSurpassed;

    /// <summary>
    /// Zeroes the run state, then reloads the stored high score and coin total, so coins carry over
    /// between runs while kill points start at zero.
    /// </summary>
    public void Reset()
    {
        mHighScoreSurpassed = false;
        mKillPoints = 0;
        mCoins = 0;

        mKillPointsHigh = Persistence.Instance.GetHighScore();
        // Overwrites the zero set above, so coins persist across runs.
        mCoins = Persistence.Instance.GetCoins();

        mEnemyTypeKillCounts.Clear();
    }

    // Add kill points earned by killing an enemy.
    public void AddKillPoints(int pts, string enemyCharacterId)
    {
        // Points are added before the high-score check so the kill that crosses the record is the
        // one that triggers it.
        mKillPoints += pts;

        AddEnemyKillCount(enemyCharacterId);

        // Flag a new high score once the player earns more points than the previous high score.
        if (mKillPoints > mKillPointsHigh &&
            !mHighScoreSurpassed)
        {
            Game.Messenger.Publish(new NewHighScoreMessage(mKillPoints));
            mHighScoreSurpassed = true;
        }
    }

    // Tally enemy kills by type
    private void AddEnemyKillCount(string characterId)
    {
        if (!mEnemyTypeKillCounts.ContainsKey(characterId))
        {
            // Seeds a zero so the increment below works on a first kill of this type.
            mEnemyTypeKillCounts[characterId] = 0;
        }

        mEnemyTypeKillCounts[characterId]++;

        // Runs after every kill, so an achievement message is published again on every kill past
        // the threshold, not just once.
        EvaluateAchievements();
    }

    // Write out any data that should be saved to the device.
    public void Save()
    {
        // We want to save the high score even if the player didnt
        // break the record so that if he earns 100 kill points but
        // didn't break the high score of 200 -- we still want to
        // save the 100 points (as it can be part of future points
        Persistence.Instance.SetHighScore(mKillPointsHigh);
        Persistence.Instance.SetCoins(mCoins);
        Persistence.Instance.SavePlayerPrefs();
    }

    public void AddCoins(int coins)
    {
        mCoins += coins;
        // Coins reach persistence on every add but are only written to disk by Save.
        Persistence.Instance.SetCoins(mCoins);
    }

    /// <summary>
    /// Captures the old record before overwriting it so it can be compared with the online value.
    /// </summary>
    public void UpdateHighScore()
    {
        int oldHighScore = mKillPointsHigh;

        // save
        if (mHighScoreSurpassed)
        {
            mKillPointsHigh = mKillPoints;
            Persistence.Instance.SetHighScore(mKillPointsHigh);
        }

        // submit score to leaderboard. this will only succeed if a successful connection
        // was made upon app launch.
        Mobile m = Persistence.Instance.Mobile;
        if (m != null &&
            m.IsConnected())
        {
            // A mismatch is only logged; the local value is not corrected from the online one.
            long onlineHighScore = m.GetHighScore();
            if (oldHighScore != onlineHighScore)
            {
                Dbg.Log("offline highscore " + oldHighScore + " is inconsistent with online highscore " + onlineHighScore);
            }
            // Submits this run's points even when they did not beat the high score.
            m.SubmitScore(mKillPoints);
        }
    }

    // Returns true if the player earned a new high score.
    public bool HasNewHighScore()
    {
        return mHighScoreSurpassed;
    }

    // Evaluate level of achievement complete based on kills.
    public void EvaluateAchievements()
    {
        // ship to release build with achievements earld after 25 kills. 
        // but lets see it after be kill 3 for easy testing
        int minKillsForAchievement = 25;
        // Debug builds lower the threshold from 25 to 3.
        if (UnityEngine.Debug.isDebugBuild)
        {
            minKillsForAchievement = 3;
        }
        
        // evaluate legendary skeleton kills
        if (mEnemyTypeKillCounts.ContainsKey("E02"))
        {
            int skeletonKills = mEnemyTypeKillCounts["E02"];

            if (skeletonKills >= minKillsForAchievement)
            {
                Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_BoneCrusher));
            }
        }

        // evaluate legendary wolf kills
        if (mEnemyTypeKillCounts.ContainsKey("E03"))
        {
            int wolfKills = mEnemyTypeKillCounts["E03"];

            if (wolfKills >= minKillsForAchievement)
            {
                Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_WolfHunter));
            }
        }
    }

    public int GetHighScore()
    {
        return mKillPointsHigh;
    }

    // force just for attract losing to top 2 scores in case player
    // dies on first round
    public void ForceSetHighScore(int high)
    {
        // Writes straight to persistence but leaves mHighScoreSurpassed as it is.
        mKillPointsHigh = high;
        Persistence.Instance.SetHighScore(high);
    }

    public int GetPoints()
    {
        return mKillPoints;
    }

    public int GetCoins()
    {
        return mCoins;
    }

    /// <summary>
    /// Created lazily on first access and never reset; Reset must be called to load persisted
    /// values.
    /// </summary>
    public static PointsManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new PointsManager();
            }

            return sInstance;
        }

    }
};
