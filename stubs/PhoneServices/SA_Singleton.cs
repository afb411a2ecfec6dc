// Stand-in for the phone-services plug-in's SA_Singleton<T> (global namespace): the plug-in's managers are
// components on a hidden GameObject made on first use and kept across scene loads. Also the plug-in's
// answer queue: results arrive on a later frame, as from the phone's Java side.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T sInstance;

    public static T Instance
    {
        get
        {
            if (sInstance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                sInstance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return sInstance;
        }
    }

    public static T instance { get { return Instance; } }

    /// <summary>The live instance without making one (null when none).</summary>
    internal static T Existing { get { return sInstance == null ? null : sInstance; } }
}

internal static class PluginQueue
{
    private static readonly List<Action> sPending = new List<Action>();

    /// <summary>Runs the action at the end of the next frame, unless the owner has been destroyed by then.</summary>
    internal static void Post(UnityEngine.Object owner, Action action)
    {
        sPending.Add(() => { if (owner != null) action(); });
        PlayerRuntime.LateTick -= Run;
        PlayerRuntime.LateTick += Run;
        PlayerRuntime.Resetting -= sPending.Clear;
        PlayerRuntime.Resetting += sPending.Clear;
    }

    private static void Run()
    {
        Action[] now = sPending.ToArray();
        sPending.Clear();
        foreach (Action a in now)
        {
            try { a(); }
            catch (Exception e) { PlayerRuntime.LogException(e); }
        }
    }
}
