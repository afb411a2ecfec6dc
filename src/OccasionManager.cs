using UnityEngine;
using System;
using System.Collections.Generic;

public class Occasion
{
    public bool IsOfType(string occasionId)
    {
        // Case-insensitive, so ids differing only in letter case match.
        return string.Compare(occasionId, mId, true) == 0;
    }

    public string mId = string.Empty;        
    public DateTime mBegin;
    public DateTime mEnd;
}

// Manages when 'occasions' are signified as the current time usually as far as holidays or special events go
// This does a calendar based calc and if we were so inclined, we could force a time/date based on the user's playerprefs
// This allows us to unlock/enable content within the game sorted on occasionIds found within the asset bundle
// So app build will only see the creation of the occasion and assetbundle contained costumes keys on bundles
// Great for special occasions with very limited time when build production schedules cannot be met
// This does put a small burden on the artist to give us 'id' information about appropriate occasions
public class OccasionManager
{
    OccasionManager() 
    {
        // Occasions are built once here, so their windows use the year at first access of
        // Instance.
        InitOccasions();
    }

    List<Occasion> mOccasions = new List<Occasion>();

    static OccasionManager sInstance = null;

    void InitOccasions()
    {
        // The current time at the time the app runs is used during our occasion calc
        DateTime now = DateTime.Now;

        // Here is one Occasion
        Occasion halloween = new Occasion();

        halloween.mId = Constants.kOccasionIdHalloween;        
        // Begins at midnight at the start of the begin day.
        halloween.mBegin = new DateTime(now.Year, 10, 29);
        // on device debug, just let it run for 1 day, but on release/labs builds, run it for a longer time
        if (UnityEngine.Debug.isDebugBuild)
        {
            // Debug builds get a short window ending at 22:00 the next day so it can be tested and
            // seen to expire.
            halloween.mEnd = new DateTime(now.Year, 10, 30, 22, 0, 0);
        }
        else
        {
            // Release windows run to midnight at the start of the end day, roughly ten days in
            // all.
            halloween.mEnd = new DateTime(now.Year, 11, 8, 0, 0, 0);
        }

        mOccasions.Add(halloween);
    }

    // returns null if today is not considered special, or returns object if today IS considered a special day
    public Occasion GetCurrentOccasion()
    {
        // Discarded; callers of this overload only need the occasion.
        int daysLeft;            // note this is not accurate for all cases; just the ones we care about

        return GetCurrentOccasion(out daysLeft);
    }

    public Occasion GetCurrentOccasion(out int daysLeft)
    {
        daysLeft = 0;

        DateTime now = DateTime.Now;

        // search to see if the current time is within the scope of any of our occasions
        foreach (Occasion occasion in mOccasions)
        {
            // Strict comparisons exclude the exact begin and end instants; the first matching
            // occasion wins.
            if (now > occasion.mBegin && now < occasion.mEnd)
            {
                TimeSpan span = occasion.mEnd - now;
                // Whole days truncated: 1 day 23 hours left gives 1, and the last day gives 0.
                daysLeft = span.Days;

                return occasion;
            }
        }

        return null;
    }

    public static OccasionManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new OccasionManager();
            }
            return sInstance;
        }
    }
}
