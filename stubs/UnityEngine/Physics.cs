// Stand-in for Unity's physics: colliders are boxes (centre, size) in their transform's space;
// Raycast finds the nearest box a ray enters, and trigger colliders send OnTriggerEnter/Exit to
// the objects that start or stop overlapping them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal bool Live { get { return enabled && gameObject.activeInHierarchy && !destroyed; } }

        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) / 2f;
                Vector3 w = transform.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
        }
    }

    public class BoxCollider : Collider { }
    /// <summary>
    /// A MeshCollider here is the same box of center and size as any other Collider, unlike Unity,
    /// where its shape comes from its mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                Vector3 o = c.transform.InverseTransformPoint(origin) - c.center;
                Vector3 d = c.transform.InverseTransformPoint(origin + dir) - c.center - o;
                float enter = 0f, exit = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float half = c.size[i] / 2f;
                    if (Math.Abs(d[i]) < 1e-9f) { miss = Math.Abs(o[i]) > half; continue; }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    miss = enter > exit;
                }
                // A ray that starts inside a box does not hit it, as in Unity.
                if (miss || enter <= 0f || enter > best) continue;
                best = enter;
                hit = new RaycastHit { point = origin + dir * enter, distance = enter, collider = c };
            }
            return hit.collider != null;
        }

        static List<Collider> Colliders()
        {
            return Engine.ActiveObjects().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        internal static void Step()
        {
            List<Collider> all = Colliders();
            Dictionary<Collider, Vector3[]> bounds = new Dictionary<Collider, Vector3[]>();
            foreach (Collider c in all)
            {
                Vector3 min, max;
                c.WorldBounds(out min, out max);
                bounds[c] = new[] { min, max };
            }
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            // Trigger messages are sent even when neither collider has a Rigidbody, unlike Unity,
            // which needs a Rigidbody on at least one of the pair.
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all)
                    if (other != trigger && other.transform.root != trigger.transform.root && Overlap(bounds[trigger], bounds[other]))
                        now.Add(Tuple.Create(trigger, other));
            foreach (Tuple<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList())
                Tell(pair, "OnTriggerEnter");
            foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1.Live && pair.Item2.Live) Tell(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Whether two world bounds (min, max) overlap.</summary>
        static bool Overlap(Vector3[] a, Vector3[] b)
        {
            // The boxes are compared by their world axis-aligned bounds, so a rotated box reaches
            // further than it would in Unity, which tests the rotated shapes themselves.
            return a[0].x <= b[1].x && b[0].x <= a[1].x && a[0].y <= b[1].y && b[0].y <= a[1].y && a[0].z <= b[1].z && b[0].z <= a[1].z;
        }

        static void Tell(Tuple<Collider, Collider> pair, string message)
        {
            foreach (MonoBehaviour b in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Engine.Send(b, message, pair.Item2);
            foreach (MonoBehaviour b in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Engine.Send(b, message, pair.Item1);
        }
    }
}
