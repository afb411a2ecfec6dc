// Points, coins and the high score (PointsManager, Game.OnHeroDeath, DeadState): a record is beaten only
// by more points, flagged once a run, stored at death; a new run restarts the points and keeps coins.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class PointsRulesTests
    {
        [Fact]
        public void OnlyMorePointsBeatTheRecord_FlaggedOnceARun_StoredAtDeath_CoinsCarriedOver()
        {
            GamePlayer p = RulePlay.InGame(51, debug: true);
            RulePlay.FinishTutorial(p);
            GameDebug.Instance.SetGodMode(true);
            PointsManager pm = PointsManager.Instance;
            Recorder<NewHighScoreMessage> records = RulePlay.Record<NewHighScoreMessage>();

            // Run 1: the first point beats the empty record, later ones are not flagged again.
            RulePlay.Kill(p, 2);
            int run1 = pm.GetPoints();
            Assert.Equal(new[] { 1 }, records.Got.Select(m => m.mScore));
            RulePlay.ForceDie(p);
            p.Run("wait 16");
            Assert.Equal(run1, pm.GetHighScore());
            Assert.Equal(run1, PlayerPrefs.GetInt("highscore"));
            p.Run("click WatchVideo");
            p.Run("wait 3");
            int coins = pm.GetCoins();
            Assert.True(coins > 0);

            // Run 2: a new run starts at zero with the coins; equalling the record is not beating it.
            p.Run("click PlayButton");
            p.Run("wait 1");
            Assert.Equal((0, coins, run1), (pm.GetPoints(), pm.GetCoins(), pm.GetHighScore()));
            records.Got.Clear();
            GameDebug.Instance.SetGodMode(true);
            while (pm.GetPoints() < run1)
            {
                RulePlay.Kill(p, 1);
            }
            Assert.Empty(records.Got);
            RulePlay.Kill(p, 1);
            int run2 = pm.GetPoints();
            Assert.Equal(new[] { run1 + 1 }, records.Got.Select(m => m.mScore));
            RulePlay.ForceDie(p);
            p.Run("wait 16");
            Assert.Equal(run2, pm.GetHighScore());

            // Run 3: a run that ends below the record leaves it.
            p.Run("click PlayButton");
            p.Run("wait 1");
            RulePlay.ForceDie(p);
            p.Run("wait 16");
            Assert.False(pm.HasNewHighScore());
            Assert.Equal(run2, pm.GetHighScore());
        }

        [Theory]
        [InlineData("E02", "YOUR_ACHIEVEMENT_BONE_CRUSHER_ID")]
        [InlineData("E03", "YOUR_ACHIEVEMENT_WOLF_HUNTER_ID")]
        public void KillTally_AwardsItsAchievementAtTheTwentyFifthKill(string enemy, string achievement)
        {
            RulePlay.InGame(52);
            Recorder<AchievementMessage> got = RulePlay.Record<AchievementMessage>();
            for (int i = 0; i < 30; i++)
            {
                PointsManager.Instance.AddKillPoints(1, "E01");
            }
            for (int i = 0; i < 24; i++)
            {
                PointsManager.Instance.AddKillPoints(1, enemy);
            }
            Assert.Empty(got.Got);

            PointsManager.Instance.AddKillPoints(1, enemy);
            Assert.Equal(achievement, Assert.Single(got.Got).mAchievementId);
        }
    }
}
