// Stand-in for NGUI's input processing (what UICamera does with a real touch or key): the console player
// calls these to click, slide, pick a colour, press a key or send touch/drag events.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUIPlayer
{
	// A click on go: nothing when go is inactive or has a disabled UIButton; otherwise every component's
	// OnClick() runs (a UIButton runs its onClick list, a UIToggle flips and runs onChange).
	// Returns false when nothing was clickable.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return false;
		bool clicked = false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			MethodInfo m = EventDelegate.FindMethod(mb.GetType(), "OnClick", true);
			if (m == null) continue;
			clicked = true;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		if (clicked && UICamera.onClick != null) UICamera.onClick(go);
		return clicked;
	}

	public static bool IsDisabled(GameObject go)
	{
		foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return true;
		return false;
	}

	// Sets the slider (or progress bar) on go or below it to v (0..1); onChange runs if it changed.
	public static bool Slide(GameObject go, float v)
	{
		UIProgressBar bar = go != null ? go.GetComponentInChildren<UIProgressBar>() : null;
		if (bar == null || !go.activeInHierarchy) return false;
		bar.value = v;
		return true;
	}

	// Picks colour c on the colour picker on go or below it (its value changes and onChange runs).
	public static bool PickColor(GameObject go, Color c)
	{
		UIColorPicker picker = go != null ? go.GetComponentInChildren<UIColorPicker>() : null;
		if (picker == null || !go.activeInHierarchy) return false;
		picker.Select(c);
		return true;
	}

	public static void Key(KeyCode key)
	{
		UICamera.SimulateKey(key);
	}

	// Touch events: go is the object under the finger, ray the ray from cam through the touch point.
	public static void Press(GameObject go, bool pressed, Ray ray, Camera cam = null)
	{
		Begin(go, ray, cam);
		try { if (UICamera.onPress != null) UICamera.onPress(go, pressed); }
		finally { UICamera.currentCamera = null; }
	}

	public static void DragStart(GameObject go, Ray ray, Camera cam = null)
	{
		Begin(go, ray, cam);
		try { if (UICamera.onDragStart != null) UICamera.onDragStart(go); }
		finally { UICamera.currentCamera = null; }
	}

	public static void Drag(GameObject go, Vector2 delta, Ray ray, Camera cam = null)
	{
		Begin(go, ray, cam);
		UICamera.lastTouchPosition += delta;
		try { if (UICamera.onDrag != null) UICamera.onDrag(go, delta); }
		finally { UICamera.currentCamera = null; }
	}

	public static void DragEnd(GameObject go, Ray ray, Camera cam = null)
	{
		Begin(go, ray, cam);
		try { if (UICamera.onDragEnd != null) UICamera.onDragEnd(go); }
		finally { UICamera.currentCamera = null; }
	}

	static void Begin(GameObject go, Ray ray, Camera cam)
	{
		UICamera.currentRay = ray;
		UICamera.currentCamera = cam;
		UICamera.hoveredObject = go;
	}

	// Clears NGUI's static state (events, key state, currents, camera list) between runs.
	public static void Reset()
	{
		UICamera.ResetStatics();
		UIToggle.ResetStatics();
		UIButton.current = null;
		UIProgressBar.current = null;
		UIColorPicker.current = null;
		UITweener.current = null;
	}
}
