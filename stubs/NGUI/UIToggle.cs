// Stand-in for NGUI's UIToggle: an on/off value (startsActive before Start), optional group of
// exclusive toggles, onChange run with UIToggle.current set; a click flips it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> sActive = new List<UIToggle>();

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	protected virtual void OnEnable() { if (!sActive.Contains(this)) sActive.Add(this); }
	protected virtual void OnDisable() { sActive.Remove(this); }

	// The first state is applied in Start, and onChange runs for it.
	protected virtual void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle other in sActive.ToArray())
				if (other != this && other != null && other.group == group) other.Set(false, notify);
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (!notify || current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	internal static void ResetStatics() { current = null; sActive.Clear(); }
}
