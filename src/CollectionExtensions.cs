using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The collection helpers the scripts call without System.Linq (being global, these are the ones
/// picked where a file imports Linq too), and AudioSource.PlaySound.
/// </summary>
public static class CollectionExtensions
{
    public static bool IsEmpty<T>(this IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            return false;
        }
        return true;
    }

    public static int Count<T>(this IEnumerable<T> items)
    {
        ICollection<T> collection = items as ICollection<T>;
        if (collection != null)
        {
            return collection.Count;
        }

        int count = 0;
        foreach (T item in items)
        {
            count++;
        }
        return count;
    }

    public static T First<T>(this IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            return item;
        }
        throw new System.InvalidOperationException("The sequence is empty");
    }

    public static List<T> ToList<T>(this IEnumerable<T> items)
    {
        return new List<T>(items);
    }

    public static void PlaySound(this AudioSource source, AudioClip clip, float volume, bool pitchChange, bool interrupt)
    {
        AudioUtils.PlaySound(source, clip, volume, pitchChange, interrupt);
    }
}
