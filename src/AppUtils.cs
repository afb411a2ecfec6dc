/*
 * Parses Application.unityVersion into numeric major, minor and third parts plus a build suffix,
 * leaving 0 or an empty string for any part that is missing or not a number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Boomlagoon.JSON;

/// <summary>
/// Class with various utility functions.
/// </summary>
public class AppUtils
{
    public static void GetUnityVersion (out int major, out int minor, out int minorMinor, out string build)
    {
        major = 0;
        minor = 0;
        minorMinor = 0;
        build = string.Empty;

        int parsedInt;
        string unityVersion = Application.unityVersion;
        string [] unityVersionStrArr = unityVersion.Split ('.');
        if (unityVersionStrArr.Length > 0 && int.TryParse (unityVersionStrArr [0], out parsedInt))
        {
            major = parsedInt;
        }
        if (unityVersionStrArr.Length > 1 && int.TryParse (unityVersionStrArr [1], out parsedInt))
        {
            minor = parsedInt;
        }

        if (unityVersionStrArr.Length > 2)
        {
            // With capture groups, Regex.Split returns the captured pieces plus empty strings
            // around a whole-string match, so a third segment "12a3" yields "12", "a", "3", giving
            // minorMinor 12 and build "a3". A segment that does not match comes back whole, so
            // "12" gives minorMinor 12 and an empty build.
            string regexPattern = @"^(\d+)([a-zA-Z])(\d+)$";
            string [] splitStrArr = Regex.Split (unityVersionStrArr [2], regexPattern);
            ArrayList versionParts = new ArrayList();
            foreach (string str in splitStrArr)
            {
                if (str != string.Empty)
                {
                    versionParts.Add (str);
                }
            }
        
            if (versionParts.Count > 0 && int.TryParse (versionParts [0] as string, out parsedInt))
            {
                minorMinor = parsedInt;
            }

            if (versionParts.Count > 1)
            {
                for (int index = 1; index < versionParts.Count; ++index)
                {
                    build += versionParts [index] as string;
                }
            }
        }
    }
}
