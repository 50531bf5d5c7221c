// Stand-in for the Unity engine: colliders, layers, raycasts and trigger/collision messages (overlap tests only).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static string[] names = Defaults();
        int mask;

        static string[] Defaults()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }
        internal static void SetNames(params string[] layerNames)
        {
            names = layerNames.Length == 0 ? Defaults() : new string[32];
            for (int i = 0; i < layerNames.Length && i < 32; i++) names[i] = layerNames[i];
        }

        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
    }

    /// <summary>
    /// Only point, distance and collider are filled; Unity's RaycastHit also offers the surface
    /// normal, transform and other members.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// <summary>
    /// Holds only a contacts array with a single entry built by Contact, while Unity's Collision
    /// also exposes the other collider, its GameObject and the relative velocity.
    /// </summary>
    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 ClosestPoint(Vector3 p);
        internal abstract bool Overlaps(Collider other);
        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal override Vector3 Center { get { return WorldCenter(center); } }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var d = p - Center;
            return Center + (d == Vector3.zero ? Vector3.up : d.normalized) * WorldRadius;
        }
        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider s) return (s.Center - Center).magnitude <= WorldRadius + s.WorldRadius;
            var b = (BoxCollider)other;
            return (b.Clamp(Center) - Center).magnitude <= WorldRadius;
        }
        internal override bool Intersect(Ray ray, out float distance)
        {
            var oc = ray.origin - Center;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            distance = -b - Mathf.Sqrt(Mathf.Max(0f, b * b - c));
            return c > 0f && b * b >= c && distance >= 0f;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center { get { return WorldCenter(center); } }
        internal Vector3 Extents { get { var s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
        internal Vector3 Clamp(Vector3 p)
        {
            Vector3 min = Center - Extents, max = Center + Extents;
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }
        internal override Vector3 ClosestPoint(Vector3 p) { return Clamp(p); }
        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider) return other.Overlaps(this);
            var b = (BoxCollider)other;
            Vector3 d = b.Center - Center, e = Extents + b.Extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
        }
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 min = Center - Extents, max = Center + Extents;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-9f) { if (o < min[i] || o > max[i]) return false; continue; }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        static Collider[] Live()
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Live())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Intersect(ray, out d) || d > maxDistance) continue;
                if (found && d >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Only OnTriggerEnter and OnCollisionEnter are sent, on the first tick a pair overlaps;
        /// unlike Unity, there are no Stay or Exit messages, no Rigidbody is needed for either
        /// side, and two colliders on one GameObject never report each other.
        /// </summary>
        internal static void Tick()
        {
            var cols = Live();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider a, Collider b)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    if (cols[i].gameObject == cols[j].gameObject || !cols[i].Overlaps(cols[j])) continue;
                    var pair = (cols[i], cols[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair) && !touching.Contains((cols[j], cols[i]))) entered.Add(pair);
                }
            touching = now;
            foreach (var p in entered)
            {
                Collider a = p.a, b = p.b;
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                else { Send(a, "OnCollisionEnter", Contact(a, b)); Send(b, "OnCollisionEnter", Contact(b, a)); }
            }
        }

        static Collision Contact(Collider self, Collider other)
        {
            var point = other.ClosestPoint(self.Center);
            var normal = self.Center - point;
            if (normal == Vector3.zero) normal = self.Center - other.Center;
            var contact = new ContactPoint { point = point, normal = normal.normalized, otherCollider = other };
            return new Collision { contacts = new[] { contact } };
        }

        static void Send(Collider to, string message, object arg)
        {
            if (to.destroyed) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, message, arg);
        }
    }
}
