// Stand-in for the Unity engine's Collider (UnityEngine): base of the ray-testable collider shapes.
// Shapes are tested in world space from the transform's position, rotation and lossyScale.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool mEnabled = true;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

        // Nearest entry of the world ray into the shape (distance along the ray, >= 0); a ray starting
        // inside the shape does not hit it, as in Unity.
        internal abstract bool IntersectRay(Ray worldRay, out float distance, out Vector3 point, out Vector3 normal);

        internal Vector3 WorldPoint(Vector3 local)
        {
            Transform t = transform;
            return t.position + t.rotation * Vector3.Scale(local, t.lossyScale);
        }

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }

        internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
        {
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
            t = 0f;
            if ((cc > 0f && b > 0f) || disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }
    }
}
