// Stand-in for NGUI's UIColorPicker: holds the picked (opaque) colour; Select picks one and runs
// onChange with UIColorPicker.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIColorPicker : MonoBehaviour
{
	public static UIColorPicker current;

	public Color value = Color.white;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void Select(Color c)
	{
		c.a = 1f;
		value = c;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}
