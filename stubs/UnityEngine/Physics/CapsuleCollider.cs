// Stand-in for the Unity engine's CapsuleCollider (UnityEngine): a capsule (center, radius, height) along the
// local X, Y or Z axis (direction 0/1/2); height scales with that axis, radius with the larger of the others.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f; point = normal = Vector3.zero;
            Transform tf = transform;
            Vector3 s = AbsScale(tf), axisLocal = Vector3.zero;
            int dir = Mathf.Clamp(direction, 0, 2);
            axisLocal[dir] = 1f;
            float r = Mathf.Abs(radius) * Mathf.Max(s[(dir + 1) % 3], s[(dir + 2) % 3]);
            float half = Mathf.Max(Mathf.Abs(height) * s[dir] * 0.5f - r, 0f);
            Vector3 c = WorldPoint(center), a = (tf.rotation * axisLocal).normalized;
            Vector3 p0 = c - a * half, o = ray.origin, d = ray.direction;
            float len = half * 2f;

            // A ray starting inside the capsule does not hit it.
            Vector3 m = o - p0;
            float h0 = Mathf.Clamp(Vector3.Dot(m, a), 0f, len);
            if ((o - (p0 + a * h0)).sqrMagnitude < r * r) return false;

            float best = float.PositiveInfinity, t;
            Vector3 bestCenter = Vector3.zero;
            // Side of the cylinder between the two end caps.
            Vector3 dp = d - a * Vector3.Dot(d, a), mp = m - a * Vector3.Dot(m, a);
            float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(mp, dp), qc = mp.sqrMagnitude - r * r;
            float disc = qb * qb - 4f * qa * qc;
            if (qa > 1e-12f && disc >= 0f)
            {
                t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                float h = Vector3.Dot(m + d * t, a);
                if (t >= 0f && h >= 0f && h <= len) { best = t; bestCenter = p0 + a * h; }
            }
            // The two end spheres.
            Vector3 p1 = c + a * half;
            if (RaySphere(ray, p0, r, out t) && t < best) { best = t; bestCenter = p0; }
            if (RaySphere(ray, p1, r, out t) && t < best) { best = t; bestCenter = p1; }
            if (float.IsPositiveInfinity(best)) return false;
            distance = best;
            point = ray.GetPoint(best);
            normal = (point - bestCenter).normalized;
            return true;
        }
    }
}
