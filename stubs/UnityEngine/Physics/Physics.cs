// Stand-in for the Unity engine's Physics (UnityEngine): ray casts against every active, enabled collider
// in the scene whose layer is in the mask, with real intersection math; the nearest hit wins.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit h in Cast(ray, maxDistance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance) hitInfo = h;
                found = true;
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 0.5f) return hits;
            foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                Vector3 point, normal;
                if (c.IntersectRay(ray, out distance, out point, out normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = point, normal = normal, distance = distance, collider = c });
                }
            }
            return hits;
        }
    }
}
