/*
 * A lazily created singleton with no state or behaviour beyond Instance, which creates the object
 * on first access.
 */
using UnityEngine;

public class VitalsManager
{
    // http://en.wikipedia.org/wiki/Singleton_pattern
    private VitalsManager()
    {
    }

    private static VitalsManager sInstance = null;

    public static VitalsManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new VitalsManager();
            }

            return sInstance;
        }
    }
};
