// Stand-in for NGUI's UIProgressBar: a value clamped to 0..1; a change runs onChange with current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}
