// The console player's core, shared by Program and the tests: starts the game as the phone would (the
// "Menu" scene, frames at a fixed 1/30 s), runs typed commands, collects every printed line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class PlayerOptions
{
    /// <summary>Player prefs and characters.cfg (Application.persistentDataPath); default ./playerdata.</summary>
    public string DataPath;
    public int? Seed;
    public bool Debug;
    /// <summary>Text resources (src/Resources as copied to the output); default beside the program.</summary>
    public string ResourcesFolder;

    /// <summary>Parses --data DIR, --seed N, --debug; anything else is returned as leftovers.</summary>
    public static PlayerOptions Parse(string[] args, List<string> rest)
    {
        PlayerOptions o = new PlayerOptions();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                o.DataPath = args[++i];
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                o.Seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--debug")
            {
                o.Debug = true;
            }
            else
            {
                rest.Add(args[i]);
            }
        }
        return o;
    }
}

public partial class GamePlayer
{
    public const float kFrameTime = 1f / 30f;
    public const string kFirstScene = "Menu";

    readonly PlayerOptions mOptions;
    readonly List<string> mOutput = new List<string>();
    Scenes mScenes;

    /// <summary>Called with every line as it is printed (Program writes them to the console).</summary>
    public Action<string> Echo;

    public GamePlayer(PlayerOptions options)
    {
        mOptions = options ?? new PlayerOptions();
    }

    /// <summary>Every line printed since the start.</summary>
    public IReadOnlyList<string> Output { get { return mOutput; } }
    public bool Quit { get; private set; }
    public Scenes Scenes { get { return mScenes; } }

    public void Print(string line)
    {
        mOutput.Add(line);
        if (Echo != null)
        {
            Echo(line);
        }
    }

    /// <summary>Clears the engine and the game's singletons, sets the engine up and loads the first scene.</summary>
    public void Start()
    {
        PlayerRuntime.Reset();
        NGUIPlayer.Reset();
        ResetGameStatics();
        Art.Reset();
        PlayerRuntime.Output = Print;
        string data = mOptions.DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
        Directory.CreateDirectory(data);
        PlayerRuntime.DataPath = Path.GetFullPath(data);
        PlayerRuntime.DebugBuild = mOptions.Debug;
        PlayerRuntime.ResourcesFolder = mOptions.ResourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources");
        if (mOptions.Seed.HasValue)
        {
            UnityEngine.Random.InitState(mOptions.Seed.Value);
        }
        PlayerRuntime.DefineLayer(Scenes.kEnemyLayer, "EnemyCapsuleColliders");
        // The incremental achievements' steps, as set up on the play console.
        GooglePlayManager.AchievementTotalSteps[Mobile.Achievement_Alamo] = Mobile.Achievement_Alamo_Total;
        GooglePlayManager.AchievementTotalSteps[Mobile.Achievement_Thermopylae] = Mobile.Achievement_Thermopylae_Total;
        mScenes = new Scenes();
        PlayerRuntime.SceneBuilder = mScenes.BuildScene;
        Art.RegisterAll();
        PlayerRuntime.LoadScene(kFirstScene);
    }

    /// <summary>Runs frames of 1/30 s; stops early when the game quits.</summary>
    public void Step(int frames)
    {
        for (int i = 0; i < frames && !Quit; i++)
        {
            PlayerRuntime.Step(kFrameTime);
            if (PlayerRuntime.QuitRequested)
            {
                Quit = true;
                Print("quit");
            }
        }
    }

    public void Wait(float seconds)
    {
        Step(Mathf.Max(1, Mathf.RoundToInt(seconds / kFrameTime)));
    }

    /// <summary>Runs a command line; returns the lines it printed. A command that fails says so.</summary>
    public string Run(string commandLine)
    {
        int first = mOutput.Count;
        try
        {
            Execute(commandLine);
        }
        catch (UsageException e)
        {
            Print("error: " + e.Message);
        }
        catch (Exception e)
        {
            // A script's exception in a handler the command ran: reported as the engine reports them.
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Print("Exception: " + inner.GetType().Name + ": " + inner.Message);
            Print("  " + (inner.StackTrace ?? "").Split('\n')[0].Trim());
        }
        return string.Join("\n", mOutput.GetRange(first, mOutput.Count - first));
    }

    /// <summary>Runs every line of a reader until it ends or the game quits, then closes the game.</summary>
    public void RunAll(TextReader reader)
    {
        string line;
        while (!Quit && (line = reader.ReadLine()) != null)
        {
            Run(line);
        }
        Close();
    }

    /// <summary>The user closes the app: one more frame sends OnApplicationQuit and saves the player prefs.</summary>
    public void Close()
    {
        if (!Quit)
        {
            PlayerRuntime.QuitRequested = true;
            Step(1);
        }
    }

    // The game keeps singletons in static fields (Game, Tutorial, PointsManager, Persistence...) and the
    // messenger; a new start in the same process begins without them.
    static void ResetGameStatics()
    {
        const BindingFlags kStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type t in typeof(Game).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition)
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(kStatic))
            {
                if (f.IsLiteral || f.IsInitOnly)
                {
                    continue;
                }
                if (f.FieldType == t)
                {
                    f.SetValue(null, null);
                }
                else if (f.Name.StartsWith("s") && !f.FieldType.IsArray && typeof(IDictionary).IsAssignableFrom(f.FieldType))
                {
                    IDictionary d = f.GetValue(null) as IDictionary;
                    if (d != null)
                    {
                        d.Clear();
                    }
                }
            }
        }
        Game.Messenger = new EventAggregator();
    }
}
