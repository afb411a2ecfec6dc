/*
 * Holds a base rig resource path, attach point definitions and part definitions keyed by PartId.
 * CustomCharacterAssembler reads these to build a model.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data container class holds accessories for a custom character.
/// </summary>
public class CustomCharacter
{        
    public GameObject mPrefab = null;
    public string mBaseRigResource = string.Empty;

    private Dictionary<string, CustomPartDef> mParts = new Dictionary<string, CustomPartDef>();
    public List<AttachPointDef> mAttachmentDefs = new List<AttachPointDef>();

    public CustomCharacter(string baseRigResource)
    {
        mBaseRigResource = baseRigResource;
    }

    /// <summary>
    /// A second part with the same PartId makes Dictionary.Add throw.
    /// </summary>
    public void Add(CustomPartDef part)
    {
        mParts.Add(part.PartId, part);
    }
    
    /// <summary>
    /// Returns the live dictionary, so callers' edits change this character.
    /// </summary>
    public Dictionary<string, CustomPartDef> Get()
    {
        return mParts;
    }
}
