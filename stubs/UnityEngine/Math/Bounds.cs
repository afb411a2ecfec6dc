// Stand-in for the Unity engine's Bounds (UnityEngine): an axis-aligned box (center and extents).
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 mCenter;
        Vector3 mExtents;

        public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
        public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
        public Vector3 min { get { return mCenter - mExtents; } }
        public Vector3 max { get { return mCenter + mExtents; } }

        public void SetMinMax(Vector3 min, Vector3 max) { mExtents = (max - min) * 0.5f; mCenter = min + mExtents; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
    }
}
