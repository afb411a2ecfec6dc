// Stand-in for the Unity engine's BoxCollider (UnityEngine): a box (center, size) in the object's local space.
// Like Unity, a box added to an object with a mesh takes the mesh's bounds unless its size was set.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 mCenter = Vector3.zero;
        Vector3 mSize = Vector3.one;
        bool mFitted;

        public Vector3 center { get { Fit(); return mCenter; } set { Fit(); mCenter = value; } }
        public Vector3 size { get { Fit(); return mSize; } set { Fit(); mSize = value; } }

        // Reads MeshFilter.sharedMesh.bounds by name (property or field) so the box does not depend on the media stand-ins' members.
        void Fit()
        {
            if (mFitted || gameObject == null) return;
            mFitted = true;
            foreach (Component c in GetComponents<Component>())
            {
                if (c == null || c.GetType().Name != "MeshFilter") continue;
                if (Member(Member(c, "sharedMesh"), "bounds") is Bounds b)
                {
                    mCenter = b.center;
                    mSize = b.size;
                }
                return;
            }
        }

        static object Member(object o, string name)
        {
            if (o == null) return null;
            System.Type t = o.GetType();
            System.Reflection.PropertyInfo p = t.GetProperty(name);
            return p != null ? p.GetValue(o) : t.GetField(name)?.GetValue(o);
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f; point = normal = Vector3.zero;
            Transform t = transform;
            Vector3 s = t.lossyScale;
            if (Mathf.Abs(s.x) < 1e-9f || Mathf.Abs(s.y) < 1e-9f || Mathf.Abs(s.z) < 1e-9f) return false;
            Vector3 inv = new Vector3(1f / s.x, 1f / s.y, 1f / s.z);
            Quaternion toLocal = Quaternion.Inverse(t.rotation);
            // The ray's parameter is the same in local space, so distances stay world distances.
            Vector3 o = Vector3.Scale(toLocal * (ray.origin - t.position), inv);
            Vector3 d = Vector3.Scale(toLocal * ray.direction, inv);
            Vector3 half = size * 0.5f, c = center;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - half[i], hi = c[i] + half[i];
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = (t.rotation * Vector3.Scale(n, inv)).normalized;
            distance = tNear;
            point = ray.GetPoint(tNear);
            return true;
        }
    }
}
