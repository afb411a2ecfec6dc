using UnityEngine;
using static Game;

public class EntitlementManager
{
    EntitlementManager() {}

    static EntitlementManager sInstance = null;

	//returns char used to determine entitlement causes (see: Constants.kMetaIdEntitlement )
	public char GetPrefabTypeId(CharacterCatalog.PrefabType prefabType)
	{
		// The character is appended to costume keys so head, hair and body of one costume each get
		// their own saved value.
		switch(prefabType)
		{
			case CharacterCatalog.PrefabType.Hair			: return 'h';
			case CharacterCatalog.PrefabType.Head			: return 'f';
			case CharacterCatalog.PrefabType.Body			: return 'b';
			case CharacterCatalog.PrefabType.Model			: Dbg.Assert(false, "Why are we saving a model in entitlement? Save as character key instead"); return 'm';		
		}

		Dbg.Assert(false, "Not a prefab type");
		return 'x';
	}

	string GetCharacterKey(string rigId, string characterId)
	{
		//trim down
		int entitlementCheckIdx = characterId.IndexOf(Constants.kMetaIdEntitlement);
		// The key is cut at the marker, so a price change in the id keeps the same key: rig "r1"
		// and character "bob" plus marker and price give "r1.bob".
		string charIdTrimmed = (entitlementCheckIdx != -1) ? characterId.Substring(0, entitlementCheckIdx) : characterId;

		return rigId + '.' + charIdTrimmed;
	}

    string GetCostumeKey(string rigId, string characterId, string costumeId, CharacterCatalog.PrefabType prefabType)
    {
		//trim down
		int entitlementCheckIdx = costumeId.IndexOf(Constants.kMetaIdEntitlement);
		string costumeIdTrimmed = (entitlementCheckIdx != -1) ? costumeId.Substring(0, entitlementCheckIdx) : costumeId;

		// Example: "r1.bob.red.h" for the hair part of costume "red".
		return GetCharacterKey(rigId, characterId) + '.' + costumeIdTrimmed + '.' + GetPrefabTypeId(prefabType);
    }

    bool IsUnlockable(string id)
    {
        return id.Contains(Constants.kMetaIdEntitlement);
    }

    int GetPrice(string id)
    {
        int markerIdx = id.IndexOf(Constants.kMetaIdEntitlement);
        //notice in the case of EtMarker we offset 2 characters instead of just 1 paste this first character
        markerIdx = markerIdx + 2;

        int priceDigits = id.Count() - markerIdx;
        string priceString = id.Substring(markerIdx, priceDigits);

        int price = 0;
        if (int.TryParse(priceString, out price))
        {
            return price;
        }

        return 0;
    }

    bool IsCurrentPriceDifferent(string key, int prefabPrice)
    {
        // Stored values mean: positive is the unpaid price, 0 is purchased.
        bool hasEntitlement = PlayerPrefs.HasKey(key);
        if (hasEntitlement)
        {
            int value = PlayerPrefs.GetInt(key);

            //alright we have something stored, but is it the same price as what this prefab has?
            if (value > 0 &&
                prefabPrice != value)
            {
                return true;
            }
        }

        return false;
    }

    public void SaveCharacterEntitlementState(string rigId, string characterId, bool reset = false)
    {
        bool isEtUnlockable = IsUnlockable(characterId);
        if (isEtUnlockable)
        {
            int prefabPrice = GetPrice(characterId);

            string entitlementKey = GetCharacterKey(rigId, characterId);            

            bool hasEntitlement = PlayerPrefs.HasKey(entitlementKey);
            bool hasDifferentPrice = IsCurrentPriceDifferent(entitlementKey, prefabPrice);
            
            //investiage the version of this entitlement
            if (!hasEntitlement ||                      //doesn't have any entitlement for this item
                hasDifferentPrice ||                    //has a different price then the current prefab price
                reset == true)                          //we are requesting a reset     
            {
                //reset is a way to clobber older saved price settings
                PlayerPrefs.SetInt(entitlementKey, prefabPrice);
            }
        }
    }

    public void SaveCostumeEntitlementState(string rigId, string characterId, string costumeId, string prefabObjectName, CharacterCatalog.PrefabType prefabType, bool reset = false)
    {
        // Both the costume id and the part object's name must carry the marker; the price is read
        // from the object name.
        bool isEtUnlockable = IsUnlockable(costumeId) && IsUnlockable(prefabObjectName);
        if (isEtUnlockable)
        {
            int prefabPrice = GetPrice(prefabObjectName);

            string entitlementKey = GetCostumeKey(rigId, characterId, costumeId, prefabType);            

            bool hasEntitlement = PlayerPrefs.HasKey(entitlementKey);
            bool hasDifferentPrice = IsCurrentPriceDifferent(entitlementKey, prefabPrice);
            
            //investiage the version of this entitlement
            if (!hasEntitlement ||                      //doesn't have any entitlement for this item
                hasDifferentPrice ||                    //has a different price then the current prefab price
                reset == true)                          //we are requesting a reset            
            {
                //reset is a way to clobber older saved price settings
                PlayerPrefs.SetInt(entitlementKey, prefabPrice);
            }
        }
    }

    public bool IsEntitledToCharacter(string rigId, string characterId, out int value)
    {
        value = 0;

        bool isEtUnlockable = IsUnlockable(characterId);
        // Ids without the marker are always free, and so is a marked id whose state was never
        // saved.
        if (!isEtUnlockable) return true;

        string entitlementKey = GetCharacterKey(rigId, characterId);
        if (!PlayerPrefs.HasKey(entitlementKey)) return true;

        // has key, but doesn't have enough entitlement for access
        value = PlayerPrefs.GetInt(entitlementKey);

        //latest value of 0 is received from the notice payment
        return (value == 0);
    }

    public void AllowEntitlementToCharacter(string rigId, string characterId)
    {
        bool isEtUnlockable = IsUnlockable(characterId);
        if (!isEtUnlockable) return;

		string entitlementKey = GetCharacterKey(rigId, characterId);
        // Nothing to unlock until SaveCharacterEntitlementState has written a key.
        if (!PlayerPrefs.HasKey(entitlementKey)) return;

        
        Messenger.Publish(new AnalyticsMessage("CHARSEL", "BUYCHAR", entitlementKey));

        //notice in the case of EtChar we just set the value to 0 indicating valid key is now in postion
        PlayerPrefs.SetInt(entitlementKey, 0);
        // Flushes immediately so the purchase survives an unexpected exit.
        PlayerPrefs.Save();
    }

    public bool IsEntitledToCostume(string rigId, string characterId, string costumeId, CharacterCatalog.PrefabType prefabType, out int value)
    {
		value = 0;

        bool isEtUnlockable = IsUnlockable(costumeId);
        if (!isEtUnlockable) return true;

        string entitlementKey = GetCostumeKey(rigId, characterId, costumeId, prefabType);
        if (!PlayerPrefs.HasKey(entitlementKey)) return true;

        // has key, but doesn't have enough entitlement for access
        value = PlayerPrefs.GetInt(entitlementKey);

        //latest value of 0 is received from the notice payment
        return (value == 0);
    }

    public void AllowEntitlementToCostume(string rigId, string characterId, string costumeId, CharacterCatalog.PrefabType prefabType)
    {
        bool isEtUnlockable = IsUnlockable(costumeId);
        if (!isEtUnlockable) return;

        string entitlementKey = GetCostumeKey(rigId, characterId, costumeId, prefabType);
        // Same rule as characters: no saved key means nothing to unlock.
        if (!PlayerPrefs.HasKey(entitlementKey)) return;


        Messenger.Publish(new AnalyticsMessage("CHARSEL", "BUYCOST", entitlementKey));

        //notice in the case of EtCost we just set the value to 0, presuming 0 is treated as "enough" due to existence of this key
        PlayerPrefs.SetInt(entitlementKey, 0);
        PlayerPrefs.Save();
    }

    public static EntitlementManager Instance
    {
        get
        {
            // Created on first access and kept for the process lifetime.
            if (sInstance == null)
            {
                sInstance = new EntitlementManager();
            }
            return sInstance;
        }
    }
}
