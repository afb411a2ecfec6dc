using UnityEngine;

/// <summary>
/// Abstract base class for custom parts and their associated material index.
/// </summary>
public abstract class CustomPartDef
{
    protected string mPartId = string.Empty;
    protected Color mColor = Color.white;

    private string mFilename = string.Empty;
    protected abstract CustomPart Collect(GameObject prefab);

    public CustomPartDef(string filename, string partId, Color color)
    {
        // try to parse the filename for an indexer
        mFilename = filename;
        // Filenames must hold a bracket tag and a dot; if any is missing the constructor returns
        // early and PartId stays empty.
        int tagStart = filename.IndexOf("[");
        if (tagStart == -1)
            return;
        int tagEnd = filename.IndexOf("]");
        if (tagEnd == -1)
            return;
        int extStart = filename.IndexOf(".");
        if (extStart == -1)
            return;
        Dbg.Assert(tagStart > 0, "Bracket cannot be the first character in the filename");
        // Expected order is a name, then "[", then ".", then "]".
        Dbg.Assert(tagStart < extStart && extStart < tagEnd, "Filename format is incorrect.");

        mPartId = partId;
        mColor = color;
    }

    public CustomPart Load()
    {
        GameObject prefab = Resources.Load(mFilename) as GameObject;

        // A path that loads no prefab gives no part, which the assembler skips.
        if (prefab == null)
            return null;
        return Collect(prefab);
    }

    public string PartId
    {
        get { return mPartId; }
    }
}

/// <summary>
/// Handles bone prefabs with mesh renderers on them.
/// </summary>
public class BonePartDef : CustomPartDef
{   
    public BonePartDef(string filename, string partId, Color color) : base(filename, partId, color) { }

    protected override CustomPart Collect(GameObject prefab)
    {        
        Transform part = GameUtils.GetTransformWithName(prefab.transform, mPartId, GameUtils.StringMatch.Leading);
        // No matching child, or an empty id (which matches the parentless root), gives no part.
        if (part == null || part.parent == null)
            return null;
        // The part's parent bone name is stored so BonePart can reattach it on the new rig.
        return new BonePart(mPartId, part.gameObject, part.parent.name, mColor);
    }
}


/// <summary>
/// Skinned part def references a Skinned prefab.  The main prefab for any part should be a skinned mesh prefab.  That way the
/// part can be splayed across a different rig from its original.  Costumes have an attached base rig that can be modified
/// with slapping on fancy hats and capes.
/// </summary>
public class SkinnedPartDef : CustomPartDef
{
    Color mColor2 = Color.white;

    public SkinnedPartDef(string filename, string partId, Color color1, Color color2) : base(filename, partId, color1)
    {
        mColor2 = color2;
    }

    protected override CustomPart Collect(GameObject prefab)
    {
        SkinnedPart skinnedPart = null;

        // Returns null when no matching object or no skinned renderer is found; the assembler
        // skips null parts.
        Transform costumeTransform = GameUtils.GetTransformWithName(prefab.transform, mPartId, GameUtils.StringMatch.Leading);
        if (costumeTransform != null)
        {
            SkinnedMeshRenderer skinnedRenderer = costumeTransform.GetComponent<SkinnedMeshRenderer>();
            if (skinnedRenderer != null)
            {                
                skinnedPart = new SkinnedPart(mPartId, skinnedRenderer.sharedMesh, skinnedRenderer.sharedMaterials, mColor, mColor2);
            }
            else
            {
                Dbg.Log("ERROR: No skinned mesh renderer found to retrieve mesh and material from.");
            }
        }

        return skinnedPart;
    }
}
