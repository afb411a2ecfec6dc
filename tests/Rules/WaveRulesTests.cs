// Spawning (MonsterWave, MonsterWaveManager, MonsterManager): each wave's mix moves from its start to its
// end densities, waves run in order and the last repeats, and the spawn interval shrinks with each spawn.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Kind = MonsterManager.DebugMonsterType;

namespace Tests.Rules
{
    public class WaveRulesTests
    {
        /// <summary>
        /// Draws 400 monster types from the wave and counts how many are the given kind, so a 0.75
        /// share gives about 300.
        /// </summary>
        static int Count(MonsterWave wave, Kind kind, int draws = 400)
        {
            int n = 0;
            for (int i = 0; i < draws; i++)
            {
                n += wave.GetMonsterType() == kind ? 1 : 0;
            }
            return n;
        }

        static MonsterWave Only(Kind kind, float seconds)
        {
            // Giving one kind density 1 at both start and end makes every draw return it for the
            // wave's whole time.
            MonsterWave wave = new MonsterWave(seconds);
            wave.AddMonster(kind, 1f, 1f);
            return wave;
        }

        [Fact]
        public void Mix_MovesFromStartToEndDensities_Normalized()
        {
            // A fixed seed makes the random draws, and so the counts, the same on every run.
            Random.InitState(61);
            // Shares 3:1 at the start, 1:3 at the end; Go scales each set to sum to 1.
            MonsterWave wave = new MonsterWave(10f);
            wave.AddMonster(Kind.E01, 3f, 1f);
            wave.AddMonster(Kind.E02, 1f, 3f);
            wave.Go();

            // At the start E01 has 3 of 4 shares, 0.75, so about 300 of 400 draws.
            Assert.InRange(Count(wave, Kind.E01), 270, 330);
            // Halfway through the 10 s both densities are 2, so E01's share is 0.5, about 200
            // draws.
            wave.Update(5f);
            Assert.InRange(Count(wave, Kind.E01), 170, 230);
            // The second 5 s reaches the wave's 10 s, so Update returns true, and the mix is now
            // 1:3, putting E02 near 300.
            Assert.True(wave.Update(5f));
            Assert.InRange(Count(wave, Kind.E02), 270, 330);
            // Kind.All is never drawn from the wave.
            Assert.Equal(0, Count(wave, Kind.All));
        }

        [Fact]
        public void Waves_RunInOrder_PauseHolds_LastRepeats()
        {
            MonsterWaveManager waves = new MonsterWaveManager();
            waves.AddWave(Only(Kind.E01, 1f));
            waves.AddWave(Only(Kind.E02, 1f));
            waves.AddWave(Only(Kind.E03, 1f));
            // Go starts the first wave, so the first draw is E01.
            waves.Go();
            Assert.Equal(Kind.E01, waves.GetMonsterType());

            waves.Pause();
            // While paused, 5 s do not advance the wave.
            waves.Update(5f);
            Assert.Equal(Kind.E01, waves.GetMonsterType());
            waves.Resume();
            // After Resume, 1 s ends the first 1 s wave and moves to E02.
            waves.Update(1f);
            Assert.Equal(Kind.E02, waves.GetMonsterType());
            // These three seconds run past the third wave's end, yet E03 is still drawn: the last
            // wave repeats instead of ending.
            waves.Update(1f);
            waves.Update(1f);
            waves.Update(1f);
            Assert.Equal(Kind.E03, waves.GetMonsterType());
        }

        class SpawnTimes : IHandle<EnemySpawnMessage>
        {
            public readonly List<float> At = new List<float>();
            /// <summary>
            /// Spawns are stamped with unscaled time, so the measured intervals are in real
            /// seconds.
            /// </summary>
            public void Handle(EnemySpawnMessage m) { At.Add(Time.unscaledTime); }
        }

        [Fact]
        public void SpawnInterval_StartsAtSpawnTime_AndShrinksWithEachSpawn()
        {
            GamePlayer p = RulePlay.InGame(62);
            RulePlay.FinishTutorial(p);
            GameDebug.Instance.SetGodMode(true);
            MonsterManager monsters = Game.Instance.MonsterMgr;
            SpawnTimes spawns = new SpawnTimes();
            Game.Messenger.Subscribe(spawns);
            // The recorder is subscribed before Reset and the start is read right after it, so the
            // first spawn's delay is measured from the restart.
            monsters.Reset();
            float start = Time.unscaledTime;
            p.Run("wait 16");

            // The scene's spawner: SpawnTime 1.5 s, each interval 1% shorter (whole 1/30 s frames).
            Assert.True(spawns.At.Count >= 10);
            const float frame = 1f / 30f;
            // Spawns land on whole frames, so the check allows one frame early and two late.
            Assert.InRange(spawns.At[0] - start, 1.5f - frame, 1.5f + 2 * frame);
            float expected = 1.5f;
            for (int i = 1; i < 10; i++)
            {
                // Each interval is expected to be 0.99 times the one before: 1.5, 1.485, 1.47015,
                // down to about 1.370 s for the ninth.
                expected *= 0.99f;
                Assert.InRange(spawns.At[i] - spawns.At[i - 1], expected - frame, expected + 2 * frame);
            }
        }
    }
}
