// The tutorial's stages (Tutorial.cs): only the current stage can be completed, Completed is the end,
// Reset starts over, and the stage is kept in the player prefs.
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class TutorialRulesTests
    {
        [Fact]
        public void MarkComplete_AdvancesOnlyFromTheCurrentStage()
        {
            // A fresh data folder means the tutorial starts at its first stage, Jab.
            GamePlayer p = RulePlay.InGame(11);
            // Recording starts after setup, so only messages sent by the calls below are counted.
            Recorder<TutorialMessage> stages = RulePlay.Record<TutorialMessage>();
            Tutorial t = Tutorial.Instance;
            Assert.Equal(Tutorial.Stage.Jab, t.GetStage());

            // Swipe is not the current stage, so completing it is ignored.
            t.MarkComplete(Tutorial.Stage.Swipe);
            Assert.Equal(Tutorial.Stage.Jab, t.GetStage());
            t.MarkComplete(Tutorial.Stage.Jab);
            // The second Jab is ignored because the stage has already moved to Swipe.
            t.MarkComplete(Tutorial.Stage.Jab);
            Assert.Equal(Tutorial.Stage.Swipe, t.GetStage());

            // Only the real advance sends a message, and it names the new stage, Swipe, with
            // mStart false.
            TutorialMessage only = Assert.Single(stages.Got);
            Assert.Equal((Tutorial.Stage.Swipe, false), (only.mStage, only.mStart));
        }

        [Fact]
        public void Completed_IsTheLastStage()
        {
            GamePlayer p = RulePlay.InGame(12);
            RulePlay.FinishTutorial(p);
            Assert.True(Tutorial.Instance.IsComplete());

            // Completing Completed does not move past it.
            Tutorial.Instance.MarkComplete(Tutorial.Stage.Completed);
            Assert.Equal(Tutorial.Stage.Completed, Tutorial.Instance.GetStage());
        }

        [Fact]
        public void Reset_StartsOverAtJab_AnnouncedAsAStart()
        {
            GamePlayer p = RulePlay.InGame(13);
            RulePlay.FinishTutorial(p);
            // Recording starts after the tutorial is finished, so the one message caught is the
            // one Reset sends.
            Recorder<TutorialMessage> stages = RulePlay.Record<TutorialMessage>();

            Tutorial.Instance.Reset();
            Assert.Equal(Tutorial.Stage.Jab, Tutorial.Instance.GetStage());
            TutorialMessage start = Assert.Single(stages.Got);
            // Unlike an advance, which sends mStart false, the reset to Jab is announced with
            // mStart true.
            Assert.Equal((Tutorial.Stage.Jab, true), (start.mStage, start.mStart));
        }

        [Fact]
        public void Stage_IsKeptForTheNextStart()
        {
            // Both players below share this folder, so the second one reads the prefs the first
            // one wrote.
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.InGame(14, data);
            Tutorial.Instance.MarkComplete(Tutorial.Stage.Jab);
            Tutorial.Instance.MarkComplete(Tutorial.Stage.Swipe);
            // The first player is closed before the second starts on the same folder.
            p.Close();

            // Reaching the main menu is enough: the stage is expected to be Defend, the one after
            // the two completed.
            RulePlay.Menu(14, data);
            Assert.Equal(Tutorial.Stage.Defend, Tutorial.Instance.GetStage());
        }
    }
}
