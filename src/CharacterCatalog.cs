/*
 * Loads a nested manifest of rigs, characters and costumes, can load each costume's prefab from
 * Resources, and answers queries over the result. LoadCharacterCatalog must run first, because it
 * builds the manifest that every lookup reads. Only the prefab-loading path records entitlement
 * prices and sets the flag that GetPrefabsOfType requires. Per-part queries find a child transform
 * inside a costume prefab by a leading name ("head", "hair" or "body"). They then drop costumes
 * that are both unentitled and rejected by the occasion filter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A character selection with one costume id per slot; the default builders fill all three slots
/// with the same costume id and leave mUnlocked false.
/// </summary>
public class CustomCharacterData
{
    public bool mUnlocked;
    public string mRigId;
    public string mCharacterId;
    public string mHeadCostumeId;
    public string mHairCostumeId;
    public string mBodyCostumeId;
}

// Used to map a costume id to a Game Object
public class CostumeObjectMap : Dictionary<string, GameObject> { }

public class CharacterFilter
{
    /// <summary>
    /// Null means no occasion is active, so every special-occasion costume fails the filter.
    /// </summary>
    public Occasion mOccasion;
}

//main def for all character data.
public class CharacterCatalog
{
    /// <summary>
    /// Indexed by (int)PrefabType, so the order must match the enum: Model 0 maps to "Unknown",
    /// Head 1 to "head", Hair 2 to "hair" and Body 3 to "body".
    /// </summary>
    public static string[] kPrefabRootName = { "Unknown", "head", "hair", "body" };
    public enum PrefabType
    {
        Model = 0,
        Head,
        Hair,
        Body
    };

	public void LoadCharacterCatalog(string characterResourceRoot, string characterResourceBaseName, bool loadPrefabs)
	{		
		mCharacterResourceRoot = characterResourceRoot;
		mCharacterResourceBaseName = characterResourceBaseName;

        // The manifest path is the root plus "/heromanifest", e.g. "Characters/heromanifest" for
        // the root "Characters".
        mManifest = new global::CharacterDef.HeroModelManifest(mCharacterResourceRoot + "/heromanifest");

        // Without prefabs, mIsLoaded stays false, GetPrefabsOfType returns null and no entitlement
        // state is saved.
        if (loadPrefabs)
        {
            LoadPrefabs();
        }
	}

    // Build a list of all characters found in the CharacterCatalog
    public CharacterDefList GetCharacterDefList()
    {
        // One entry per rig/character pair; costumes are not listed.
        CharacterDefList list = new CharacterDefList();
        foreach (string rigId in mManifest.Keys)
        {
            foreach(string charId in mManifest[rigId].Keys)
            {
                // Both fields are assigned before Add, which satisfies definite assignment for
                // this uninitialized struct local.
                CharacterDef def;
                def.mRigId = rigId;
                def.mCharId = charId;

                list.Add(def);
            }
        }
        return list;
    }

    private void LoadPrefabs()
    {
        if (mManifest == null)
        {
            // mManifest is set only by LoadCharacterCatalog, which assigns it before calling this
            // method.
            Dbg.Assert(false, "ERROR: Expected manifest to be loaded");
            return;
        }

        // Load all the costumes
        foreach (string rigId in mManifest.Keys)
        {
            global::CharacterDef.CharacterList charList = mManifest[rigId];
            foreach (string charId in charList.Keys)
            {
                global::CharacterDef.Character ch = charList[charId];                
                foreach (string costId in ch.Keys)
                {
                    LoadPrefab(rigId, charId, costId, ch[costId]);

                    bool resetEntitlement = false;

                    // This runs once per costume with reset false, so a stored value is rewritten
                    // only when it is missing or when its positive stored price differs from the
                    // price in the id.
                    EntitlementManager.Instance.SaveCharacterEntitlementState(rigId, charId, resetEntitlement);

                    // Each part is saved under its own key, and the child's name rather than the
                    // costume id supplies the price.
                    PrefabType[] kAllTypes = { PrefabType.Hair, PrefabType.Head, PrefabType.Body };
                    foreach (PrefabType type in kAllTypes)
                    {
                        Transform costumePart = GetCostumePrefab(rigId, charId, costId, type);                        
                        // Nothing is saved for a part when the prefab failed to load or has no
                        // matching child.
                        if (costumePart != null)
                        {
                            EntitlementManager.Instance.SaveCostumeEntitlementState(rigId, charId, costId, costumePart.name, type, resetEntitlement);
                        }
                    }
                }
            }
        }
        // Set only after every costume has been processed; GetPrefabsOfType returns null until
        // then.
        mIsLoaded = true;
    }

	private void LoadPrefab(string rigId, string characterId, string costumeId, global::CharacterDef.Costume costume)
	{        
        // Example: root "Characters", base "hero_", rig "A", character "knight" and costume "red"
        // give "Characters/hero_A[knight.red]_rigify".
        string resName = mCharacterResourceRoot + "/" + mCharacterResourceBaseName + rigId + "[" + characterId + "." + costumeId + "]_rigify";
        GameObject prefab = (GameObject)Resources.Load(resName);
        if (prefab != null)
        {            
            // Costume is a class, so this updates the entry held in the manifest.
            costume.mPrefab = prefab;
        } 
        else
        {
            // On failure mPrefab is left unchanged, so later queries skip this costume.
            Dbg.Log("ERROR: Couldn't load prefab: " + resName);
        }
	}
	
	public CustomCharacterData GetDefaultCustomCharacterData(string rigId, string characterId)
	{
        if (mManifest.Keys.IsEmpty()) return null;
        if (mManifest[rigId].IsEmpty()) return null;
        if (mManifest[rigId][characterId].IsEmpty()) return null;

        // The default costume is the first key enumerated for the character, and all three slots
        // use it.
        string defaultCostumeId = mManifest[rigId][characterId].Keys.First();

		return new CustomCharacterData{
			mRigId = rigId,
			mCharacterId = characterId,
			mHeadCostumeId = defaultCostumeId,
			mHairCostumeId = defaultCostumeId,
			mBodyCostumeId = defaultCostumeId
		};
	}

    public CustomCharacterData GetDefaultCustomCharacterData()
    {
        if (mManifest.Keys.IsEmpty()) return null;

        // Picks the first rig and its first character, then defers to the overload above.
        string defaultRigId = mManifest.Keys.First();
        if (mManifest[defaultRigId].IsEmpty()) return null;

        string defaultCharId = mManifest[defaultRigId].Keys.First();

        return GetDefaultCustomCharacterData(defaultRigId, defaultCharId);
    }

    private global::CharacterDef.Character GetCharacter(string rigId, string characterId)
    {
        // Returns null when the manifest is not loaded or when the rig id or character id is
        // absent.
        if (mManifest == null) return null;

        global::CharacterDef.CharacterList charList = mManifest.ContainsKey(rigId) ? mManifest[rigId] : null;
        if (charList == null) return null;

        return charList.ContainsKey(characterId) ? charList[characterId] : null;
    }

    private global::CharacterDef.Costume GetCostume(string rigId, string characterId, string costumeId)
    {
        global::CharacterDef.Character ch = GetCharacter(rigId, characterId);
        if (ch == null) return null;

        // The Dictionary indexer throws KeyNotFoundException for an unknown costume id.
        return ch[costumeId];
    }

    private Transform GetCostumePrefab(string rigId, string characterId, string costumeId, PrefabType prefabType)
    {
        global::CharacterDef.Costume costume = GetCostume(rigId, characterId, costumeId);
        if (costume.mPrefab == null)
        {
            return null;
        }

        // e.g. Hair (2) selects "hair" as the name passed to the leading-match search.
        string expectedName = kPrefabRootName[(int)prefabType];        

        return GameUtils.GetTransformWithName(costume.mPrefab.transform, expectedName, GameUtils.StringMatch.Leading);
    }

    public static bool IsAnyItemSpecialOccasion(CustomCharacterData customChar)
    {
        bool isHairSpecial = IsSpecialOccasionItem(customChar.mHairCostumeId);
        bool isHeadSpecial = IsSpecialOccasionItem(customChar.mHeadCostumeId);
        bool isBodySpecial = IsSpecialOccasionItem(customChar.mBodyCostumeId);

        // True when any one of the three slots carries the special-occasion marker.
        return isHairSpecial || isHeadSpecial || isBodySpecial;
    }

    public static bool IsSpecialOccasionItem(string costumeId)
    {
        return costumeId.Contains(Constants.kMetaIdSpecialOccasion);
    }

    public static string GetSpecialOccasionId(string costumeId)
    {
        int markerIdx = costumeId.IndexOf(Constants.kMetaIdSpecialOccasion);
        // Returns empty when the marker is absent.
        if (markerIdx == -1) return string.Empty;
        markerIdx += Constants.kMetaIdSpecialOccasion.Length;

        // Only the single character after the marker is returned; the marker must not end the id,
        // or Substring throws.
        return costumeId.Substring(markerIdx, 1);
    }

    // Filters which costumes of an intended type are 'in-game'
    // Some uses cases are for special holiday outfits who are not intended to be used all the time
    // So if you are requesting a list of character with a special holiday costume, but that holiday
    // is not active, you wouldn't want that costume attached to your character until that holiday
    // is the currently active one
    private bool EvaluateFilter(string costumeId, CharacterFilter filter)
    {
        // A missing filter accepts every costume, and costumes without the marker always pass.
        if (filter == null) return true;

        if (IsSpecialOccasionItem(costumeId))
        {
            // With no occasion, the current id is empty and never equals the one-character
            // requested id, so the costume is rejected.
            string currentOccasionId = (filter.mOccasion != null) ? filter.mOccasion.mId : string.Empty; 
            string requestedOccasionId = GetSpecialOccasionId(costumeId);

            // The compare ignores case: requested "h" and occasion id "H" compare equal, so the
            // costume passes.
            if (string.Compare(requestedOccasionId, currentOccasionId, true) != 0)
            {
                return false;
            }
        }

        return true;
    }

    public CostumeObjectMap GetPrefabsOfType(string rigId, string characterId, PrefabType prefabType, CharacterFilter filter = null)
	{        
		// Returns null rather than an empty map when prefabs were never loaded.
		if (!mIsLoaded)
		{
			return null;
		}

        global::CharacterDef.Character character = GetCharacter(rigId, characterId);

        if (character == null)
        {
            return null;
        }

		CostumeObjectMap results = new CostumeObjectMap();

        foreach(string costKey in character.Keys)
        {
            global::CharacterDef.Costume costume = character[costKey];
            // Costumes whose prefab failed to load are skipped for every type.
            if (costume.mPrefab == null) continue;

            if (prefabType == PrefabType.Model)
            {
                Dbg.Assert(filter == null, "Requesting the full object with a filter is unsupported");
                // Model returns the whole prefab for each costume, keyed by costume id.
                results.Add(costKey, costume.mPrefab);
            } 
            else
            {
                int price;
                bool entitled = EntitlementManager.Instance.IsEntitledToCostume(rigId, characterId, costKey, prefabType, out price);

                // A costume is dropped only when it is both unentitled and rejected by the filter;
                // an entitled special-occasion costume passes out of season, and an unentitled one
                // passes while its occasion is active.
                bool filtered = EvaluateFilter(costKey, filter);

                // So only during normal play procedure do we filter out special occasion items
                if (!entitled && !filtered)
                {                    
                    continue;
                }

                string expectedName = kPrefabRootName[(int)prefabType];                

                Transform prefabChild = GameUtils.GetTransformWithName(costume.mPrefab.transform, expectedName, GameUtils.StringMatch.Leading);

                // Costumes without a matching child part are left out, so the map can hold fewer
                // entries than the character has costumes.
                if (prefabChild != null)
                {
                    results.Add(costKey, prefabChild.gameObject);
                }
            }
        }

		return results;
	}

	bool mIsLoaded = false;

	string mCharacterResourceRoot = string.Empty;
	string mCharacterResourceBaseName = string.Empty;

    /// <summary>
    /// Maps rig id to CharacterList, then to Character, then to Costume; it is null until
    /// LoadCharacterCatalog runs.
    /// </summary>
    global::CharacterDef.HeroModelManifest mManifest;

    public class CharacterDefList : List<CharacterDef> { }

    public struct CharacterDef
    {
        public string mRigId;
        public string mCharId;
    }
}
