// Jobs 1-6, 17 and 18 of shared/GUIDE.md (start, main menu, options, settings, character menu,
// purchases with coins, online, analytics), driven through the player's own commands, then the rules
// they rest on: the character look in characters.cfg, settings after a restart, no purchase without coins.
using System.IO;
using System.Linq;
using Tests.Rules;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Tests drive a GamePlayer through text commands passed to Run, each with a seed of its own.
    /// They check the text a command prints, or all output so far, and also the game's singletons,
    /// PlayerPrefs and the files saved in the data folder. Tests that restart reuse one data folder
    /// so that the second run reads what the first one saved.
    /// </summary>
    public class MenuJobsTests
    {
        /// <summary>
        /// Output line expected once the player has set up its store connection at start; Job17
        /// looks for it before any sign-in.
        /// </summary>
        const string kStoreCheck = "Connection Response0 Setup successful";

        /// <summary>
        /// Joins every line printed since the player started, so Contains can match output from any
        /// earlier command as well as the last one.
        /// </summary>
        static string All(GamePlayer p)
        {
            return string.Join("\n", p.Output);
        }

        /// <summary>
        /// The UIButton on the object at this path; its isEnabled tells whether a click acts or
        /// only reports that the button is disabled.
        /// </summary>
        static UIButton Button(GamePlayer p, string path)
        {
            return p.Find(path).GetComponent<UIButton>();
        }

        /// <summary>
        /// The character model the turntable shows front and center; its ids change after swipes on
        /// TouchPanel and after arrow clicks.
        /// </summary>
        static CustomCharacterDataEx Front()
        {
            return Object.FindObjectOfType<TurnTable>().GetFrontAndCenterCharacter();
        }

        /// <summary>Plays the round without fighting back: the hero falls to the horde; returns once the
        /// game over screen shows.</summary>
        static void LoseRound(GamePlayer p)
        {
            // The tutorial is finished first. Then up to 120 one-second waits are run until the
            // hero is dead or dying, and up to 60 half-second waits (30 s) until the game over
            // menu exists. If a limit runs out, the method just returns and the caller's later
            // asserts fail instead.
            RulePlay.FinishTutorial(p);
            for (int i = 0; i < 120 && !Game.Instance.Hero.IsDeadOrDying(); i++)
            {
                p.Run("wait 1");
            }
            for (int i = 0; i < 60 && Object.FindObjectOfType<GameOverMenu>() == null; i++)
            {
                p.Run("wait 0.5");
            }
        }

        [Fact]
        public void Job01_Start()
        {
            // A new data folder means a first start. After one second the splash menu is up and
            // the main menu is not; after a second wait only the main menu is shown.
            GamePlayer p = new GamePlayer(new PlayerOptions { DataPath = RulePlay.NewDataDir(), Seed = 101 });
            p.Start();
            p.Run("wait 1");
            string splash = p.Run("show");
            p.Run("wait 1");
            string main = p.Run("show");

            Assert.Contains("Scene: Menu", All(p));
            Assert.Contains("UI Root/SplashMenu(Clone)", splash);
            Assert.DoesNotContain("MainMenu(Clone)", splash);
            Assert.Contains("label UI Root/MainMenu(Clone)/PlayButton/Label \"PLAY\"", main);
            Assert.DoesNotContain("SplashMenu", main);
        }

        [Fact]
        public void Job02_MainMenu()
        {
            GamePlayer p = RulePlay.Menu(102);
            string shown = p.Run("show");
            // The build label shows the application version prefixed with v, and no sign-in label
            // is shown until the options are open.
            Assert.Contains("BuildLabel \"v" + Application.version + "\"", shown);
            Assert.DoesNotContain("SignInLabel", shown);
            // The occasion graphic is present exactly when an occasion is current, so this check
            // holds whether or not one is running.
            Assert.Equal(OccasionManager.Instance.GetCurrentOccasion() != null, p.Run("tree MainMenu").Contains("OccasionGraphic"));

            // Clicking Options plays the primary menu sound and opens the options with the Sign In
            // label; a second click closes them again.
            Assert.Contains("sound: menu_primary", p.Run("click OptionsButton"));
            Assert.Contains("Options/LogInOutButton/SignInLabel \"Sign In\"", p.Run("show"));
            p.Run("click OptionsButton");
            Assert.DoesNotContain("SignInLabel", p.Run("show"));

            // Escape opens the quit panel. Cancel closes it after a short wait without quitting,
            // while OK prints quit and sets p.Quit.
            p.Run("key Escape");
            Assert.Contains("QuitPanel(Clone)/Window/Title", p.Run("show"));
            p.Run("click QuitPanel/CancelButton");
            p.Run("wait 0.1");
            Assert.DoesNotContain("QuitPanel", p.Run("show"));
            Assert.False(p.Quit);

            p.Run("key Escape");
            p.Run("wait 0.1");
            p.Run("click QuitPanel/OKButton");
            Assert.Contains("quit", p.Run("wait 0.1"));
            Assert.True(p.Quit);
        }

        [Fact]
        public void Job03_Options()
        {
            GamePlayer p = RulePlay.Menu(103, null, true);
            p.Run("click OptionsButton");

            // Cancelling the native sign-in panel closes it, and no sign-in line appears anywhere
            // in the output.
            p.Run("click LogInOutButton");
            Assert.Contains("NativeSignInPanel(Clone)", p.Run("show"));
            p.Run("click NativeSignInPanel/CancelButton");
            p.Run("wait 1");
            Assert.DoesNotContain("NativeSignInPanel", p.Run("show"));
            Assert.DoesNotContain("sign-in:", All(p));

            p.Run("click SettingsButton");
            Assert.Contains("Options/SettingsPanel(Clone)/ScrollPane/SoundFXToggle", p.Run("show"));
            p.Run("click DoneButton");
            // The credits panel closes through its button; after the wait no panel clone is left
            // on screen.
            p.Run("click CreditsButton");
            Assert.Contains("CreditsPanel(Clone)/Window/Title \"CREDITS\"", p.Run("show"));
            p.Run("click CreditsPanel/Button");
            p.Run("wait 0.1");
            Assert.DoesNotContain("Panel(Clone)", p.Run("show"));

            // A high score of 7 is set first so that ResetHighScore has something to clear; the
            // shown text then reads high score 0.
            Persistence.Instance.SetHighScore(7);
            p.Run("click ResetHighScore");
            Assert.Contains("high score 0,", p.Run("show"));
            Assert.Contains("leaderboard: reset", p.Run("click ResetLeaderboard"));
            Assert.Contains("achievement: reset all", p.Run("click ResetAchievements"));
            // The highscore key exists before ResetPlayerPrefs and is gone after it.
            Assert.True(PlayerPrefs.HasKey("highscore"));
            p.Run("click ResetPlayerPrefs");
            Assert.False(PlayerPrefs.HasKey("highscore"));
        }

        [Fact]
        public void Job04_Settings()
        {
            // The same data folder serves both runs, so the second start must apply the prefs
            // saved by the first.
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.Menu(104, data);
            p.Run("click OptionsButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            // Orientation starts as AutoRotation; clicking the ScreenOrientation toggle turns it
            // to Portrait.
            Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
            // Each toggle is clicked once, together with resetting the tutorial, before Done saves
            // the settings.
            foreach (string toggle in new[] { "SoundFXToggle", "CastShadowsToggle", "ReceiveShadowsToggle", "MonsterShading", "ScreenOrientation" })
            {
                p.Run("click " + toggle);
            }
            p.Run("click ResetTutorialButton");
            p.Run("click DoneButton");

            string prefs = RulePlay.Prefs(data);
            // Prefs(data) gives the saved prefs as lines of tab-separated fields. Each expected
            // key and value is matched with a tab before and a newline after, and carriage returns
            // are dropped so that Windows line ends still match.
            foreach (string saved in new[] { "soundfx\t0", "shadowcast\t0", "shadowreceive\t0", "shaderquality\t0", "tutorial\t0", "orientation\t" + (int)ScreenOrientation.Portrait })
            {
                Assert.Contains("\t" + saved + "\n", prefs.Replace("\r", ""));
            }
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            // With sound effects off, a click prints no sound line.
            Assert.DoesNotContain("sound:", p.Run("click CreditsButton"));
            p.Close();

            // After the restart the orientation is still Portrait, a click is still silent, and
            // the toggles read false for the four switched-off settings and true for
            // ScreenOrientation.
            p = RulePlay.Menu(104, data);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.DoesNotContain("sound:", p.Run("click OptionsButton"));
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            Assert.Equal(new[] { false, false, false, false, true },
                new[] { "SoundFXToggle", "CastShadowsToggle", "ReceiveShadowsToggle", "MonsterShading", "ScreenOrientation" }.Select(t => p.Find(t).GetComponent<UIToggle>().value));
        }

        [Fact]
        public void Job05_CharacterMenu()
        {
            // The player is built directly, not through RulePlay, so the turntable can be moved
            // before the character menu opens.
            GamePlayer p = new GamePlayer(new PlayerOptions { DataPath = RulePlay.NewDataDir(), Seed = 105 });
            p.Start();
            Transform table = GameObject.Find("TurnTableCenter").transform;
            // A turntable set at a height shows its models level with it.
            table.position = Vector3.up;
            p.Run("wait 2");
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            Assert.DoesNotContain("Exception", All(p));
            // Three character models are children of the turntable, and each one stands at y 1 to
            // three decimals.
            Assert.Equal(3, table.childCount);
            Assert.All(table.Cast<Transform>(), t => Assert.Equal(1f, t.position.y, 3));
            Assert.Equal("01", Front().mCharacterId);
            Assert.Contains("CoinBank/CoinsLabel \"0\"", p.Run("show"));

            // A swipe of -400 brings 03_@12 to the front; a swipe of 230 then brings 02, and one
            // model then sits at x 0.
            p.Run("swipe TouchPanel -400");
            p.Run("wait 2");
            Assert.Equal("03_@12", Front().mCharacterId);
            p.Run("swipe TouchPanel 230");
            p.Run("wait 2");
            Assert.Equal("02", Front().mCharacterId);
            Assert.Contains(table.Cast<Transform>(), t => Mathf.Abs(t.position.x) < 0.001f);

            // In the model tab one step right shows 2/3 and sets hair 02. In the costume tab one
            // step left shows 3/3, the locked body costume 03_@6 priced 6, so Next is disabled.
            // One step right from there brings back costume 01 and enables Next.
            p.Run("click EyeArrowRight");
            Assert.Contains("ModelSelect/ItemIndex \"2/3\"", p.Run("show"));
            p.Run("click CostumeTab");
            p.Run("click EyeArrowLeft");
            string shown = p.Run("show");
            Assert.Contains("ItemIndex \"3/3\"", shown);
            Assert.Contains("GetButton/CoinPrice \"6\"", shown);
            Assert.Equal(("02", "03_@6"), (Front().mHairCostumeId, Front().mBodyCostumeId));
            Assert.False(Button(p, "Button_Next").isEnabled);
            p.Run("click EyeArrowRight");
            Assert.True(Button(p, "Button_Next").isEnabled);

            // Next loads the game scene and saves model 02, hair 02 and body 01 as the chosen
            // character.
            p.Run("click Button_Next");
            p.Run("wait 0.5");
            Assert.Contains("Scene: InGame", All(p));
            CustomCharacterDataEx chosen = Persistence.Instance.GetCharacterData();
            Assert.Equal(("02", "02", "01"), (chosen.mCharacterId, chosen.mHairCostumeId, chosen.mBodyCostumeId));
        }

        [Fact]
        public void Job06_PurchasesWithCoins()
        {
            string data = RulePlay.NewDataDir();
            // The only coins come from the rewarded video after a lost round:
            // kIncentiveRewardCountMin of them.
            GamePlayer p = RulePlay.InGame(106, data);
            LoseRound(p);
            p.Run("click WatchVideo");
            p.Run("wait 1");
            int coins = Persistence.Instance.GetCoins();
            Assert.Equal(Constants.kIncentiveRewardCountMin, coins);

            p.Run("click CharactersButton");
            p.Run("wait 1");
            Assert.Contains("CoinBank/CoinsLabel \"" + coins + "\"", p.Run("show"));
            // The first character, its costume tab and two steps right reach costume A.01.03.b,
            // priced 6, which can be bought.
            p.Run("click EyeArrowLeft");
            p.Run("click CostumeTab");
            p.Run("click EyeArrowRight");
            p.Run("click EyeArrowRight");
            Assert.True(Button(p, "GetButton").isEnabled);
            p.Run("click GetButton");
            p.Run("wait 0.1");
            Assert.Contains("ConfirmUnlockPanel(Clone)/Title \"BUY FOR 6COINS?\"", p.Run("show"));
            // Confirming the purchase sends the buy event with the costume key, and the bank then
            // shows 6 fewer coins.
            Assert.Contains("analytics: event CHARSEL/BUYCOST/A.01.03.b", p.Run("click ConfirmUnlockPanel/OKButton"));
            p.Run("wait 2");
            string shown = p.Run("show");
            Assert.Contains("CoinBank/CoinsLabel \"" + (coins - 6) + "\"", shown);
            Assert.DoesNotContain("GetButton", shown);
            // The chosen hair is still locked.
            Assert.False(Button(p, "Button_Next").isEnabled);
            // Buying the hair in the face tab as well unlocks Next; the saved coins further on
            // show that this purchase also costs 6.
            p.Run("click FaceTab");
            p.Run("click GetButton");
            p.Run("wait 0.1");
            p.Run("click ConfirmUnlockPanel/OKButton");
            p.Run("wait 2");
            Assert.True(Button(p, "Button_Next").isEnabled);

            // After a swipe to character 03, its price label reads 12 and its purchase button is
            // disabled.
            p.Run("swipe TouchPanel -400");
            p.Run("wait 2");
            Assert.Contains("CharacterIAP/PriceLabel \"12\"", p.Run("show"));
            Assert.Contains("the button is disabled", p.Run("click CharacterIAP"));
            p.Close();
            // Saved prefs: the bought costume's key now holds 0 in place of its price 6, coins are
            // 12 lower after the two purchases, and A.03 still holds 12.
            string prefs = RulePlay.Prefs(data).Replace("\r", "");
            Assert.Contains("\tA.01.03.b\t0\n", prefs);
            Assert.Contains("\tcoins\t" + (coins - 12) + "\n", prefs);
            Assert.Contains("\tA.03\t12\n", prefs);
        }

        [Fact]
        public void Job17_Online()
        {
            // RefuseSignIn is static and outlives this test, so finally turns it off even when an
            // assert fails.
            string data = RulePlay.NewDataDir();
            try
            {
                // A refused sign-in prints sign-in: refused, shows an ERROR popup and leaves the
                // label at Sign In.
                GooglePlayConnection.RefuseSignIn = true;
                GamePlayer p = RulePlay.Menu(117, data);
                Assert.Contains(kStoreCheck, All(p));
                p.Run("click OptionsButton");
                p.Run("click LogInOutButton");
                p.Run("click NativeSignInPanel/OKButton");
                Assert.Contains("sign-in: refused", p.Run("wait 1"));
                string shown = p.Run("show");
                Assert.Contains("PopupPanel(Clone)/Window/Title \"ERROR\"", shown);
                Assert.Contains("\"Unable to sign into Google Play game services.\"", shown);
                Assert.Contains("SignInLabel \"Sign In\"", shown);
                p.Run("click PopupPanel/OKButton");

                GooglePlayConnection.RefuseSignIn = false;
                // The local record is raised to 50 before the second sign-in, which connects and
                // submits 0 to the leaderboard.
                PointsManager.Instance.ForceSetHighScore(50);
                p.Run("click LogInOutButton");
                p.Run("click NativeSignInPanel/OKButton");
                string signIn = p.Run("wait 1");
                Assert.Contains("sign-in: connected", signIn);
                Assert.Contains("leaderboard: submit 0", signIn);
                // The lower online score leaves the local record.
                Assert.Equal(50, PointsManager.Instance.GetHighScore());
                shown = p.Run("show");
                Assert.DoesNotContain("PopupPanel", shown);
                Assert.Contains("SignInLabel \"Sign Out\"", shown);
                p.Close();

                // Restarting with the same data folder connects again without a click. Signing out
                // there makes the next start print no sign-in line at all.
                p = RulePlay.Menu(117, data);
                Assert.Contains("sign-in: connected", All(p));
                p.Run("click OptionsButton");
                p.Run("wait 0.1");
                Assert.Contains("SignInLabel \"Sign Out\"", p.Run("show"));
                Assert.Contains("sign-in: disconnected", p.Run("click LogInOutButton"));
                Assert.Contains("SignInLabel \"Sign In\"", p.Run("show"));
                p.Close();
                Assert.DoesNotContain("sign-in:", All(RulePlay.Menu(117, data)));
            }
            finally
            {
                GooglePlayConnection.RefuseSignIn = false;
            }
        }

        [Fact]
        public void Job18_Analytics()
        {
            // Tracking starts with the player. Next sends the play event with value 0, and the
            // lost round ends with the game end event.
            GamePlayer p = RulePlay.CharacterMenu(118);
            Assert.Contains("analytics: tracking started", All(p));
            Assert.Contains("analytics: event CHARMENU/PLAY/A.01.01.01.01 value 0", p.Run("click Button_Next"));
            p.Run("wait 7");
            LoseRound(p);
            Assert.Contains("analytics: event GAME/END/0 value 0", All(p));
        }

        [Fact]
        public void CharacterLook_IsSavedToCharactersCfg_AndReadBackAtTheNextStart()
        {
            // Green is picked and then cancelled with Escape, which brings back white and closes
            // the color panel; blue confirmed with OK is kept.
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.CharacterMenu(111, data);
            p.Run("click EyeArrowRight");
            p.Run("click CostumeTab");
            p.Run("click CostumeSwatch");
            p.Run("wait 0.1");
            p.Run("color ColorTexture 00FF00");
            Assert.Equal(Color.green, Front().mCostumeColor);
            p.Run("key Escape");
            Assert.Equal(Color.white, Front().mCostumeColor);
            Assert.DoesNotContain("ColorSelectionPanel", p.Run("show"));
            p.Run("click CostumeSwatch");
            p.Run("color ColorTexture 0000FF");
            p.Run("click ColorSelectionPanel/OKButton");
            p.Run("click Button_Back");
            p.Run("wait 0.5");
            Assert.Contains("MainMenu(Clone)", p.Run("show"));
            // After Back returns to the main menu, characters.cfg must hold exactly this entry for
            // A.01.
            Assert.Contains("\"A.01\":\"02.231C16FF.01.D3AF79FF.01.FFFF\"", File.ReadAllText(Path.Combine(data, "characters.cfg")));
            p.Close();

            // At the next start hair 02 and the blue costume color are read back.
            p = RulePlay.CharacterMenu(111, data);
            Assert.Equal(("02", Color.blue), (Front().mHairCostumeId, Front().mCostumeColor));
            // While an occasion runs, its costume is offered too.
            string count = OccasionManager.Instance.GetCurrentOccasion() != null ? "4" : "3";
            Assert.Contains("ItemIndex \"2/" + count + "\"", p.Run("show"));
        }

        [Fact]
        public void LockedCostume_WithoutCoins_CanNeitherBeBoughtNorPlayed()
        {
            // With 0 coins the costume priced 6 can neither be bought nor played. Both buttons
            // report that they are disabled, no confirm panel opens, and the costume's key still
            // holds 6.
            GamePlayer p = RulePlay.CharacterMenu(112);
            p.Run("click CostumeTab");
            p.Run("click EyeArrowLeft");
            Assert.Contains("GetButton/CoinPrice \"6\"", p.Run("show"));
            Assert.Contains("the button is disabled", p.Run("click GetButton"));
            Assert.Contains("the button is disabled", p.Run("click Button_Next"));
            Assert.DoesNotContain("ConfirmUnlockPanel", p.Run("show"));
            Assert.Equal(6, PlayerPrefs.GetInt("A.01.03.b"));
            Assert.Equal(0, Persistence.Instance.GetCoins());
        }

        [Fact]
        public void InGameLightAndShadowSettings_AreAppliedAgainAfterARestart()
        {
            // Ambient light at 0.3 sets the directional light's intensity to 0.3, and the shadow
            // slider at 1 gives quality level High. Both are applied again after a restart with
            // the same data folder.
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.InGame(113, data);
            p.Run("click PauseButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            p.Run("slide AmbientLight/SliderBG 0.3");
            p.Run("slide ShadowQuality/SliderBG 1");
            p.Run("click DoneButton");
            Assert.Equal(0.3f, Object.FindObjectOfType<ShadowManager>().DirectionalLight.intensity, 3);
            p.Close();

            p = RulePlay.InGame(113, data);
            Assert.Equal(0.3f, Object.FindObjectOfType<ShadowManager>().DirectionalLight.intensity, 3);
            Assert.Equal((int)ShadowQualityMessage.Value.High, QualitySettings.GetQualityLevel());
        }
    }
}
