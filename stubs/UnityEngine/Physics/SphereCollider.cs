// Stand-in for the Unity engine's SphereCollider (UnityEngine): a sphere (center, radius); like Unity, the
// radius scales with the largest axis of the object's scale.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 point, out Vector3 normal)
        {
            Vector3 s = AbsScale(transform), c = WorldPoint(center);
            float r = Mathf.Abs(radius) * Mathf.Max(s.x, s.y, s.z);
            point = normal = Vector3.zero;
            if (!RaySphere(ray, c, r, out distance)) return false;
            point = ray.GetPoint(distance);
            normal = (point - c).normalized;
            return true;
        }
    }
}
