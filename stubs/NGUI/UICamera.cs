// Stand-in for NGUI's UICamera: a component on a camera that receives input, and NGUI's static input
// state: the event delegates (public fields the player raises), currentRay/currentCamera, key-down state.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public static VoidDelegate onClick;
	public static VoidDelegate onDragStart;
	public static VoidDelegate onDragEnd;
	public static BoolDelegate onPress;
	public static VectorDelegate onDrag;
	public static KeyCodeDelegate onKey;

	public static Ray currentRay;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;
	public static Vector2 lastTouchPosition;
	public static List<UICamera> list = new List<UICamera>();
	static Camera sCurrentCamera;
	static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	// The camera of the event being handled; otherwise the event camera with the highest depth.
	public static Camera currentCamera
	{
		get
		{
			if (sCurrentCamera != null) return sCurrentCamera;
			Camera best = null;
			foreach (UICamera uc in list)
			{
				Camera cam = uc != null && uc.isActiveAndEnabled ? uc.cachedCamera : null;
				if (cam != null && (best == null || cam.depth > best.depth)) best = cam;
			}
			return best != null ? best : Camera.main;
		}
		set { sCurrentCamera = value; }
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	// True only during the frame in which the key was pressed (SimulateKey).
	public static bool GetKeyDown(KeyCode key)
	{
		return sKeysDown.Contains(key);
	}

	// A key press from the player: marks the key down until the end of the next frame, then raises onKey.
	public static void SimulateKey(KeyCode key)
	{
		sKeysDown.Add(key);
		PlayerRuntime.LateTick -= ClearKeys;
		PlayerRuntime.LateTick += ClearKeys;
		if (onKey != null) onKey(selectedObject, key);
	}

	static void ClearKeys()
	{
		sKeysDown.Clear();
		PlayerRuntime.LateTick -= ClearKeys;
	}

	internal static void ResetStatics()
	{
		onClick = onDragStart = onDragEnd = null;
		onPress = null;
		onDrag = null;
		onKey = null;
		currentRay = default(Ray);
		selectedObject = hoveredObject = null;
		lastTouchPosition = Vector2.zero;
		sCurrentCamera = null;
		list.Clear();
		ClearKeys();
	}
}
