using UnityEngine;

public class CostumePanel : BasePanel
{
	// Use this for initialization
	void Start()
	{
		UIWidget widget = gameObject.GetComponentInChildren<UIWidget>();
		// Needs a UIWidget child and a parent transform, or this throws.
		FitWidgetToParent(widget, transform.parent.gameObject);
	}

	public void OnCycleLeft()
	{
		Dbg.Log("Cycle Left");
	}
	
	public void OnCycleRight()
	{
		Dbg.Log("Cycle Right");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
