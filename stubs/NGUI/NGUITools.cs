// Stand-in for NGUI's NGUITools: add a prefab copy under a parent, (de)activate, test activity,
// destroy at once from the hierarchy, and a camera's view corners in world space.
using UnityEngine;

public static class NGUITools
{
	// Instantiates the prefab under parent with an identity local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	// Detaches a GameObject from its parent right away, so it is gone from the hierarchy before the
	// end-of-frame destroy.
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is Transform) obj = ((Transform)obj).gameObject;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	// Bottom-left, top-left, top-right, bottom-right of the camera's view, halfway between its clip planes.
	public static Vector3[] GetWorldCorners(Camera cam)
	{
		float depth = (cam.nearClipPlane + cam.farClipPlane) * 0.5f;
		float halfH = cam.orthographic ? cam.orthographicSize : depth * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float halfW = halfH * cam.aspect;
		Transform t = cam.transform;
		Quaternion rot = t.rotation;
		Vector3 pos = t.position;
		return new Vector3[] { pos + rot * new Vector3(-halfW, -halfH, depth), pos + rot * new Vector3(-halfW, halfH, depth),
			pos + rot * new Vector3(halfW, halfH, depth), pos + rot * new Vector3(halfW, -halfH, depth) };
	}

	public static Vector3[] GetWorldCorners(UIWidget widget)
	{
		return widget.worldCorners;
	}
}
