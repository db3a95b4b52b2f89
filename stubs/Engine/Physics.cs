// Stand-in for the Unity engine (UnityEngine): 2D colliders, Physics2D.Raycast, layers, and the
// trigger callbacks (OnTriggerEnter2D/Stay2D/Exit2D) worked out from overlaps every frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => transform.TransformPoint(offset);
        internal float Angle => transform.eulerAngles.z * Mathf.Deg2Rad;
        internal Vector2 ToLocal(Vector2 p)
        {
            Vector2 d = p - Center;
            float c = Mathf.Cos(-Angle), s = Mathf.Sin(-Angle);
            return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
        }
        internal abstract bool Contains(Vector2 p);
        // Distance along a unit ray to the shape, 0 from inside, or -1 for a miss.
        internal abstract float Cast(Vector2 origin, Vector2 dir);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, Center) <= Radius;
        internal override float Cast(Vector2 o, Vector2 d)
        {
            Vector2 m = o - Center;
            float c = Vector2.Dot(m, m) - Radius * Radius;
            if (c <= 0) return 0;
            float b = Vector2.Dot(m, d), disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            return -b - Mathf.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
        internal override bool Contains(Vector2 p)
        {
            Vector2 l = ToLocal(p), h = Half;
            return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y;
        }
        internal Vector2[] Corners()
        {
            Vector2 h = Half, c = Center;
            float cs = Mathf.Cos(Angle), sn = Mathf.Sin(Angle);
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(v => c + new Vector2(v.x * cs - v.y * sn, v.x * sn + v.y * cs)).ToArray();
        }
        internal override float Cast(Vector2 o, Vector2 d)
        {
            if (Contains(o)) return 0;
            Vector2 lo = ToLocal(o), ld = ToLocal(o + d) - lo, h = Half;
            float tMin = 0, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float p = axis == 0 ? lo.x : lo.y, v = axis == 0 ? ld.x : ld.y, e = axis == 0 ? h.x : h.y;
                if (Math.Abs(v) < 1e-8f) { if (Math.Abs(p) > e) return -1; continue; }
                float t1 = (-e - p) / v, t2 = (e - p) / v;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed list here, unlike Unity, which reads them from the
        /// project's tag and layer settings; an unknown name gives -1 in both.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "boss", "touchColider", "tail" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Live() =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled);

        // A zero direction tests the origin point alone.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            bool point = direction.sqrMagnitude < 1e-12f;
            Vector2 dir = direction.normalized;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = point ? (c.Contains(origin) ? 0 : -1) : c.Cast(origin, dir);
                if (t >= 0 && t <= distance && t < best.distance)
                    best = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
            }
            return best.collider != null ? best : default;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Center, cb.Center) < ca.Radius + cb.Radius;
            if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a);
            if (a is CircleCollider2D c && b is BoxCollider2D box)
            {
                Vector2 l = box.ToLocal(c.Center), h = box.Half;
                var nearest = new Vector2(Math.Clamp(l.x, -h.x, h.x), Math.Clamp(l.y, -h.y, h.y));
                return Vector2.Distance(l, nearest) < c.Radius;
            }
            // Two boxes: separated on one of their four edge axes, or overlapping.
            Vector2[] pa = ((BoxCollider2D)a).Corners(), pb = ((BoxCollider2D)b).Corners();
            foreach (var poly in new[] { pa, pb })
                for (int i = 0; i < 2; i++)
                {
                    Vector2 e = poly[i + 1] - poly[i], n = new Vector2(-e.y, e.x);
                    float amin = pa.Min(p => Vector2.Dot(p, n)), amax = pa.Max(p => Vector2.Dot(p, n));
                    float bmin = pb.Min(p => Vector2.Dot(p, n)), bmax = pb.Max(p => Vector2.Dot(p, n));
                    if (amax <= bmin || bmax <= amin) return false;
                }
            return true;
        }

        static bool Related(Transform a, Transform b)
        {
            for (var t = a; t != null; t = t.parent) if (t == b) return true;
            for (var t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }

        // Sends Enter, Stay and Exit to the scripts of both objects of every pair in which a trigger
        // takes part; a pair ends when they part, or when one is destroyed or deactivated.
        internal static void Triggers(ref Dictionary<(Collider2D, Collider2D), bool> touching)
        {
            var all = Live().ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Any overlapping pair with a trigger counts here, unlike Unity, which sends
                    // trigger messages only when at least one of the two objects has a
                    // Rigidbody2D.
                    if ((a.isTrigger || b.isTrigger) && !Related(a.transform, b.transform) && Overlap(a, b))
                        now[(a, b)] = true;
                }
            foreach (var pair in now.Keys)
                Tell(pair, touching.ContainsKey(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Keys.Where(p => !now.ContainsKey(p)).ToList())
                Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (self && self.gameObject.inScene)
                    foreach (var s in self.GetComponents<MonoBehaviour>())
                        if (s && (other || message == "OnTriggerExit2D")) Runtime.Call(s, message, other, false);
        }
    }
}
