using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Creates a character with customized parts.  A base rig is used to retain bone compatibility among the different
/// parts.  This base rig has no mesh attached.
/// </summary>
public class CustomCharacterAssembler
{
    private CustomCharacter mCustomChar;
    private List<CustomPart> mParts = new List<CustomPart>();

    /// <summary>
    /// Parts are loaded from their files here; Create then attaches them, so Collect must be called
    /// first.
    /// </summary>
    public void Collect(CustomCharacter customChar)
    {
        mCustomChar = customChar;
        Dictionary<string, CustomPartDef> parts = customChar.Get();
        foreach (string id in parts.Keys)
        {
            CustomPart part = parts[id].Load();
            if (part != null)
            {
                // mParts is never cleared, so calling Collect twice attaches every part twice.
                mParts.Add(part);
            }
        }
    }

    public GameObject Create(Transform parentTransform)
    {        
        GameObject baseModel = CreateBaseRig(parentTransform);
        Assemble(baseModel);
        return baseModel;
    }

    public CharacterAttachPoints CreateAttachPoints(GameObject modelObject)
    {
        CharacterAttachPoints attachPoints = new CharacterAttachPoints();
        foreach (AttachPointDef attachPointDef in mCustomChar.mAttachmentDefs)
        {
            AttachPoint attachPoint = new AttachPoint();
            attachPoint.mId = attachPointDef.mId;
            // Exact name match; a missing bone is registered as null, not skipped.
            attachPoint.mBone = GameUtils.GetTransformWithName(modelObject.transform, attachPointDef.mBoneName, GameUtils.StringMatch.Exact);

            attachPoints.Register(attachPoint);
        }
        return attachPoints;
    }

    private GameObject CreateBaseRig(Transform parentTransform)
    {
        // load a base character rig
        GameObject baseModel = Resources.Load(mCustomChar.mBaseRigResource) as GameObject;

        // if the prefab is valid, instantiate it
        if (baseModel != null)
        {
            GameObject baseRigModel = Object.Instantiate(baseModel);
            baseRigModel.transform.parent = parentTransform;
            return baseRigModel; // the base character model we will assemble custom parts on
        }
        // A missing base rig resource returns null, and Assemble passes it on to every part.
        return null;
    }

    private void Assemble(GameObject parentRoot)
    {
        // add any new custom parts
        foreach (CustomPart part in mParts)
        {
            part.Assemble(parentRoot);
        }
    }
}
