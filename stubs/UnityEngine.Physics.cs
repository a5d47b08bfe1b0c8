// Stand-in for the Unity engine (UnityEngine), plain: physics with box colliders only. Ray casts,
// line casts, sphere checks and casts and capsule checks are answered against the oriented boxes,
// by layer mask; after each fixed step, a collider whose object has OnTriggerEnter gets it for every
// collider that newly overlaps it (boxes compared by their world bounds).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityHost;

namespace UnityEngine
{
    /// <summary>
    /// Queries walk Engine.colliders through Candidates, which keeps live colliders whose layer bit
    /// is in the mask and takes each one's Box; BoxCollider rebuilds that box only when its
    /// transform's stamp has moved. TriggerPass keeps the last step's overlapping pairs in
    /// touching, so a pair is reported only on the step it first appears.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual Box WorldBox() => new Box(transform.position, transform.rotation, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        int stamp = -1;
        Box cached;

        internal override Box WorldBox()
        {
            if (stamp != transform.stamp)
            {
                Vector3 s = transform.lossyScale;
                cached = new Box(transform.TransformPoint(center), transform.rotation,
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f);
                stamp = transform.stamp;
            }
            return cached;
        }
    }

    /// <summary>An oriented box in world space, with its axis-aligned bounds.</summary>
    internal readonly struct Box
    {
        public readonly Vector3 centre, half, min, max;
        public readonly Quaternion rotation, inverse;

        public Box(Vector3 centre, Quaternion rotation, Vector3 half)
        {
            this.centre = centre; this.rotation = rotation; this.half = half;
            inverse = Quaternion.Inverse(rotation);
            Vector3 ex = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = rotation * new Vector3((i & 1) == 0 ? half.x : -half.x, (i & 2) == 0 ? half.y : -half.y, (i & 4) == 0 ? half.z : -half.z);
                ex = new Vector3(Math.Max(ex.x, Math.Abs(corner.x)), Math.Max(ex.y, Math.Abs(corner.y)), Math.Max(ex.z, Math.Abs(corner.z)));
            }
            min = centre - ex; max = centre + ex;
        }

        public Vector3 Local(Vector3 p) => inverse * (p - centre);

        public float Distance(Vector3 p)
        {
            Vector3 l = Local(p);
            float dx = Math.Max(Math.Abs(l.x) - half.x, 0), dy = Math.Max(Math.Abs(l.y) - half.y, 0), dz = Math.Max(Math.Abs(l.z) - half.z, 0);
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        // Distance along the ray to the box grown by `grow` on every side, or -1.
        public float Ray(Vector3 origin, Vector3 dir, float grow)
        {
            Vector3 o = Local(origin), d = inverse * dir;
            float near = 0, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x + grow, half.y + grow, half.z + grow };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return -1;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near > 0 ? near : -1;   // as in Unity, a cast that starts inside a box misses it
        }

        public bool Overlaps(Box other) =>
            min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static IEnumerable<(Collider col, Box box)> Candidates(int layerMask) =>
            Engine.colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).Select(c => (c, c.WorldBox()));

        static bool Cast(Vector3 origin, Vector3 direction, float grow, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            Vector3 end = origin + dir * Math.Min(maxDistance, 1e6f);
            Vector3 lo = new Vector3(Math.Min(origin.x, end.x) - grow, Math.Min(origin.y, end.y) - grow, Math.Min(origin.z, end.z) - grow);
            Vector3 hi = new Vector3(Math.Max(origin.x, end.x) + grow, Math.Max(origin.y, end.y) + grow, Math.Max(origin.z, end.z) + grow);
            float best = float.MaxValue;
            foreach (var (col, box) in Candidates(layerMask))
            {
                if (box.max.x < lo.x || box.min.x > hi.x || box.max.y < lo.y || box.min.y > hi.y || box.max.z < lo.z || box.min.z > hi.z) continue;
                float t = box.Ray(origin, dir, grow);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                hit = new RaycastHit { point = origin + dir * t, distance = t, collider = col };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Cast(start, end - start, 0, out hitInfo, (end - start).magnitude, layerMask);

        /// <summary>
        /// The box grown by the radius keeps square edges and corners, so a cast passing close to a
        /// corner can hit where Unity's swept sphere would miss.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Candidates(layerMask).Any(c => c.box.Distance(position) <= radius);

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
        {
            foreach (var (_, box) in Candidates(layerMask))
            {
                // the distance from the segment to a box is convex along the segment
                float a = 0, b = 1;
                for (int i = 0; i < 40; i++)
                {
                    float m1 = a + (b - a) / 3, m2 = b - (b - a) / 3;
                    if (box.Distance(Vector3.Lerp(start, end, m1)) < box.Distance(Vector3.Lerp(start, end, m2))) b = m2; else a = m1;
                }
                if (box.Distance(Vector3.Lerp(start, end, (a + b) / 2)) <= radius) return true;
            }
            return false;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void TriggerPass()
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider listener in Engine.colliders.ToList())
            {
                if (!listener.Live || !listener.gameObject.components.OfType<MonoBehaviour>().Any(b => Messages.Find(b.GetType(), "OnTriggerEnter") != null)) continue;
                Box mine = listener.WorldBox();
                foreach (Collider other in Engine.colliders.ToList())
                {
                    // No Rigidbody is needed for a pair here, unlike Unity, which reports trigger
                    // contacts only when one of the two has a Rigidbody.
                    if (other == listener || !other.Live || !(listener.isTrigger || other.isTrigger) || !mine.Overlaps(other.WorldBox())) continue;
                    now.Add((listener, other));
                    if (!touching.Contains((listener, other)))
                        foreach (MonoBehaviour b in listener.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            var m = Messages.Find(b.GetType(), "OnTriggerEnter");
                            // Only enabled, running behaviours get the call here, whereas Unity
                            // also sends trigger messages to disabled MonoBehaviours.
                            if (m != null && b.Running && other.Live) Engine.Call(b, m, new object[] { other });
                        }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
