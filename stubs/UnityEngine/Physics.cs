// Stand-in for the Unity engine (not Unity's code): colliders, raycasts, trigger messages and the
// camera frustum test, written from what the game's scripts call. Rigidbody only holds its values
// (no simulation) and marks what moves, for the trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        /// <summary>The world box around the collider.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = m.MultiplyPoint(corner);
                    lo = Vector3.Min(lo, w); hi = Vector3.Max(hi, w);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        // Slab test in the box's own space; a ray starting inside the box (or on it) does not hit it.
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + dir) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near <= 1e-4f) return false;
            distance = near;
            return true;
        }
    }

    /// <summary>
    /// MeshCollider has no shape in this stub: its bounds are an empty box at its position and
    /// raycasts never hit it, whereas Unity tests against its mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query) =>
            Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, query);

        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int mask, QueryTriggerInteraction query)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (mask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
                if (c.Raycast(origin, dir, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { distance = d, point = origin + dir * d, collider = c };
                }
            }
            return hit.collider != null;
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Trigger enter/exit messages for pairs whose boxes start or stop overlapping; as in the
        // engine, only a pair in which one of the two has a Rigidbody (on it or a parent) gets them.
        internal static void Step()
        {
            Collider[] all = Engine.Live<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
            // Overlap is judged between world-aligned boxes around each collider, so rotated boxes
            // can count as touching here where Unity's exact shapes would not.
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            bool[] moving = all.Select(c => c.GetComponentInParent<Rigidbody>() != null).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && (moving[i] || moving[j]) && boxes[i].Overlaps(boxes[j]))
                        now.Add((all[i], all[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Send(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToArray()) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Call(m, message, pair.b);
            foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Call(m, message, pair.a);
        }

        internal static void Clear() => touching.Clear();
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's view, normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float v = camera.fieldOfView * 0.5f * (float)Math.PI / 180f;
            float h = (float)Math.Atan(Math.Tan(v) * camera.aspect);
            float sv = Mathf.Sin(v), cv = Mathf.Cos(v), sh = Mathf.Sin(h), ch = Mathf.Cos(h);
            return new[]
            {
                new Plane(r * ch + f * sh, p), new Plane(-r * ch + f * sh, p),
                new Plane(u * cv + f * sv, p), new Plane(-u * cv + f * sv, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
                if (plane.GetDistanceToPoint(bounds.center) + reach < 0) return false;
            }
            return true;
        }
    }
}
