using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's debug output. Log prints only while enabled; a filtered Log prints only when its
/// filter is registered, or when none are. Assert reports a failure as an error and carries on.
/// </summary>
public static class Dbg
{
    static bool sEnabled = true;
    static HashSet<string> sFilters = new HashSet<string>();

    public static void SetDebugEnabled(bool enabled)
    {
        sEnabled = enabled;
    }

    /// <summary>
    /// Replaces the registered filters; null or empty lets every filter through.
    /// </summary>
    public static void RegisterFilter(string[] filters)
    {
        sFilters.Clear();
        if (filters != null)
        {
            sFilters.UnionWith(filters);
        }
    }

    public static void Log(string message)
    {
        if (sEnabled)
        {
            Debug.Log(message);
        }
    }

    public static void Log(string filter, string message)
    {
        if (sEnabled && (sFilters.Count == 0 || sFilters.Contains(filter)))
        {
            Debug.Log("[" + filter + "] " + message);
        }
    }

    public static void Assert(bool condition)
    {
        Assert(condition, "Assertion failed");
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }
}
