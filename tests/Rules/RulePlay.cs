// Starts the console player in-process (its own scene setup, a fresh data folder and seed) for the
// rule tests, and records messages from the game's messenger.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Tests.Rules
{
    static class RulePlay
    {
        // Each test's data folder lives under one root, emptied once a run.
        static readonly string sRoot = EmptyRoot();

        static string EmptyRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "rule-tests");
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            return root;
        }

        public static string NewDataDir()
        {
            return Directory.CreateDirectory(Path.Combine(sRoot, System.Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>The main menu after the splash.</summary>
        public static GamePlayer Menu(int seed, string data = null, bool debug = false)
        {
            GamePlayer p = new GamePlayer(new PlayerOptions { DataPath = data ?? NewDataDir(), Seed = seed, Debug = debug });
            p.Start();
            p.Run("wait 2");
            return p;
        }

        /// <summary>The character menu, opened from the main menu.</summary>
        public static GamePlayer CharacterMenu(int seed, string data = null)
        {
            GamePlayer p = Menu(seed, data);
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            return p;
        }

        /// <summary>The player prefs file of a data folder.</summary>
        public static string Prefs(string data)
        {
            return File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt"));
        }

        /// <summary>In game with the first character, input allowed.</summary>
        public static GamePlayer InGame(int seed, string data = null, bool debug = false)
        {
            GamePlayer p = Menu(seed, data, debug);
            p.Run("click PlayButton");
            p.Run("wait 0.5");
            p.Run("click Button_Next");
            p.Run("wait 7");
            return p;
        }

        /// <summary>Completes every tutorial stage in order, as the tutorial's own steps do.</summary>
        public static void FinishTutorial(GamePlayer p)
        {
            for (Tutorial.Stage s = Tutorial.Instance.GetStage(); s < Tutorial.Stage.Completed; s++)
            {
                Tutorial.Instance.MarkComplete(s);
                p.Run("wait 1");
            }
        }

        /// <summary>Jabs the enemies that come within the sword's reach until n more have died.</summary>
        public static void Kill(GamePlayer p, int n, int maxSeconds = 120)
        {
            Recorder<EnemyDieMessage> dies = Record<EnemyDieMessage>();
            for (int i = 0; i < maxSeconds * 4 && dies.Got.FindAll(d => d.mState == EnemyDieMessage.State.Fade).Count < n; i++)
            {
                Enemy near = null;
                foreach (GameObject go in Game.Instance.GetActiveEnemies())
                {
                    Enemy e = go.GetComponent<Enemy>();
                    Vector3 at = go.transform.position;
                    if (e.IsAlive() && new Vector2(at.x, at.z).magnitude < 2.2f)
                    {
                        near = e;
                        break;
                    }
                }
                if (near != null)
                {
                    Vector3 at = near.transform.position;
                    p.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.z));
                }
                p.Run("wait 0.25");
            }
            Game.Messenger.Unsubscribe(dies);
        }

        /// <summary>The debug panel's Force Die (a debug build's pause menu); the hero starts dying.</summary>
        public static void ForceDie(GamePlayer p)
        {
            GameDebug.Instance.SetGodMode(false);
            p.Run("click PauseButton");
            p.Run("click DebugButton");
            p.Run("wait 0.1");
            p.Run("click ForceDieButton");
        }

        public static Recorder<T> Record<T>()
        {
            Recorder<T> r = new Recorder<T>();
            Game.Messenger.Subscribe(r);
            return r;
        }
    }

    class Recorder<T> : IHandle<T>
    {
        public readonly List<T> Got = new List<T>();
        public void Handle(T message) { Got.Add(message); }
    }
}
