// Stand-in for the engine's physics: colliders, Physics.Raycast, and the trigger and collision
// messages sent each frame to overlapping box and sphere colliders when one of the two objects
// has a Rigidbody. No forces or motion: objects are where the game or the host puts them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal) { distance = 0; normal = default; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal Vector3 Center => transform.TransformPoint(center);
        internal Vector3[] Axes => new[] { transform.right, transform.up, transform.forward };
        internal Vector3 Half
        {
            get { var s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2; }
        }

        // The ray in the box's own axes, through the slabs of each axis.
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0; normal = default;
            Vector3 c = Center, h = Half;
            Vector3[] axes = Axes;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int hitAxis = 0; float hitSign = 1;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], c - origin), f = Vector3.Dot(axes[i], dir);
                if (Math.Abs(f) < 1e-9f) { if (Math.Abs(e) > h[i]) return false; continue; }
                float t1 = (e + h[i]) / f, t2 = (e - h[i]) / f;
                float sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tMin) { tMin = t1; hitAxis = i; hitSign = sign; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax || tMax < 0) return false;
            }
            // A ray that starts inside the box does not hit it.
            if (tMin < 0) return false;
            distance = tMin;
            normal = axes[hitAxis] * hitSign;
            if (Vector3.Dot(normal, dir) > 0) normal = -normal;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal Vector3 Center => transform.TransformPoint(center);
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0; normal = default;
            Vector3 m = origin - Center;
            float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - Radius * Radius;
            // A ray that starts inside the sphere does not hit it.
            if (c < 0 || b > 0) return false;
            float disc = b * b - c;
            if (disc < 0) return false;
            distance = -b - Mathf.Sqrt(disc);
            normal = (origin + dir * distance - Center).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh mesh;
        bool meshSet;
        // Takes the mesh its object's MeshFilter has when the collider is added, unless one is given.
        public Mesh sharedMesh { get => meshSet ? mesh : GetComponent<MeshFilter>()?.sharedMesh; set { mesh = value; meshSet = true; } }
        void Awake() { if (!meshSet && GetComponent<MeshFilter>()?.sharedMesh != null) sharedMesh = GetComponent<MeshFilter>().sharedMesh; }

        // Only front faces are hit (the engine's queriesHitBackfaces is off): those whose vertices
        // run clockwise as the ray sees them, their normal Cross(b - a, c - a) facing the ray.
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity; normal = default;
            Mesh m = sharedMesh;
            if (m == null) return false;
            Vector3[] v = m.vertices.Select(p => transform.TransformPoint(p)).ToArray();
            int[] tris = m.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (det < 1e-9f) continue;
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(dir, q) / det, t = Vector3.Dot(e2, q) / det;
                if (w < 0 || u + w > 1 || t < 0 || t >= distance) continue;
                distance = t;
                normal = Vector3.Cross(e1, e2).normalized;
            }
            return !float.IsPositiveInfinity(distance);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// Gives the collider's own object; the engine's Collision.gameObject and transform give
        /// the object of the collider's Rigidbody when it has one, which differs when the collider
        /// sits on a child of the body.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// Gives the collider's transform; the engine gives the transform of the collider's
        /// Rigidbody when there is one, and the collider's only otherwise.
        /// </summary>
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        /// <summary>
        /// Stored as given; the engine's Ray normalizes the direction when it is set, so here its
        /// length is whatever the caller passed.
        /// </summary>
        public Vector3 direction { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live() =>
            World.Components().OfType<Collider>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        // The nearest hit among the live colliders whose layer is in the mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
                if (c.Raycast(origin, dir, out float d, out Vector3 n) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
                }
            return found;
        }

        // Sends the trigger or collision messages of the pairs that overlap, began or ended.
        internal static void Simulate()
        {
            var shapes = Live().Where(c => c is BoxCollider || c is SphereCollider).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Collider a = shapes[i], b = shapes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b)) continue;
                    // Two solid colliders touch only where one has a body that is not kinematic.
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    now.Add((a, b));
                    Notify(a, b, touching.Contains((a, b)) ? "Stay" : "Enter");
                }
            var live = Live().ToHashSet();
            foreach (var pair in touching.Where(p => !now.Contains(p)))
                if (live.Contains(pair.Item1) && live.Contains(pair.Item2)) Notify(pair.Item1, pair.Item2, "Exit");
            touching = now;
        }

        internal static void Reset() => touching.Clear();

        static void Notify(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            // Sent to the collider's object and to its Rigidbody's, disabled behaviours included.
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                Rigidbody body = self.attachedRigidbody;
                var owners = body == null || body.gameObject == self.gameObject ? new[] { self.gameObject } : new[] { self.gameObject, body.gameObject };
                foreach (var mb in owners.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                    if (!mb.destroyed)
                        Loop.Send(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? other : new Collision { collider = other });
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
                return (sa.Center - sb.Center).magnitude <= sa.Radius + sb.Radius;
            if (a is BoxCollider ba && b is BoxCollider bb) return BoxesOverlap(ba, bb);
            var s = a as SphereCollider ?? (SphereCollider)b;
            var box = a as BoxCollider ?? (BoxCollider)b;
            return (Closest(box, s.Center) - s.Center).magnitude <= s.Radius;
        }

        static Vector3 Closest(BoxCollider box, Vector3 p)
        {
            Vector3 c = box.Center, h = box.Half, result = c;
            Vector3[] axes = box.Axes;
            for (int i = 0; i < 3; i++) result += axes[i] * Mathf.Clamp(Vector3.Dot(p - c, axes[i]), -h[i], h[i]);
            return result;
        }

        // Separating axes: the faces of both boxes and their edges crossed.
        static bool BoxesOverlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] ax = a.Axes, bx = b.Axes;
            Vector3 ha = a.Half, hb = b.Half, d = b.Center - a.Center;
            var tests = ax.Concat(bx).Concat(ax.SelectMany(u => bx.Select(v => Vector3.Cross(u, v))));
            foreach (var axis in tests)
            {
                if (axis.sqrMagnitude < 1e-10f) continue;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += ha[i] * Math.Abs(Vector3.Dot(ax[i], axis)); rb += hb[i] * Math.Abs(Vector3.Dot(bx[i], axis)); }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }
    }
}
