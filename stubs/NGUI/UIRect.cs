// Stand-in for NGUI's UIRect: base of widgets; holds the four edge anchors and an abstract alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}
}
