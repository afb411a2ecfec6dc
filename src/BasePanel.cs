/*
 * Gives panels two setup helpers. FitWidgetToParent stretches a widget to fill a parent. Init
 * looks up the scene objects named RTTCamera and RTTOrigin and the nearest CharacterMenu above the
 * panel, and shows the camera's target texture on the panel's first child UITexture. Unity does
 * not call Init by itself.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{
	protected Camera mRTTCamera;
	protected Transform mRTTOrigin;
	protected CharacterMenu mCharacterMenu;

	protected void FitWidgetToParent(UIWidget widget, GameObject parent)
	{
		// Relative 1 on top and right and 0 on bottom and left pin each edge to the matching
		// parent edge. Absolute 0 adds no inset, so the widget covers the parent exactly.
		widget.topAnchor.target = parent.transform;
		widget.topAnchor.relative = 1;
		widget.topAnchor.absolute = 0;
		widget.bottomAnchor.target = parent.transform;
		widget.bottomAnchor.relative = 0;
		widget.bottomAnchor.absolute = 0;
		widget.leftAnchor.target = parent.transform;
		widget.leftAnchor.relative = 0;
		widget.leftAnchor.absolute = 0;
		widget.rightAnchor.target = parent.transform;
		widget.rightAnchor.relative = 1;
		widget.rightAnchor.absolute = 0;
	}

	protected void Init()
	{
		LinkRenderTexture();
		InitOrigin();

		// Get a reference to our CharacterMenu object
		mCharacterMenu = gameObject.GetComponentInParent<CharacterMenu>();
	}

	private void LinkRenderTexture()
	{
		GameObject go = GameObject.Find("RTTCamera");
		// Without an RTTCamera object, mRTTCamera stays null and no texture is assigned.
		if(go != null)
		{
			mRTTCamera = go.GetComponent<Camera>();

			UITexture tex = gameObject.GetComponentInChildren<UITexture>();
			if(tex != null)
			{
				tex.mainTexture = mRTTCamera.targetTexture;
			}
		}
	}

	private void InitOrigin()
	{
		GameObject go = GameObject.Find("RTTOrigin");
		if(go != null)
		{
			mRTTOrigin = go.transform;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
