// Jobs 14 (game over), 15 (pause), 16 (achievements), 19 (occasions), 20 (sounds), 21 (shadows,
// shaders, ambient light, ground and fog at run time), driven through the player's own commands, and
// the rules they rest on: the sign-in panel from the game over screen, achievements dropped while
// offline, the release build's pause menu, the saved sound and monster shading settings.
using System.IO;
using System.Linq;
using Tests.Rules;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Each test builds its own player through RulePlay, drives it only with text commands such as
    /// click, wait, key and show, and then asserts on the lines that the command printed or on live
    /// game objects.
    /// </summary>
    public class MoreJobsTests
    {
        /// <summary>
        /// The exact line that a show dump prints while the game over menu's title is up, so each
        /// test uses it to tell whether that menu is on screen.
        /// </summary>
        const string kGameOver = "label UI Root/GameOverMenu(Clone)/Title \"GAME OVER\"";
        /// <summary>
        /// Path of the sign-in prompt that the Google Play buttons open before connecting, checked
        /// in show dumps.
        /// </summary>
        const string kSignInPanel = "UI Root/NativeSignInPanel(Clone)";

        /// <summary>Force Die from the debug panel, then the 3 s of dying at a fifth of the speed.</summary>
        static string Die(GamePlayer p)
        {
            // The output count is taken before dying so that only the lines printed since then are
            // returned. At a fifth of the speed the 3 s of dying take 15 s of waiting, so wait 16
            // leaves one second to spare.
            int first = p.Output.Count;
            RulePlay.ForceDie(p);
            p.Run("wait 16");
            // Joins every line printed by the Force Die and the wait, so a caller can search the
            // whole death for analytics or achievement lines.
            return string.Join("\n", p.Output.Skip(first));
        }

        /// <summary>
        /// Gathers every Renderer on every active enemy and their children. With no enemies the
        /// array is empty and Assert.All would pass on nothing, which is why the render tests also
        /// check NotEmpty or a length.
        /// </summary>
        static Renderer[] EnemyRenderers()
        {
            return Game.Instance.GetActiveEnemies().SelectMany(e => e.GetComponentsInChildren<Renderer>()).ToArray();
        }

        [Fact]
        public void Job14_GameOver()
        {
            GamePlayer p = RulePlay.InGame(141, debug: true);
            RulePlay.FinishTutorial(p);
            // Nothing was killed before the forced death, so the end event carries a score of 0
            // and the results banner shows 0.
            Assert.Contains("analytics: event GAME/END/0", Die(p));
            string show = p.Run("show");
            Assert.Contains(kGameOver, show);
            Assert.Contains("label UI Root/GameOverMenu(Clone)/ResultsBanner/HighScore \"0\"", show);

            p.Run("wait 5");
            string share = p.Run("click ShareButton");
            Assert.Contains("sound: menu_primary", share);
            Assert.Contains("share: \"", share);
            // A second click on the same screen must print no share line, so sharing happens once
            // per game over screen.
            Assert.DoesNotContain("share:", p.Run("click ShareButton"));

            // The watched ad pays out after the 3.5 s wait: 15 coins, checked both in Persistence
            // and on the results banner label.
            Assert.Contains("ad: shown", p.Run("click WatchVideo"));
            p.Run("wait 3.5");
            Assert.Equal(15, Persistence.Instance.GetCoins());
            Assert.Contains("label UI Root/GameOverMenu(Clone)/ResultsBanner/Coins \"15\"", p.Run("show"));

            // The leaderboards button first shows the sign-in prompt; only after OK and a
            // connection does the leaderboard open, all within 1.5 s.
            p.Run("click LeaderboardsButton");
            Assert.Contains(kSignInPanel, p.Run("show"));
            p.Run("click OKButton");
            string signIn = p.Run("wait 1.5");
            Assert.Contains("sign-in: connected", signIn);
            Assert.Contains("leaderboard: show", signIn);

            // Play restarts the run: the game over title is gone, points are back to 0 and the
            // hero has full health.
            Assert.Contains("sound: menu_start", p.Run("click PlayButton"));
            p.Run("wait 1");
            show = p.Run("show");
            Assert.DoesNotContain(kGameOver, show);
            Assert.Contains("points 0", show);
            Assert.Contains("hero health 100", show);
        }

        [Fact]
        public void GameOverOffline_AchievementsDropped_SignInRefusedThenShowsAchievements()
        {
            GamePlayer p = RulePlay.InGame(142, debug: true);
            RulePlay.FinishTutorial(p);
            string death = Die(p);
            Assert.Contains(kGameOver, p.Run("show"));
            // The death happened before any sign-in, so no achievement line may be printed for it.
            Assert.DoesNotContain("achievement:", death);

            // RefuseSignIn is static and outlives this test, so it is reset in finally even when
            // an assertion inside fails.
            GooglePlayConnection.RefuseSignIn = true;
            try
            {
                p.Run("click AchievementsButton");
                p.Run("click OKButton");
                Assert.Contains("sign-in: refused", p.Run("wait 1"));
                string popup = p.Run("show");
                // A refused sign-in shows an ERROR popup in place of the sign-in prompt.
                Assert.Contains("label UI Root/PopupPanel(Clone)/Window/Title \"ERROR\"", popup);
                Assert.DoesNotContain(kSignInPanel, popup);
                p.Run("click PopupPanel/OKButton");
                p.Run("wait 0.1");
            }
            finally
            {
                GooglePlayConnection.RefuseSignIn = false;
            }
            // Dismissing the popup removes it within the 0.1 s wait.
            Assert.DoesNotContain("PopupPanel", p.Run("show"));

            // With refusals off, the same button brings the prompt back, so one refusal does not
            // stop later attempts.
            p.Run("click AchievementsButton");
            Assert.Contains(kSignInPanel, p.Run("show"));
            p.Run("click OKButton");
            string signIn = p.Run("wait 1.5");
            Assert.Contains("sign-in: connected", signIn);
            // Connecting opens the achievements list with none unlocked, because the earlier death
            // was not reported.
            Assert.Contains("achievement: show (0 unlocked", signIn);

            // Escape on the game over screen leaves for the Menu scene and its character menu.
            p.Run("key Escape");
            Assert.Contains("Scene: Menu", p.Run("wait 1"));
            Assert.Contains("UI Root/CharacterMenu(Clone)", p.Run("show"));
        }

        [Fact]
        public void Job15_Pause()
        {
            GamePlayer p = RulePlay.InGame(151, debug: true);
            // The pause button plays its sound and stops time, so time scale reads 0.
            Assert.Contains("sound: menu_pause", p.Run("click PauseButton"));
            p.Run("wait 0.1");
            string show = p.Run("show");
            Assert.Contains("time scale 0", show);
            // A newline is appended to the dump so that the match also works when the panels line
            // is last. The match proves that PauseMenu is the only panel listed.
            Assert.Contains("panels: UI Root/PauseMenu(Clone)\n", show + "\n");

            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            Assert.Contains("UI Root/PauseMenu(Clone)/SettingsPanel(Clone)", p.Run("show"));
            p.Run("click DoneButton");
            p.Run("wait 0.1");
            Assert.DoesNotContain("SettingsPanel", p.Run("show"));

            // The debug panel is reached from the pause menu. God mode, the spotlight and the
            // cinema camera are switched on here and checked after play resumes.
            p.Run("click DebugButton");
            p.Run("wait 0.1");
            p.Run("click GodMode");
            p.Run("click SpotlightButton");
            p.Run("click CinemaCam");
            p.Run("click ExitButton");
            p.Run("wait 0.1");
            Assert.DoesNotContain("DebugPanel", p.Run("show"));
            Assert.NotNull(p.Find("Lights/Spotlight"));

            // Escape resumes from pause with the start sound, back to time scale 1 and the in-game
            // UI.
            Assert.Contains("sound: menu_start", p.Run("key Escape"));
            show = p.Run("show");
            Assert.Contains("time scale 1", show);
            Assert.Contains("UI Root/InGame(Clone)", show);
            Assert.DoesNotContain("PauseMenu", show);

            RulePlay.FinishTutorial(p);
            // Over 8 s of play, god mode keeps health at 100 and the cinema camera moves the crane
            // away from where it stood.
            Vector3 camera = p.Find("CameraCrane").transform.position;
            p.Run("wait 8");
            Assert.Contains("hero health 100", p.Run("show"));
            Assert.NotEqual(camera, p.Find("CameraCrane").transform.position);

            p.Run("key Escape");
            p.Run("click DebugButton");
            p.Run("wait 0.1");
            // With the spawner toggled off, the enemy count must stay the same over 5 s of play.
            p.Run("click ToggleSpawner");
            p.Run("key Escape");
            int enemies = Game.Instance.GetActiveEnemies().Count;
            p.Run("wait 5");
            Assert.Equal(enemies, Game.Instance.GetActiveEnemies().Count);

            // Force Die while defending: a strike with no attacker is not blocked.
            Assert.Contains("sound: ui_defense_on", p.Run("click DefenseButton"));
            // God mode was switched on above and would keep the hero alive, so it is turned off
            // directly before Force Die.
            GameDebug.Instance.SetGodMode(false);
            p.Run("click PauseButton");
            Assert.Contains("Force Die", p.Run("click ForceDieButton"));
            // The hero must be dead or dying right after the button, even though defense is on.
            Assert.True(Game.Instance.Hero.IsDeadOrDying());
        }

        [Fact]
        public void Pause_ReleaseBuild_HasNoDebugPanel()
        {
            // Called without debug: true, so the pause menu shows but DebugButton is not active
            // and the click reports that it has no target.
            GamePlayer p = RulePlay.InGame(152);
            p.Run("click PauseButton");
            p.Run("wait 0.1");
            Assert.Contains("UI Root/PauseMenu(Clone)", p.Run("show"));
            Assert.Contains("no active object DebugButton", p.Run("click DebugButton"));
        }

        [Fact]
        public void Job16_Achievements()
        {
            GamePlayer p = RulePlay.Menu(161, debug: true);
            p.Run("click OptionsButton");
            // Signing in from the options menu before playing, so that the achievements earned in
            // this run are reported.
            p.Run("click LogInOutButton");
            p.Run("click OKButton");
            Assert.Contains("sign-in: connected", p.Run("wait 1.5"));
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            p.Run("click Button_Next");
            p.Run("wait 7");
            RulePlay.FinishTutorial(p);

            p.Run("click DefenseButton");
            string blocks = "";
            // Waits up to 20 one-second steps with defense held, stopping as soon as a TURTLE line
            // appears. The output of every step is kept so the assertion can search all of it.
            for (int i = 0; i < 20 && !blocks.Contains("TURTLE"); i++)
            {
                blocks += p.Run("wait 1");
            }
            Assert.Contains("achievement: unlocked YOUR_ACHIEVEMENT_TURTLE_ID", blocks);
            // Defense is dropped and one enemy is killed before the forced death, and the death
            // then reports the first-death unlock and step 1 of two step achievements.
            p.Run("click DefenseButton");
            p.Run("wait 1.5");
            RulePlay.Kill(p, 1);
            string death = Die(p);
            Assert.Contains("achievement: unlocked YOUR_ACHIEVEMENT_FIRST_DEATH_ID", death);
            Assert.Contains("achievement: YOUR_ACHIEVEMENT_ALAMO_ID step 1/", death);
            Assert.Contains("achievement: YOUR_ACHIEVEMENT_THERMOPYLAE_ID step 1/", death);

            // A second run and death: first death is not unlocked again, while the ALAMO steps go
            // on to 2.
            p.Run("click PlayButton");
            p.Run("wait 1");
            RulePlay.Kill(p, 1);
            death = Die(p);
            Assert.DoesNotContain("FIRST_DEATH", death);
            Assert.Contains("achievement: YOUR_ACHIEVEMENT_ALAMO_ID step 2/", death);
        }

        [Fact]
        public void Job19_Occasions()
        {
            // Today's date decides, as in the game: on most days no occasion runs.
            GamePlayer p = RulePlay.Menu(191);
            // The occasion is read from the game's own manager, so the test holds whichever answer
            // today's date gives.
            bool occasion = OccasionManager.Instance.GetCurrentOccasion() != null;
            Assert.NotNull(p.Find("MainMenu/Title/Horde"));
            Assert.Equal(occasion, p.Find("MainMenu/Title/OccasionGraphic") != null);

            p.Run("click PlayButton");
            p.Run("wait 0.5");
            Assert.Equal(occasion, p.Find("SelectPanelPortrait/Occasion") != null);
            if (occasion)
            {
                // The costume and ground checks below hold only when no occasion runs, so the test
                // stops here otherwise.
                return;
            }
            p.Run("click CostumeTab");
            p.Run("wait 0.5");
            string costumes = "";
            // Three steps through the eye costumes, keeping the output of every click and wait for
            // the checks that follow.
            for (int i = 0; i < 3; i++)
            {
                costumes += p.Run("click EyeArrowRight") + p.Run("wait 0.6");
            }
            Assert.Equal("1/3", p.Find("ModelSelect/ItemIndex").GetComponent<UILabel>().text);
            Assert.Contains(".03_@6.", costumes);
            Assert.DoesNotContain("_#h", costumes);

            p.Run("click Button_Next");
            p.Run("wait 7");
            // With no occasion running, the ground gets no decoration children.
            Assert.Equal(0, p.Find("Ground/Decorations").transform.childCount);
        }

        [Fact]
        public void Job20_Sounds()
        {
            GamePlayer p = RulePlay.Menu(201);
            Assert.Contains("sound: menu_primary", p.Run("click OptionsButton"));
            Assert.Contains("sound: menu_start", p.Run("click PlayButton"));
            p.Run("wait 0.5");
            p.Run("click Button_Next");
            // The two waits are joined because the first E01 sound may come in either of them.
            Assert.Contains("sound: e01_", p.Run("wait 7") + p.Run("wait 3"));
            Assert.Contains("sound: hero_change_weapon", p.Run("key W") + p.Run("wait 1"));
            // Sources destroyed while they play no longer count towards the limit of sounds at once.
            for (int i = 0; i < 25; i++)
            {
                GameObject voice = new GameObject("Voice");
                // Each of the 25 sources starts a 9 s clip and is destroyed on the same frame,
                // long before the clip ends.
                new AudioUtils.RandomSoundSelector().Play(voice.AddComponent<AudioSource>(), new[] { AudioClip.Create("voice", 9f) }, 1f, 1f);
                Object.Destroy(voice);
            }
            p.Run("wait 0.1");
            // After one short wait the limiter must not count those destroyed sources.
            Assert.False(AudioUtils.SoundCountLimiter.Instance.IsAtLimit());
            Assert.Contains("sound: menu_pause", p.Run("click PauseButton"));
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            p.Run("click SoundFXToggle");
            // Turning sound effects off is written at once to the prefs file under
            // persistentDataPath as a soundfx line with 0.
            Assert.Contains("soundfx\t0", RulePlay.Prefs(Application.persistentDataPath));

            // Every action from here on would otherwise make a sound: closing settings, resuming,
            // swapping weapon, pausing and Escape. None may print a sound line.
            int first = p.Output.Count;
            p.Run("click DoneButton");
            p.Run("click ResumeButton");
            p.Run("key W");
            p.Run("wait 5");
            p.Run("click PauseButton");
            p.Run("key Escape");
            Assert.DoesNotContain(p.Output.Skip(first), l => l.StartsWith("sound:"));
        }

        [Fact]
        public void SoundsOff_StaySilentAfterRestart()
        {
            GamePlayer p = RulePlay.Menu(202);
            p.Run("click OptionsButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            p.Run("click SoundFXToggle");
            p.Run("click DoneButton");
            // Closing and reopening with the same persistentDataPath tests that the saved setting
            // is read back on start.
            p.Close();

            p = RulePlay.Menu(203, Application.persistentDataPath);
            // The coins, the eye costume steps and the cancelled unlock all drive UI that plays
            // sounds elsewhere. Here the whole run into InGame must print no sound line.
            Persistence.Instance.SetCoins(6);
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            p.Run("click CostumeTab");
            p.Run("click EyeArrowLeft");
            p.Run("click GetButton");
            p.Run("wait 0.1");
            p.Run("click ConfirmUnlockPanel/CancelButton");
            p.Run("click EyeArrowRight");
            p.Run("click Button_Next");
            p.Run("wait 12");
            Assert.Contains(p.Output, l => l.StartsWith("Scene: InGame"));
            Assert.DoesNotContain(p.Output, l => l.StartsWith("sound:"));
        }

        [Fact]
        public void Job21_RenderSettings()
        {
            GamePlayer p = RulePlay.InGame(211);
            // Single also asserts that Ground holds exactly one renderer.
            Renderer ground = p.Find("Ground").GetComponentsInChildren<Renderer>().Single();
            Assert.Contains(ground.sharedMaterial.mainTexture.name, new[] { "ground_grass", "ground_dirt" });
            Assert.InRange(ground.sharedMaterial.mainTextureScale.x, 3.5f, 4.5f);
            Material fog = p.Find("Fog/GroundFog").GetComponent<Renderer>().sharedMaterial;
            // The fog material's texture offset is sampled before and after one second; it must
            // have changed.
            Vector2 drift = fog.mainTextureOffset;
            p.Run("wait 1");
            Assert.NotEqual(drift, fog.mainTextureOffset);
            // Before any settings change, all enemies cast shadows.
            Assert.All(EnemyRenderers(), r => Assert.Equal(ShadowCastingMode.On, r.shadowCastingMode));

            p.Run("click PauseButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            p.Run("click CastShadowsToggle");
            p.Run("click ReceiveShadowsToggle");
            p.Run("click MonsterShading");
            p.Run("slide AmbientLight/SliderBG 0.4");
            Assert.NotEmpty(EnemyRenderers());
            // Comparing a tuple checks the shadow casting, shadow receiving and shader name of
            // each renderer in one assertion.
            Assert.All(EnemyRenderers(), r => Assert.Equal((ShadowCastingMode.Off, false, "Mobile/Diffuse"),
                (r.shadowCastingMode, r.receiveShadows, r.sharedMaterial.shader.name)));
            // The ambient light slider set to 0.4 sets the directional light's intensity to the
            // same value.
            Assert.Equal(0.4f, p.Find("Lights/Directional Light").GetComponent<Light>().intensity);

            p.Run("click DoneButton");
            p.Run("click ResumeButton");
            RulePlay.FinishTutorial(p);
            p.Run("wait 3");
            // More than one enemy after 3 s of play includes ones spawned after the change, and
            // those must also have shadows off.
            Assert.True(EnemyRenderers().Length > 1);
            Assert.All(EnemyRenderers(), r => Assert.Equal((ShadowCastingMode.Off, false), (r.shadowCastingMode, r.receiveShadows)));
        }

        [Fact]
        public void SavedMonsterShading_AppliesToTheNextGamesEnemies()
        {
            GamePlayer p = RulePlay.Menu(212);
            p.Run("click OptionsButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            // Monster shading is changed from the main menu before any game starts; the enemies of
            // the game that follows must use Mobile/Diffuse.
            p.Run("click MonsterShading");
            p.Run("click DoneButton");
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            p.Run("click Button_Next");
            p.Run("wait 9");
            Assert.NotEmpty(EnemyRenderers());
            Assert.All(EnemyRenderers(), r => Assert.Equal("Mobile/Diffuse", r.sharedMaterial.shader.name));
        }
    }
}
