// StateTimer: the countdown under the spawner, the waves, the dying slow motion and the hero's timers.
using Xunit;

namespace Tests.Rules
{
    public class StateTimerTests
    {
        [Fact]
        public void TriggersOnceOnReachingTheTime_ThenStaysStoppedUntilRestarted()
        {
            StateTimer t = new StateTimer();
            // 0.6 plus 0.4 reaches the 1 s trigger time, so the second Update is the one that
            // returns true.
            t.SetTriggerTime(1f);
            Assert.False(t.Update(0.6f));
            Assert.True(t.Update(0.4f));
            // After it triggers, the timer is stopped, so even 5 s more returns false and the
            // elapsed share stays at 1.
            Assert.False(t.Update(5f));
            Assert.False(t.IsRunning());
            Assert.Equal(1f, t.GetElapsedPercentage());

            // Passing true restarts the count from zero and runs it, so 0.9 then 0.1 triggers
            // again.
            t.ResetTimer(true);
            Assert.Equal(0f, t.GetElapsedPercentage());
            Assert.False(t.Update(0.9f));
            Assert.True(t.Update(0.1f));
        }

        [Fact]
        public void PauseAndResume_KeepTheElapsedTime()
        {
            StateTimer t = new StateTimer();
            t.SetTriggerTime(1f);
            t.Update(0.6f);
            t.Pause();
            // Time passed while paused is dropped: 0.6 before the pause plus 0.3 after is still
            // short of 1, and the next 0.1 reaches it.
            Assert.False(t.Update(10f));
            t.Resume();
            Assert.False(t.Update(0.3f));
            Assert.True(t.Update(0.1f));
        }

        [Fact]
        public void ResetWithoutStart_StopsAndForgetsTheElapsedTime()
        {
            StateTimer t = new StateTimer();
            t.SetTriggerTime(1f);
            t.Update(0.9f);
            // Without true the reset leaves the timer stopped, so the next 1 s is ignored; after
            // Resume the count starts from zero, needing the full 0.9 plus 0.1.
            t.ResetTimer();
            Assert.False(t.IsRunning());
            Assert.False(t.Update(1f));
            t.Resume();
            Assert.False(t.Update(0.9f));
            Assert.True(t.Update(0.1f));
        }

        [Fact]
        public void Scale_StretchesTheTime_AsTheDyingSlowMotionUsesIt()
        {
            // DyingState runs its 3 s at TimeManager.Scale 0.2: 15 s of frame time.
            StateTimer t = new StateTimer();
            t.SetTriggerTime(3f);
            for (int i = 0; i < 14; i++)
            {
                // Each Update adds 1 times 0.2, so 14 calls make 2.8 s and the 15th reaches 3 s.
                Assert.False(t.Update(1f, 0.2f));
            }
            Assert.True(t.Update(1f, 0.2f));
        }
    }
}
