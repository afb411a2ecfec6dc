/*
 * On start, if the current occasion is of the Halloween type, places twenty pumpkin instances as
 * static children of this object. Each position is resampled until it sits more than 1.2 units,
 * measured on the XZ plane, from every existing child. Each pumpkin is then rotated using the
 * direction toward the world origin. After the first frame ends, any stored shadow settings are
 * republished through the messenger.
 */
using UnityEngine;
using System.Collections;
using static Game;

public class Decorations : MonoBehaviour
{
	void Start () 
	{
		Occasion cur_occ=OccasionManager.Instance.GetCurrentOccasion();
		if (cur_occ != null && cur_occ.IsOfType(Constants.kOccasionIdHalloween))
		{
			CreatePumpkins();
		}
		StartCoroutine("UpdateShadows");
	}

	IEnumerator UpdateShadows()
	{
		yield return new WaitForEndOfFrame();

		ShadowSettings shadow_settings = Persistence.Instance.GetShadowSettings();
		if (shadow_settings != null)
		{
			Messenger.Publish(new ShadowSettingsChangeMessage(shadow_settings));
		}
	}
	
	bool IntersectsPumpkin(Vector3 position, float radius)
	{
		int num_children = transform.childCount;
		float rad2=radius*radius;
		for(int i=0;i<num_children;i++)
		{
			Transform t=transform.GetChild(i);
			// Height is ignored: children at (0,5,0) and (1,0,0) give sqrMagnitude 1, which is
			// within a radius of 1.2 (1.44).
			Vector2 diff=new Vector2(t.position.x, t.position.z) - new Vector2(position.x, position.z);
			if(diff.sqrMagnitude<=rad2)
			{
				return true;
			}
		}
		return false;
	}
	
	void CreatePumpkins()
	{
		GameObject pumpkin_prefab=Resources.Load("models/env/halloween/pumpkin") as GameObject; 
		// If the resource fails to load, no pumpkins are created.
		if(pumpkin_prefab==null)return;
		int pumpkinCount=20;
		for(int i=0;i<pumpkinCount;i++)
		{
			CreatePumpkin(pumpkin_prefab);
		}
	}
	
	void CreatePumpkin(GameObject prefabDeco)
	{
		Vector3 point=Vector3.zero;
		do
		{
			point=GameUtils.RandomPolarExterior(1.6f, 8f);
		} while(IntersectsPumpkin(point, 1.2f));
		GameObject pumpkin=Instantiate(prefabDeco);
		pumpkin.isStatic=true;
		pumpkin.transform.parent=transform;
		pumpkin.transform.position=point;
		// Negating the world position gives the direction from the pumpkin toward the origin.
		Vector3 direction=(-point);
		Quaternion rot=GameUtils.GetRotationQuaternionForDirection(direction);
		pumpkin.transform.localRotation=rot;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
