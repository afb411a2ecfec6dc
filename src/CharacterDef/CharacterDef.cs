/*
 * A Character maps costume ids to Costume entries; CharacterList maps character ids to Characters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CharacterDef
{      
    // just store the clothes..
    public class Costume
    {
        public GameObject mPrefab;
    }

    public class Character : Dictionary<string, Costume> { }

    public class CharacterList : Dictionary<string, Character> { }
}
