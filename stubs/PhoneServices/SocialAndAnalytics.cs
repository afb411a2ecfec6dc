// Stand-in for the phone-services plug-in's share sheet and Google Analytics (global namespace):
// AndroidSocialGate and AndroidGoogleAnalytics print what they are given.
using System;
using UnityEngine;

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string packageNamePattern)
    {
        StartShareIntent(caption, message, null, packageNamePattern);
    }

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        // Only prints. Unlike the plug-in, it opens no Android share chooser and launches no app.
        PlayerRuntime.Print("share: \"" + caption + "\" \"" + message + "\""
            + (texture != null ? " image " + texture.width + "x" + texture.height : "")
            + (string.IsNullOrEmpty(packageNamePattern) ? "" : " to " + packageNamePattern));
    }
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking()
    {
        PlayerRuntime.Print("analytics: tracking started");
    }

    public void SendEvent(string category, string action, string label, long value, string key, string val)
    {
        PlayerRuntime.Print("analytics: event " + category + "/" + action + "/" + label + " value " + value
            + (string.IsNullOrEmpty(key) ? "" : " " + key + "=" + val));
    }
}
