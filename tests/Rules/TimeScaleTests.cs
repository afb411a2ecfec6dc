// Time scale (Game.OnPause, Game.OnHeroDeath, TimeManager): pause stops the game clock and toggles back;
// dying plays at 0.2 and refuses pause; once expired the game runs at full speed again.
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class TimeScaleTests
    {
        [Fact]
        public void Pause_StopsTheGameClock_AndTogglesBack()
        {
            GamePlayer p = RulePlay.InGame(81);
            p.Run("click PauseButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Game.Instance.UI.IsPauseMenuActive());
            float before = Time.time;
            p.Run("wait 2");
            Assert.Equal((before, 0f), (Time.time, TimeManager.Instance.dtSec));

            p.Run("key Escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Game.Instance.UI.IsPauseMenuActive());
            p.Run("wait 1");
            Assert.True(Time.time > before);
        }

        [Fact]
        public void Dying_PlaysAtAFifth_RefusesPause_ThenFullSpeedOnceExpired()
        {
            GamePlayer p = RulePlay.InGame(82, debug: true);
            RulePlay.FinishTutorial(p);
            RulePlay.ForceDie(p);
            Assert.True(Game.Instance.Hero.IsDeadOrDying());
            Assert.Equal((0.2f, 0.2f), (Time.timeScale, TimeManager.Instance.Scale));

            p.Run("click PauseButton");
            p.Run("key Escape");
            Assert.Equal(0.2f, Time.timeScale);
            Assert.False(Game.Instance.UI.IsPauseMenuActive());

            // DyingState's 3 s at 0.2 take 15 s.
            p.Run("wait 14.5");
            Assert.Equal(0.2f, Time.timeScale);
            p.Run("wait 1");
            Assert.Equal((1f, 1f), (Time.timeScale, TimeManager.Instance.Scale));
        }
    }
}
