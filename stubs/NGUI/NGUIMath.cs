// Stand-in for NGUI's NGUIMath: colours packed as 0xRRGGBBAA, and placing a UI object over a world object.
using UnityEngine;

public static class NGUIMath
{
	public static Color HexToColor(uint val)
	{
		return new Color(((val >> 24) & 0xFF) / 255f, ((val >> 16) & 0xFF) / 255f, ((val >> 8) & 0xFF) / 255f, (val & 0xFF) / 255f);
	}

	public static int ColorToInt(Color c)
	{
		return (Channel(c.r) << 24) | (Channel(c.g) << 16) | (Channel(c.b) << 8) | Channel(c.a);
	}

	static int Channel(float v)
	{
		return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
	}

	// Moves trans (seen by the UI camera) to where target appears through the main camera.
	public static void OverlayPosition(Transform trans, Transform target)
	{
		Camera worldCam = Camera.main;
		Camera uiCam = UICamera.currentCamera;
		Vector3 pos = target.position;
		if (worldCam != null && uiCam != null && worldCam != uiCam)
			pos = uiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(pos));
		Transform parent = trans.parent;
		trans.localPosition = parent != null ? parent.InverseTransformPoint(pos) : pos;
	}
}
