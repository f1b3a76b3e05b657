// Stands in for UnityEngine's 3D ray casts against box colliders (Physics, Ray, RaycastHit, Collider, BoxCollider) and Collider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Behaviour
    {
        // The hit test of a ray going along +z from (x, y): true with the distance to the first face it meets.
        internal virtual bool Hit(Vector3 origin, out float distance) { distance = 0; return false; }
    }

    // An axis-aligned box: center (local offset) and size, scaled by the object's scale, around transform.position.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Hit(Vector3 o, out float distance)
        {
            Vector3 s = transform.lossyScale, c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2;
            distance = c.z - h.z - o.z;
            return o.x >= c.x - h.x && o.x <= c.x + h.x && o.y >= c.y - h.y && o.y <= c.y + h.y && c.z + h.z >= o.z;
        }
    }

    public class Collider2D : Behaviour { }

    public static class Physics
    {
        // Every enabled collider on an active object that a ray along +z (the unrotated camera's view) meets within maxDistance.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled && c.Hit(ray.origin, out float d) && d <= maxDistance)
                        hits.Add(new RaycastHit { collider = c, distance = Mathf.Max(d, 0), point = ray.origin + ray.direction * Mathf.Max(d, 0) });
            }
            return hits.ToArray();
        }
    }
}
