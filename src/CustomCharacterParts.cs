using UnityEngine;

// Part abstract class
// Assemble(GameObject) to Attach parts to their bones at runtime
public abstract class CustomPart
{
    /// <summary>
    /// Each part attaches itself under the instantiated base rig.
    /// </summary>
    public abstract void Assemble(GameObject parentRoot);
    protected string mPartId = string.Empty;
    protected Color mColor = Color.white;

    public CustomPart(string partId, Color color)
    {
        mPartId = partId;
        mColor = color;
    }
}

/// <summary>
/// A custom part that copies a SkinnedMeshRenderer from a separate package. These may share a bone transform with other
/// objects.  For example, the shirt may have arm parts attached to arms of the Base Rig.
/// </summary>
public class SkinnedPart : CustomPart
{
    private Mesh mMesh = null;
    private Material[] mMats = null;
    private Color mColor2 = Color.white;

    public SkinnedPart(string partId, Mesh mesh, Material[] mats, Color color1, Color color2) : base(partId, color1)
	{
        mMesh = mesh;
        mMats = mats;
        mColor2 = color2;
	}

    public override void Assemble(GameObject parentRoot)
    {
        // A def that found no mesh or materials leaves nothing to attach.
        if ( mMesh == null || mMats == null )
            return;

        GameObject partObject = new GameObject(mPartId);
        partObject.transform.parent = parentRoot.transform; // this may need to change

        // The first skinned renderer under the rig supplies the bones; without one the part object
        // is left empty.
        SkinnedMeshRenderer baseRenderer = parentRoot.GetComponentInChildren<SkinnedMeshRenderer>();
        
        if (baseRenderer == null)
        {
            Dbg.Log("No existing SkinnedMeshRenderer found on instantiated prefab. This is required for animations to work.");
            return;
        }

        SkinnedMeshRenderer newRenderer = partObject.AddComponent<SkinnedMeshRenderer>();        
        
        // We share bones to properly animated the costume together with the rig.
        newRenderer.bones = baseRenderer.bones;

        // Modify the new object to match the cached mesh/material
        newRenderer.sharedMesh = mMesh;
        // These are the prefab's shared materials; the colours below go to this renderer's own
        // copies, so other users of the prefab keep theirs.
        newRenderer.sharedMaterials = mMats;

        // assign colors
        foreach (Material mat in newRenderer.materials)
        {
            // Materials with "skin" in the name get the first colour; all others get the second.
            if (mat.name.ToLower().IndexOf("skin") != -1)
            {
                mat.color = mColor;
            }
            else
            {
                mat.color = mColor2;
            }
        }
    }
}

/// <summary>
/// A custom part that instantiates a bone prefab of this type that has its own hierarchy of children, such as a fancy hat.
/// </summary>
public class BonePart : CustomPart
{
    private GameObject mPrefab = null;
    private string mParentBoneName = string.Empty; 

    public BonePart(string partId, GameObject prefab, string parentBoneName, Color color) : base (partId, color)
    {        
        mPrefab = prefab;
        mParentBoneName = parentBoneName;
    }

    public override void Assemble(GameObject parentRoot)
    {
        if (mPrefab == null)
            return;

        // Check first if the transform already has a bone with the id in its hierarchy
        Transform bone = null;
        
        // See if this part has a specific bone in mind first
        if (!string.IsNullOrEmpty(mParentBoneName))
        {
            // The named parent bone is tried first; an older copy of this part found below
            // overrides it.
            bone = GameUtils.GetTransformWithName(parentRoot.transform, mParentBoneName, GameUtils.StringMatch.Leading);
        }

        Transform oldBone = GameUtils.GetTransformWithName(parentRoot.transform, mPartId, GameUtils.StringMatch.Leading);
        if (oldBone != null)
        {
            // Replacing an earlier copy reuses its parent bone, so the new part takes its place.
            bone = oldBone.parent;// we will have to spawn a new part underneath this hierarchy            
            Object.Destroy(oldBone.gameObject);// destroy alreayd existing part
        }
        
        GameObject part = Object.Instantiate(mPrefab);
        AssignColor(part);

        // if we found a bone, attach the part to it.
        if (bone != null)
        {            
            part.transform.parent = bone;
        }

        // Zeroes the local transform after parenting so the part sits at the bone's origin.
        GameUtils.ResetTransform(part.transform, false);
    }

    private void AssignColor(GameObject obj)
    {
        MeshRenderer render = obj.GetComponent<MeshRenderer>();
        if (render != null)
        {
            // Reading material gives this part its own copy, so only this instance is coloured.
            render.material.color = mColor;
        }
    }
}
