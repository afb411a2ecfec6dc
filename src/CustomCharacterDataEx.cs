using UnityEngine;

/// <summary>
/// Adds hair, skin and costume colours, white by default, to the base character data. GetString
/// joins rig, character, body, hair and head ids with dots.
/// </summary>
public class CustomCharacterDataEx : CustomCharacterData
{
    // specific data for customize persistance
    public Color mHairColor = Color.white;
    public Color mSkinColor = Color.white;
    public Color mCostumeColor = Color.white;

    // covert from base
    public CustomCharacterDataEx(CustomCharacterData data) 
    {
        // Only the unlock flag and the ids are copied here; the colours stay white.
        mUnlocked = data.mUnlocked;
        mRigId = data.mRigId;
        mCharacterId = data.mCharacterId;        
        mBodyCostumeId = data.mBodyCostumeId;
        mHairCostumeId = data.mHairCostumeId;
        mHeadCostumeId = data.mHeadCostumeId;
    }

    public CustomCharacterDataEx(string rigId, string charId)
    {
        mRigId = rigId;
        mCharacterId = charId;
    }

    /// <summary>
    /// Parameters come in the order body, head, hair, while GetString writes hair before head.
    /// </summary>
    public CustomCharacterDataEx(string rigId, string charId, string body, string head, string hair)
    {
        mRigId = rigId;
        mCharacterId = charId;
        mBodyCostumeId = body;
        mHairCostumeId = hair;
        mHeadCostumeId = head;               
    }

    public string GetString()
    {
        return mRigId + "." + mCharacterId + "." + mBodyCostumeId + "." + mHairCostumeId + "." + mHeadCostumeId;
    }	
}
