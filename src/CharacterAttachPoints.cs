/*
 * Maps integer ids to bone transforms. AttachPointDef names a bone, and AttachPoint holds the
 * Transform found for it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AttachPointDef
{
	public int mId = 0;
	public string mBoneName = string.Empty;
	
	public AttachPointDef (int id, string boneName)
	{
		mId = id;
		mBoneName = boneName;
	}
}

public class AttachPoint
{
	public int mId = 0;
	public Transform mBone;
}

public class CharacterAttachPoints
{
	private Dictionary<int, Transform> mAttachPts = new Dictionary<int, Transform>();
	
	/// <summary>
	/// Dictionary.Add throws on a repeated id, and Get throws on an unknown one.
	/// </summary>
	public void Register(AttachPoint attachPoint)
	{
		mAttachPts.Add(attachPoint.mId, attachPoint.mBone);
	}
	
	public Transform Get(int id)
	{
		return mAttachPts[id];
	}
}
