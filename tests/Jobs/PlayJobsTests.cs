// Jobs 7-13 through the player (in-game start, tutorial, waves, combat, points, loot, death), then the
// rules of play they rest on: what a tap or a bow shot may hit, and health kept until the tutorial ends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tests.Rules;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Jobs 7 to 13 and the rules of play, driven through text commands. Ground positions are
    /// passed as x and z, and distances are measured from the origin, where the hero stands.
    /// </summary>
    public class PlayJobsTests
    {
        /// <summary>
        /// The radius, in world units from the hero, within which these tests take an enemy to be
        /// reachable by a jab or a swipe.
        /// </summary>
        const float kReach = 2.5f;

        [Fact]
        public void Job07_InGameStart()
        {
            GamePlayer p = RulePlay.Menu(71);
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            // A swipe on the touch panel changes the selected hero before Next, and the play event
            // names the selection.
            p.Run("swipe TouchPanel -200");
            p.Run("wait 1");
            Assert.Contains("analytics: event CHARMENU/PLAY/A.02.", p.Run("click Button_Next"));
            p.Run("wait 1");

            string intro = p.Run("show");
            Assert.Contains("scene InGame", intro);
            Assert.Contains("SkipButton/Label \"SKIP\"", intro);
            Assert.DoesNotContain("KillCount", intro);
            Assert.DoesNotContain("TutorialPanel", intro);
            Assert.Contains(Game.Instance.Hero.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.sharedMesh != null && r.sharedMesh.name.StartsWith("02_"));
            Vector3 crane = GameObject.Find("CameraCrane").transform.position;
            // During the intro the crane is more than 1 unit away from its play position (0, 7,
            // -6).
            Assert.True(Vector3.Distance(crane, new Vector3(0f, 7f, -6f)) > 1f);

            Assert.Contains("sound: menu_primary", p.Run("click SkipButton"));
            p.Run("wait 2.5");
            string play = p.Run("show");
            Assert.DoesNotContain("SKIP", play);
            // After the skip, the play HUD holds no kills and 10 arrows, the stats start full, and
            // the first tutorial step asks for a jab.
            Assert.Contains("KillCount \"0\"", play);
            Assert.Contains("CountLabel \"10\"", play);
            Assert.Contains("hero health 100, defense 100, charge 0, weapon Melee, arrows 10", play);
            Assert.Contains("UI Root/TutorialPanel(Clone)/WeaponsTutorial", play);
            Assert.Contains("WeaponsTutorial/Text \"Tap the screen to jab.\"", play);
            // Once the intro is skipped, the crane rests within 0.01 of (0, 7, -6).
            Assert.True(Vector3.Distance(GameObject.Find("CameraCrane").transform.position, new Vector3(0f, 7f, -6f)) < 0.01f);

            // The hero's colours go to its own materials; the costume's shared ones stay as they were.
            GameObject costume = (GameObject)Resources.Load("models/heroes/heroA[02.01]_rigify");
            Assert.All(costume.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials, m => Assert.Equal(Color.white, m.color));
            Assert.Contains(Game.Instance.Hero.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.sharedMesh != null && r.sharedMaterials[0].color != Color.white);
        }

        [Fact]
        public void HairModelMissing_HeroStartsWithoutHair()
        {
            GamePlayer p = RulePlay.CharacterMenu(24);
            p.Run("click Button_Next");
            // The hair costume id is set after Next but before the 7 s wait, so the hero built in
            // that wait uses it.
            Persistence.Instance.GetCharacterData().mHairCostumeId = "09";
            Assert.DoesNotContain("Exception", p.Run("wait 7"));
            // No transform under the hero starts with "hair", while the head is still there, and
            // the load threw no exception.
            Assert.Null(GameUtils.GetTransformWithName(Game.Instance.Hero.transform, "hair", GameUtils.StringMatch.Leading));
            Assert.NotNull(GameUtils.GetTransformWithName(Game.Instance.Hero.transform, "head", GameUtils.StringMatch.Leading));
        }

        [Fact]
        public void Job08_Tutorial()
        {
            GamePlayer p = RulePlay.InGame(5);
            Assert.Contains("WeaponsTutorial/Text \"Tap the screen to jab.\"", p.Run("show"));

            // Taps the nearest enemy within reach, waiting up to 10 s for one to come near.
            Tap(p, Near(p, kReach, 10));
            p.Run("wait 0.5");
            string swipe = p.Run("show");
            // The trailing comma keeps "points 1" from also matching 10 or more.
            Assert.Contains("points 1,", swipe);
            Assert.Contains("KillCount \"1\"", swipe);
            Assert.Contains("tutorial Swipe", swipe);
            Assert.Contains("Text \"Swipe the screen to swing\"", swipe);

            // The swipe runs from 1 unit left of the enemy, through it, to 1 unit right, as down,
            // two drags and up.
            Vector3 at = Near(p, kReach, 10).transform.position;
            p.Run(At("down", at + Vector3.left));
            p.Run(At("drag", at));
            p.Run(At("drag", at + Vector3.right));
            p.Run(At("up", at + Vector3.right));
            p.Run("wait 0.6");
            string defend = p.Run("show");
            Assert.Contains("tutorial Defend", defend);
            Assert.Contains("KillCount \"2\"", defend);

            p.Run("click DefenseButton");
            // Holds defense until the tutorial reaches DefendOkay, for at most 15 s. By then
            // blocks have cost 5 defense and given 15 charge, and health is untouched.
            Until(p, () => Tutorial.Instance.GetStage() == Tutorial.Stage.DefendOkay, 15);
            string okay = p.Run("show");
            Assert.Contains("hero health 100, defense 95, charge 15", okay);
            Assert.Contains("DefenseTutorial/Button/Label \"OKAY\"", okay);
            // The blocked enemy shows stun stars.
            Assert.NotNull(p.Find("Enemies/E01/StunStars"));

            p.Run("click DefenseTutorial/Button");
            p.Run("wait 1");
            string arrow = p.Run("show");
            Assert.Contains("weapon Range", arrow);
            Assert.Contains("Text \"Press on Hero, pull away, and release to shoot\"", arrow);
            // The bow stage allows a longer range, so this shot takes any enemy within 6 units,
            // waiting up to 5 s. The kill gives a third point and uses one of the 10 arrows.
            Shoot(p, Near(p, 6, 5).transform.position);
            p.Run("wait 0.5");
            string special = p.Run("show");
            Assert.Contains("points 3", special);
            Assert.Contains("arrows 9", special);
            Assert.Contains("SpecialTutorial/Text", special);
            p.Run("wait 3");
            // While the special stage shows, no enemy is listed after 3 s.
            Assert.DoesNotContain("enemy ", p.Run("show"));

            // The three remaining tutorial pages are confirmed in order, each with its own button.
            foreach (string step in new[] { "SpecialTutorial", "StatusTutorial", "FinalTutorial" })
            {
                p.Run("click " + step + "/Button");
                p.Run("wait 0.5");
            }
            p.Run("wait 1");
            string done = p.Run("show");
            Assert.Contains("tutorial Completed", done);
            Assert.Contains("weapon Melee", done);
            Assert.DoesNotContain("TutorialPanel", done);

            p.Run("click PauseButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");
            // Resetting the tutorial from settings puts it back at the Jab stage as soon as play
            // resumes.
            p.Run("click ResetTutorialButton");
            p.Run("click DoneButton");
            p.Run("click ResumeButton");
            p.Run("wait 0.5");
            string again = p.Run("show");
            Assert.Contains("tutorial Jab", again);
            Assert.Contains("WeaponsTutorial/Text \"Tap the screen to jab.\"", again);
        }

        [Fact]
        public void Job09_Waves()
        {
            GamePlayer p = RulePlay.InGame(9);
            RulePlay.FinishTutorial(p);
            // The recorder starts after the tutorial, so it holds only spawns from the waves.
            Recorder<EnemySpawnMessage> spawns = RulePlay.Record<EnemySpawnMessage>();
            p.Run("wait 4");
            Assert.InRange(spawns.Got.Count, 2, 4);
            Enemy walker = spawns.Got.Last().mEnemy;
            // The last spawned enemy starts 6 to 16 units away and closes 1 to 1.5 units in one
            // second.
            float far = FromHero(walker);
            Assert.InRange(far, 6f, 16f);
            p.Run("wait 1");
            Assert.InRange(far - FromHero(walker), 1f, 1.5f);

            // Jabbing the first wave (E01 only) away until a thrower stands off at its range.
            System.Func<Enemy> thrower = () => Living().FirstOrDefault(e => e.EnemyState == Enemy.State.StoppedRanged);
            // At most 60 rounds of killing one enemy, stopping as soon as some living enemy is in
            // the StoppedRanged state.
            for (int i = 0; i < 60 && thrower() == null; i++)
            {
                RulePlay.Kill(p, 1, 5);
            }
            Assert.Equal("E02", thrower().GetCharacterId());
            // The thrower is an E02 that stops 5.5 to 6 units from the hero, and all of the first
            // 10 spawns were E01.
            Assert.InRange(FromHero(thrower()), 5.5f, 6f);
            Assert.All(spawns.Got.Take(10), s => Assert.Equal("E01", s.mEnemy.GetCharacterId()));

            StrikeLog strikes = new StrikeLog();
            Game.Messenger.Subscribe(strikes);
            Until(p, () => strikes.Thrown() != null, 10);
            // Without defense, a thrown strike takes 5 health and no defense.
            Assert.Equal((5f, 0f), (strikes.Thrown().mHealthLost, strikes.Thrown().mDefenseLost));

            p.Run("click DefenseButton");
            // Cleared after defense goes on, so Thrown returns only a strike made while defending;
            // that one takes 5 defense and no health.
            strikes.mGot.Clear();
            Until(p, () => strikes.Thrown() != null, 10);
            Assert.Equal((0f, 5f), (strikes.Thrown().mHealthLost, strikes.Thrown().mDefenseLost));
        }

        [Fact]
        public void Job10_Combat()
        {
            GamePlayer p = RulePlay.InGame(10);
            RulePlay.FinishTutorial(p);
            // The special button starts disabled, and with the bow out the defense button is also
            // disabled.
            Assert.Contains("the button is disabled", p.Run("click SpecialButton"));
            Recorder<AchievementMessage> achievements = RulePlay.Record<AchievementMessage>();

            // Weapons: T swaps, the bow shoots one arrow.
            p.Run("key T");
            p.Run("wait 1.5");
            Assert.Contains("weapon Range", p.Run("show"));
            Assert.Contains("the button is disabled", p.Run("click DefenseButton"));
            Enemy target = Near(p, 6f, 10);
            Shoot(p, target.transform.position);
            p.Run("wait 0.5");
            // One bow shot kills the target and leaves 9 arrows, on both the stats line and the
            // HUD label.
            Assert.False(target.IsAlive());
            string shot = p.Run("show");
            Assert.Contains("arrows 9", shot);
            Assert.Contains("CountLabel \"9\"", shot);
            p.Run("key T");
            p.Run("wait 1.5");
            Assert.Contains("weapon Melee", p.Run("show"));

            // A swipe across two enemies within reach.
            Until(p, () => Living().Count(e => FromHero(e) < kReach) >= 2, 20);
            List<Enemy> two = Living().Where(e => FromHero(e) < kReach).OrderBy(FromHero).Take(2).ToList();
            Vector3 a = two[0].transform.position;
            Vector3 b = two[1].transform.position;
            // A half-unit step along the line from a to b, so the swipe starts half a unit before
            // a and ends half a unit past b. The stroke crosses both enemies.
            Vector3 dir = (b - a).normalized * 0.5f;
            p.Run(At("down", a - dir));
            p.Run(At("drag", a));
            p.Run(At("drag", b));
            p.Run(At("up", b + dir));
            p.Run("wait 0.6");
            Assert.False(two[0].IsAlive() || two[1].IsAlive());
            // Three kills: the bow kill and the two from the swipe.
            Assert.Contains("KillCount \"3\"", p.Run("show"));
            // The recorder must hold exactly one achievement, Twofer, from the double kill.
            Assert.Equal(new[] { Mobile.Achievement_Twofer }, achievements.Got.Select(m => m.mAchievementId));

            // Defending: blocks take defense and give charge until the special is ready.
            float health = Health();
            float charge = Stat("mCharge");
            Assert.Contains("sound: ui_defense_on", p.Run("click DefenseButton"));
            // Defense is held for up to 40 s until the special becomes available, and health must
            // stay where it was.
            Until(p, () => Game.Instance.Hero.IsSpecialAvailable(), 40);
            Assert.True(Game.Instance.Hero.IsSpecialAvailable());
            Assert.Equal(health, Health());
            Assert.Equal(charge, Stat("mDefense"));
            Assert.Contains("sound: hero_defend", string.Join("\n", p.Output));
            Assert.Contains("sound: ui_special_activated", string.Join("\n", p.Output));

            // The special: the swirl kills every enemy around the hero.
            int points = PointsManager.Instance.GetPoints();
            // Counts the living enemies within 2.8 units. The points must rise by exactly that
            // count, one point per kill.
            int around = Living().Count(e => FromHero(e) < 2.8f);
            Assert.True(around > 0);
            p.Run("click SpecialButton");
            p.Run("wait 1.5");
            Assert.Equal(points + around, PointsManager.Instance.GetPoints());
            Assert.Contains(Mobile.Achievement_Whirlwind, achievements.Got.Select(m => m.mAchievementId));
            // Using the special spends all the charge.
            Assert.Equal(0f, Stat("mCharge"));
        }

        [Fact]
        public void Job11_PointsAndHighScore()
        {
            // A fresh data directory, so the saved high score starts at 0.
            string data = RulePlay.NewDataDir();
            GamePlayer p = RulePlay.InGame(11, data);
            RulePlay.FinishTutorial(p);
            RulePlay.Kill(p, 3);
            string play = p.Run("show");
            Assert.Contains("points 3, high score 0", play);
            Assert.Contains("KillCount \"3\"", play);
            Assert.Contains("HiScoreLabel/Label \"0\"", play);
            // Nothing defends the hero, so the test waits up to 60 s for death and then 16 s for
            // the game over screen.
            Until(p, () => Game.Instance.Hero.IsDeadOrDying(), 60);
            p.Run("wait 16");
            string over = p.Run("show");
            Assert.Contains("ResultsBanner/HighScore \"3\"", over);
            Assert.Contains("HighScoreBanner/Label \"NEW HIGH SCORE!\"", over);
            string prefs = Path.Combine(data, "PlayerPrefs.txt");
            // A missing prefs file gives an empty array, so the check fails as an assertion and
            // not with an exception.
            Assert.Contains("i\thighscore\t3", File.Exists(prefs) ? File.ReadAllLines(prefs) : new string[0]);

            // The next run shows the record: BEST fades after 5 s, comes back near the record, goes once beaten.
            p.Run("click PlayButton");
            p.Run("click SkipButton");
            p.Run("wait 0.5");
            UILabel best = p.Find("StatsBin/HiScoreLabel").GetComponent<UILabel>();
            string again = p.Run("show");
            Assert.Contains("KillCount \"0\"", again);
            Assert.Contains("HiScoreLabel/Label \"3\"", again);
            // The BEST label starts fully shown and is hidden after 6.5 s.
            Assert.Equal(1f, best.alpha);
            p.Run("wait 6.5");
            Assert.Equal(0f, best.alpha);
            // One point out of a record of 3 is near enough to show the label again. Three more
            // kills make 4, above the record, and hide it.
            RulePlay.Kill(p, 1);
            p.Run("wait 0.5");
            Assert.Equal(1f, best.alpha);
            RulePlay.Kill(p, 3);
            p.Run("wait 0.6");
            Assert.Equal(0f, best.alpha);
            Assert.Contains("points 4, high score 3", p.Run("show"));
        }

        [Fact]
        public void Job12_Loot()
        {
            GamePlayer p = RulePlay.InGame(12);
            RulePlay.FinishTutorial(p);
            Recorder<LootCollectMessage> loot = RulePlay.Record<LootCollectMessage>();
            // The first 10 kills drop nothing; the 11th drops exactly one loot item.
            RulePlay.Kill(p, 10);
            Assert.Empty(loot.Got);
            RulePlay.Kill(p, 1);
            LootCollectMessage drop = Assert.Single(loot.Got);
            bool coins = drop.mLootType == LootManager.LootType.Coins;
            // The drop is either 3 coins or 5 arrows. Arrows add to the 10 the hero starts with,
            // for 15.
            Assert.Equal(coins ? 3 : 5, drop.mCount);
            Assert.NotNull(p.Find("LootIcons/LootIcon"));
            string landed = p.Run("wait 2");
            Assert.Contains(coins ? "sound: loot_coins" : "sound: loot_arrows", landed);
            // After 2 s the loot lands with its sound and its icon object is gone.
            Assert.Null(GameObject.Find("LootIcon(Clone)"));
            string show = p.Run("show");
            Assert.Contains(coins ? "coins 3" : "arrows 15", show);
            Assert.Contains(coins ? "CoinCount \"3\"" : "CountLabel \"15\"", show);
        }

        [Fact]
        public void Job13_Death()
        {
            GamePlayer p = RulePlay.InGame(13);
            RulePlay.FinishTutorial(p);
            // No defense, so health falls within 20 s and the knock down sound is printed.
            Until(p, () => Health() < 100f, 20);
            Assert.Contains("sound: hero_knock_down", string.Join("\n", p.Output));
            Until(p, () => Game.Instance.Hero.IsDeadOrDying(), 60);
            Assert.Equal(0f, Health());
            // While dying, the hero's health is 0, time runs at 0.2 and the face shows its dead
            // frame.
            Assert.Equal(0.2f, Time.timeScale);
            Assert.Equal(HeroFace.kFaceIdDead, Game.Instance.Hero.GetComponent<CharacterFace>().GetFrame());
            p.Run("wait 1.5");
            Vector3 crane = GameObject.Find("CameraCrane").transform.position;
            // After 1.5 s the crane is at height 1 and 1.75 units from the origin on the ground
            // plane, to 2 decimals, and a screenshot has been kept.
            Assert.Equal(1f, crane.y, 2);
            Assert.Equal(1.75f, new Vector2(crane.x, crane.z).magnitude, 2);
            Assert.NotNull(Persistence.Instance.Mobile.Screenshot);
            string dying = p.Run("show");
            Assert.Contains("DyingState", dying);
            Assert.DoesNotContain("KillCount", dying);

            // 14 s more ends the dying: time scale is back to 1 and the game over menu shows.
            p.Run("wait 14");
            string over = p.Run("show");
            Assert.Contains("time scale 1", over);
            Assert.Contains("DeadState", over);
            Assert.Contains("GameOverMenu(Clone)/Title \"GAME OVER\"", over);
            Assert.Contains("ResultsBanner/HighScore \"0\"", over);
            // After death a tap on the nearest enemy scores nothing.
            Tap(p, Living().OrderBy(FromHero).First());
            p.Run("wait 0.5");
            Assert.Equal(0, PointsManager.Instance.GetPoints());
        }

        [Fact]
        public void Tap_OnEmptyGroundOrBeyondReach_KillsNothing_ButMovesTheMarker()
        {
            GamePlayer p = RulePlay.InGame(21);
            Transform plus = p.Find("InGame/Plus").transform;
            Vector3 was = plus.position;
            // A point 2 units from the origin on the side away from the first living enemy, or (2,
            // 0, 0) when no enemy lives.
            Vector3 empty = Living().Count > 0 ? -Living()[0].transform.position.normalized * 2f : new Vector3(2f, 0f, 0f);
            Recorder<PositionLongPressMessage> longPresses = RulePlay.Record<PositionLongPressMessage>();
            Assert.Contains("touch Ground", p.Run(At("tap", empty)));
            p.Run("wait 0.5");
            // A tap must not be taken as a long press.
            Assert.Empty(longPresses.Got);
            string missed = p.Run("show");
            Assert.Contains("points 0", missed);
            // The miss scores nothing and leaves the tutorial at Jab, but the marker still moves
            // to the tapped point.
            Assert.Contains("tutorial Jab", missed);
            Assert.True(Vector3.Distance(was, plus.position) > 0.01f);

            RulePlay.FinishTutorial(p);
            // Waits up to 20 s for an enemy between 3.5 and 6 units away, beyond kReach. The tap
            // touches it, but the enemy lives and no point is scored.
            Until(p, () => Living().Any(e => FromHero(e) > 3.5f && FromHero(e) < 6f), 20);
            Enemy far = Living().First(e => FromHero(e) > 3.5f && FromHero(e) < 6f);
            Assert.Contains("touch Enemies/E01", Tap(p, far));
            p.Run("wait 0.5");
            Assert.True(far.IsAlive());
            Assert.Contains("points 0", p.Run("show"));
        }

        [Fact]
        public void Bow_ShootsNothingOnAShortPull_OrWithNoArrowsLeft()
        {
            GamePlayer p = RulePlay.InGame(22);
            RulePlay.FinishTutorial(p);
            p.Run("click RangeButton");
            p.Run("wait 1.5");
            Assert.Contains("weapon Range", p.Run("show"));
            // Screen point 0 0 is the hero at the origin. A pull of 0.2 is too short to shoot, so
            // all 10 arrows stay.
            Assert.Contains("touch Hero01", p.Run("down 0 0"));
            p.Run("drag 0.2 0");
            p.Run("up 0.2 0");
            p.Run("wait 0.5");
            Assert.Contains("arrows 10", p.Run("show"));

            // Ten shots at directions i radians around the hero, one per arrow, using up all 10.
            for (int i = 0; i < 10; i++)
            {
                Shoot(p, new Vector3(Mathf.Cos(i), 0f, Mathf.Sin(i)));
                p.Run("wait 0.3");
            }
            p.Run("wait 1.5");
            string empty = p.Run("show");
            Assert.Contains("arrows 0", empty);
            Assert.Contains("CountLabel \"0\"", empty);
            // With no arrows, a press on the hero does not start the bow draw animation, and the
            // release makes no arrow.
            Assert.Contains("touch Hero01", p.Run("down 0 0"));
            p.Run("wait 0.5");
            Assert.DoesNotContain("animation rig|BowDraw", p.Run("show"));
            p.Run("drag 1 0");
            p.Run("up 1 0");
            Assert.Null(GameObject.Find("Arrow(Clone)"));
            Assert.Contains("arrows 0", p.Run("show"));
        }

        [Fact]
        public void Strikes_TakeNoHealthUntilTheTutorialIsComplete()
        {
            GamePlayer p = RulePlay.InGame(23);
            StrikeLog strikes = new StrikeLog();
            Game.Messenger.Subscribe(strikes);
            // Before the tutorial ends, the first two strikes within 15 s are recorded; there must
            // be exactly two, and neither costs health.
            Until(p, () => strikes.mGot.Count >= 2, 15);
            Assert.Equal(2, strikes.mGot.Count);
            Assert.All(strikes.mGot, s => Assert.Equal(0f, s.mHealthLost));
            Assert.Contains("hero health 100,", p.Run("show"));

            RulePlay.FinishTutorial(p);
            // Cleared once the tutorial is done, so the first strike recorded next is one made
            // afterwards, and it takes 5 health.
            strikes.mGot.Clear();
            Until(p, () => strikes.mGot.Count >= 1, 15);
            Assert.Equal(5f, strikes.mGot[0].mHealthLost);
            Assert.Contains("sound: hero_knock_down", string.Join("\n", p.Output));
        }

        // ---- helpers ----

        /// <summary>What each strike took off the hero's health and defense, and whether it was thrown.</summary>
        class StrikeLog : IHandle<EnemyStrikeMessage>
        {
            /// <summary>
            /// One entry for each strike message: whether a projectile made it, and how much health
            /// and defense changed since the previous strike.
            /// </summary>
            public class Strike
            {
                public bool mThrown;
                public float mHealthLost, mDefenseLost;
            }

            public readonly List<Strike> mGot = new List<Strike>();
            /// <summary>
            /// Field initializers take the starting health and defense when the log is created, so
            /// the first strike is measured from subscription time.
            /// </summary>
            float mHealth = Health();
            float mDefense = Stat("mDefense");

            public void Handle(EnemyStrikeMessage msg)
            {
                // The losses are the changes since the last snapshot, so they also include any
                // change to health or defense that happened between two strikes. Example: 100
                // health before and 95 now gives mHealthLost 5.
                mGot.Add(new Strike { mThrown = msg.mProjectile != null, mHealthLost = mHealth - Health(), mDefenseLost = mDefense - Stat("mDefense") });
                // The snapshot is refreshed after each strike, so each entry measures only its own
                // interval.
                mHealth = Health();
                mDefense = Stat("mDefense");
            }

            public Strike Thrown()
            {
                // The first thrown strike recorded, or null when there is none yet; callers poll
                // this with Until.
                return mGot.FirstOrDefault(s => s.mThrown);
            }
        }

        static float Stat(string field)
        {
            // Reads the current value of the hero's HeroStat field with the given name, such as
            // mHealth, mDefense or mCharge.
            return Build.Field<HeroStat>(Game.Instance.Hero, field).Get();
        }

        static float Health()
        {
            return Stat("mHealth");
        }

        static string At(string command, Vector3 at)
        {
            // Invariant culture keeps the decimal point as '.' in any locale. Only x and z are
            // sent, as ground coordinates. Example: At("tap", (1.5, 0, -2)) gives "tap 1.5 -2".
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, at.x, at.z);
        }

        static string Tap(GamePlayer p, Enemy e)
        {
            // Taps the enemy's current ground position and returns what the tap printed, such as
            // the object it touched.
            return p.Run(At("tap", e.transform.position));
        }

        static float FromHero(Enemy e)
        {
            Vector3 at = e.transform.position;
            // Distance on the ground plane from the origin, where the hero stands; height is
            // ignored.
            return new Vector2(at.x, at.z).magnitude;
        }

        static List<Enemy> Living()
        {
            // Active enemies may still include dead ones, so only those still alive are kept.
            return Game.Instance.GetActiveEnemies().Select(go => go.GetComponent<Enemy>()).Where(e => e.IsAlive()).ToList();
        }

        static void Until(GamePlayer p, System.Func<bool> done, float maxSeconds)
        {
            // Checks the condition before each 0.25 s wait and stops once it holds. On timeout it
            // returns silently, so the caller's next assertion reports the failure. Example: 10 s
            // allows at most 40 waits.
            for (float t = 0f; t < maxSeconds && !done(); t += 0.25f)
            {
                p.Run("wait 0.25");
            }
        }

        /// <summary>Waits for a living enemy within radius of the hero.</summary>
        static Enemy Near(GamePlayer p, float radius, float maxSeconds)
        {
            Until(p, () => Living().Any(e => FromHero(e) < radius), maxSeconds);
            // If no enemy came within the radius in time, First throws, which fails the test.
            return Living().Where(e => FromHero(e) < radius).OrderBy(FromHero).First();
        }

        /// <summary>Draws the bow on the hero and pulls away from the target, so the arrow flies at it.</summary>
        static void Shoot(GamePlayer p, Vector3 at)
        {
            // Two units from the hero on the side opposite the target. Example: a target at (3, 0,
            // 4) normalizes to (0.6, 0, 0.8), giving (-1.2, 0, -1.6).
            Vector3 away = -at.normalized * 2f;
            Assert.Contains("touch Hero01", p.Run("down 0 0"));
            // The drag goes halfway first and then to the full pull, and the bow is held 0.3 s
            // before release.
            p.Run(At("drag", away * 0.5f));
            p.Run(At("drag", away));
            p.Run("wait 0.3");
            p.Run(At("up", away));
        }
    }
}
