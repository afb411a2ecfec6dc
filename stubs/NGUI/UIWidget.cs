// Stand-in for NGUI's UIWidget: a rectangle with colour/alpha, size, depth and pivot; anchored edges follow their targets each frame.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	// Pivot as a fraction of the size, measured from the bottom-left corner.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 p = pivotOffset;
			float x0 = -p.x * mWidth, y0 = -p.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public virtual void MarkAsChanged() { }

	protected virtual void Update()
	{
		if (isAnchored) UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		Vector2 p = pivotOffset;
		Vector3 lp = transform.localPosition;
		float x0 = lp.x - p.x * mWidth, y0 = lp.y - p.y * mHeight;
		float x1 = Edge(rightAnchor, x0 + mWidth, true), y1 = Edge(topAnchor, y0 + mHeight, false);
		x0 = Edge(leftAnchor, x0, true);
		y0 = Edge(bottomAnchor, y0, false);
		width = Mathf.RoundToInt(x1 - x0);
		height = Mathf.RoundToInt(y1 - y0);
		transform.localPosition = new Vector3(x0 + p.x * mWidth, y0 + p.y * mHeight, lp.z);
	}

	// The anchored edge in this widget's parent space, or the current value when the edge is free.
	float Edge(AnchorPoint a, float current, bool horizontal)
	{
		if (a.target == null) return current;
		UIWidget w = a.target.GetComponent<UIWidget>();
		float lo = 0f, size = 0f;
		if (w != null)
		{
			Vector2 wp = w.pivotOffset;
			size = horizontal ? w.width : w.height;
			lo = -(horizontal ? wp.x : wp.y) * size;
		}
		float v = lo + size * a.relative + a.absolute;
		Vector3 world = a.target.TransformPoint(horizontal ? new Vector3(v, 0f, 0f) : new Vector3(0f, v, 0f));
		Vector3 local = transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
		return horizontal ? local.x : local.y;
	}
}
