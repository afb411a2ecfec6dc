/*
 * Loads the manifest text once, in the constructor, and fills itself line by line. Each rig's
 * CharacterList and each character is made the first time a line names it, and later lines add to
 * them. A missing resource is reported and leaves the manifest empty; a malformed line is reported
 * and skipped.
 */
using UnityEngine;
using System;

namespace CharacterDef
{
    /// <summary>
    /// Rig id -> characters -> costumes, in the order of the text resource: one costume a line,
    /// "rigId characterId costumeId"; blank lines and lines starting with '#' are skipped.
    /// </summary>
    public class HeroModelManifest : System.Collections.Generic.Dictionary<string, CharacterList>
    {
        public HeroModelManifest(string resourcePath)
        {
            TextAsset manifest = Resources.Load(resourcePath) as TextAsset;
            if (manifest == null)
            {
                // Dbg.Assert only logs an error, so the object is still built, just empty.
                Dbg.Assert(false, "ERROR: Couldn't load hero manifest: " + resourcePath);
                return;
            }

            foreach (string line in manifest.text.Split('\n'))
            {
                // Trim also removes the '\r' that Windows line endings leave after splitting on
                // '\n'.
                string entry = line.Trim();
                if (entry.Length == 0 || entry.StartsWith("#"))
                {
                    continue;
                }

                // A null separator splits on any whitespace, so "rigA  hero1\tred" still gives
                // three ids.
                string[] ids = entry.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (ids.Length != 3)
                {
                    Dbg.Assert(false, "Expected rig, character and costume ids in manifest line: " + entry);
                    continue;
                }

                CharacterList characters;
                if (!TryGetValue(ids[0], out characters))
                {
                    characters = new CharacterList();
                    Add(ids[0], characters);
                }

                Character character;
                if (!characters.TryGetValue(ids[1], out character))
                {
                    character = new Character();
                    characters.Add(ids[1], character);
                }

                character[ids[2]] = new Costume();
            }
        }
    }
}
