// Stand-in for NGUI's UIButton: runs its onClick list when clicked while enabled; tints its target
// widget with defaultColor (or disabledColor while disabled).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;
	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] bool mInitDone;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; if (!value) Init(); ApplyColor(); }
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; ApplyColor(); }
	}

	UIWidget targetWidget
	{
		get { GameObject go = tweenTarget != null ? tweenTarget : gameObject; return go.GetComponent<UIWidget>(); }
	}

	// The default colour starts as the target widget's colour, read the first time it is needed.
	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = targetWidget;
		if (w != null) mDefaultColor = w.color;
	}

	protected virtual void Awake() { Init(); }

	void ApplyColor()
	{
		UIWidget w = targetWidget;
		if (w != null) w.color = isEnabled ? mDefaultColor : disabledColor;
	}

	// Called by a click (NGUIPlayer.Click, or SendMessage("OnClick")).
	protected virtual void OnClick()
	{
		if (!isEnabled || current != null) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
