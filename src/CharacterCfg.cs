/*
 * Saves each character's look in the characters.cfg configuration under the key rigId.characterId.
 * The value is six dot-joined fields: hair id, hair colour, head id, skin colour, body id and
 * costume colour, with colours written as hex. Encode and Decode are inverses only while no id
 * contains a dot, since Decode splits on every dot. GetParams returns null when nothing is stored.
 */
using System;
using UnityEngine;

public class CharacterCfg : Configuration 
{
    public class Params
    {
        public string mHairId;
        public string mHeadId;
        public string mBodyId;

        public Color mHairColor;
        public Color mSkinColor;
        public Color mCostumeColor;

        public Params()
        {
        }

        public Params(CustomCharacterDataEx data)
        {
            mHairId = data.mHairCostumeId;
            mHeadId = data.mHeadCostumeId;
            mBodyId = data.mBodyCostumeId;

            mHairColor = data.mHairColor;
            mSkinColor = data.mSkinColor;
            mCostumeColor = data.mCostumeColor;                
        }

        private string ColorToHex(Color color)
        {
            return NGUIMath.ColorToInt(color).ToString("X");
        }

        private UInt32 HexToInt(string hex)
        {           
            // Parses hex digits with no prefix; text that is not hex throws FormatException.
            return UInt32.Parse(hex, System.Globalization.NumberStyles.HexNumber);            
        }

        public string Encode()
        {            
            return mHairId + "." 
                + ColorToHex(mHairColor) + "."
                + mHeadId + "."
                + ColorToHex(mSkinColor) + "."
                + mBodyId + "."
                + ColorToHex(mCostumeColor);
        }

        public void Decode(string code)
        {
            // Fields are read by position: even indices are ids and odd indices are colours. A
            // code with fewer than six parts makes the indexing below throw.
            string[] splits = code.Split(new char[] { '.' });
            Dbg.Assert(splits.Count() == 6, "Expected 6 entries in params");
            this.mHairId = splits[0];
            this.mHeadId = splits[2];
            this.mBodyId = splits[4];

            UInt32 hairColorHex = HexToInt(splits[1]);
            UInt32 skinColorHex = HexToInt(splits[3]);
            UInt32 costumeColorHex = HexToInt(splits[5]);

            this.mHairColor = NGUIMath.HexToColor(hairColorHex);
            this.mSkinColor = NGUIMath.HexToColor(skinColorHex);
            this.mCostumeColor = NGUIMath.HexToColor(costumeColorHex);
        }
    }

    public CharacterCfg() : base("characters.cfg")
    {
        SetValue("version", 1);
    }

    private string GenerateKeyString(string rigId, string characterId)
    {
        // For rig "r1" and character "c2", the key is "r1.c2".
        return rigId + "." + characterId;
    }

    /// <summary>
    ///  use rig id and character id to store values in the config
    /// </summary>
    public void SetParams(string rigId, string characterId, Params parameters)
    {   
        string paramsString = parameters.Encode();

        string key = GenerateKeyString(rigId, characterId);
        //set the string param in the value
        SetValue(key, paramsString);
    }

    public Params GetParams(string rigId, string characterId)
    {
        string key = GenerateKeyString(rigId, characterId);

        string paramsString = GetValueString(key);
        // An empty stored string is treated as no saved look, and null goes back to the caller.
        if (paramsString == string.Empty)
        {
            return null;
        }

        Params parameters = new Params();
        parameters.Decode(paramsString); 
        return parameters;
    }
}
