// Plain stand-in for the Unity engine: rays, layers, the Physics queries over the live colliders, and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// Unity gives the transform of the hit collider's Rigidbody when it has one; this stub
        /// always gives the collider's own transform.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>32 named layers: Unity's built-in ones, and user layers given out from 8 upward on first use of a new name.</summary>
    public struct LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

        private int _mask;

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = Array.IndexOf(_names, layerName);
            if (index >= 0) return index;
            // An unknown name takes the first free slot from 8 upward, and gives -1 only when all
            // 24 are taken. Unity never adds a layer here and returns -1 for any name not set in
            // the project.
            index = Array.IndexOf(_names, null, 8);
            if (index >= 0) _names[index] = layerName;
            return index;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>A collider's world shape: the box [Min, Max] grown by Radius.</summary>
    internal struct Shape
    {
        public Vector3 Min;
        public Vector3 Max;
        public float Radius;

        public Shape(Vector3 min, Vector3 max, float radius)
        {
            Min = min;
            Max = max;
            Radius = radius;
        }

        public bool SameAs(Shape other) => Min == other.Min && Max == other.Max && Math.Abs(Radius - other.Radius) < 1e-6f;

        public static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>Squared distance between the core boxes of two shapes (0 when they overlap).</summary>
        public static float CoreGapSqr(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Max(0f, Math.Max(Get(aMin, i) - Get(bMax, i), Get(bMin, i) - Get(aMax, i)));
                sum += gap * gap;
            }
            return sum;
        }

        public bool Overlaps(Shape other)
        {
            float r = Radius + other.Radius;
            return CoreGapSqr(Min, Max, other.Min, other.Max) <= r * r;
        }

        /// <summary>First entry of the ray into this shape; a ray starting inside finds nothing, as in Unity.</summary>
        public bool Cast(Ray ray, float maxDistance, out float t)
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            float r = Radius;
            t = float.PositiveInfinity;
            if (CoreGapSqr(o, o, Min, Max) <= r * r) return false;
            int longAxes = 0;
            int axis = 1;
            for (int i = 0; i < 3; i++)
            {
                if (Get(Max, i) - Get(Min, i) > 1e-6f)
                {
                    longAxes++;
                    axis = i;
                }
            }
            bool hit = r > 0f && longAxes <= 1 ? CastCapsule(o, d, r, axis, ref t) : CastBox(o, d, r, ref t);
            return hit && t <= maxDistance;
        }

        // Slab test on the box grown by r on every side.
        private bool CastBox(Vector3 o, Vector3 d, float r, ref float t)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(Min, i) - r, hi = Get(Max, i) + r;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            if (near > far || near < 0f) return false;
            t = near;
            return true;
        }

        // The first entry into the spheres at the segment's ends or the side of the cylinder around it.
        private bool CastCapsule(Vector3 o, Vector3 d, float r, int axis, ref float t)
        {
            foreach (Vector3 c in new[] { Min, Max })
            {
                Vector3 oc = o - c;
                float b = Vector3.Dot(oc, d);
                float disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f) continue;
                float tc = -b - (float)Math.Sqrt(disc);
                if (tc >= 0f && tc < t) t = tc;
            }
            float lo = Get(Min, axis), hi = Get(Max, axis);
            if (hi - lo > 1e-6f)
            {
                Vector3 op = Flatten(o - Min, axis);
                Vector3 dp = Flatten(d, axis);
                float a = dp.sqrMagnitude;
                if (a > 1e-12f)
                {
                    float b = Vector3.Dot(op, dp);
                    float disc = b * b - a * (op.sqrMagnitude - r * r);
                    if (disc >= 0f)
                    {
                        float tc = (-b - (float)Math.Sqrt(disc)) / a;
                        float along = Get(o + d * tc, axis);
                        if (tc >= 0f && tc < t && along >= lo && along <= hi) t = tc;
                    }
                }
            }
            return !float.IsPositiveInfinity(t);
        }

        private static Vector3 Flatten(Vector3 v, int axis) =>
            axis == 0 ? new Vector3(0f, v.y, v.z) : axis == 1 ? new Vector3(v.x, 0f, v.z) : new Vector3(v.x, v.y, 0f);
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Dictionary<Collider, Shape> _lastShapes = new Dictionary<Collider, Shape>();
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        private static bool _syncing;

        internal static void Reset()
        {
            _lastShapes = new Dictionary<Collider, Shape>();
            _touching.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask);

        /// <summary>The nearest collider the ray enters, triggers included.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = CastAll(ray, maxDistance, layerMask, true, null);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        /// <summary>
        /// CastAll sorts these nearest first, whereas Unity leaves the order of RaycastAll's
        /// results undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            CastAll(ray, maxDistance, layerMask, true, null);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            Shape sphere = new Shape(position, position, radius);
            return Candidates(layerMask, true).Where(c => c.GetShape().Overlaps(sphere)).ToArray();
        }

        /// <summary>Hits sorted by distance; colliders that skip returns true for are left out.</summary>
        internal static RaycastHit[] CastAll(Ray ray, float maxDistance, int layerMask, bool triggers, Func<Collider, bool> skip)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, triggers))
            {
                if (skip != null && skip(c)) continue;
                if (c.GetShape().Cast(ray, maxDistance, out float t))
                {
                    hits.Add(new RaycastHit { collider = c, distance = t });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static IEnumerable<Collider> Candidates(int layerMask, bool triggers)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.IsLive && ((1 << c.gameObject.layer) & layerMask) != 0 && (triggers || !c.isTrigger));
        }
        /// <summary>Brings trigger contacts up to date with where the colliders are now and sends OnTriggerEnter (the loop calls it each fixed step, like Unity's physics step).</summary>
        internal static void SyncTransforms()
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                Collider[] live = Object.FindObjectsOfType<Collider>().Where(c => c.IsLive).ToArray();
                Dictionary<Collider, Shape> shapes = new Dictionary<Collider, Shape>();
                List<Collider> moved = new List<Collider>();
                foreach (Collider c in live)
                {
                    Shape shape = c.GetShape();
                    shapes[c] = shape;
                    // Only a pair with a moved side or a character controller can start touching (Unity: one side needs a body).
                    if (c is CharacterController || (_lastShapes.TryGetValue(c, out Shape last) && !last.SameAs(shape))) moved.Add(c);
                }
                _lastShapes = shapes;

                // A pair that is no longer live, a trigger and overlapping can enter again later.
                _touching.RemoveWhere(p => !shapes.TryGetValue(p.Item1, out Shape a) || !shapes.TryGetValue(p.Item2, out Shape b)
                    || !(p.Item1.isTrigger || p.Item2.isTrigger) || !a.Overlaps(b));

                foreach (Collider m in moved)
                {
                    foreach (Collider o in live)
                    {
                        if (o == m || o.gameObject == m.gameObject || !(m.isTrigger || o.isTrigger)) continue;
                        (Collider, Collider) pair = m.GetInstanceID() < o.GetInstanceID() ? (m, o) : (o, m);
                        if (_touching.Contains(pair) || !shapes[m].Overlaps(shapes[o])) continue;
                        _touching.Add(pair);
                        Send("OnTriggerEnter", pair.Item1, pair.Item2);
                    }
                }
            }
            finally
            {
                _syncing = false;
            }
        }

        private static void Send(string message, Collider a, Collider b)
        {
            if (a.IsLive) Send(message, a.gameObject, b);
            if (b.IsLive) Send(message, b.gameObject, a);
        }

        // Like SendMessage: every behaviour of the object that has the method gets it.
        private static void Send(string message, GameObject target, Collider other)
        {
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, message, 1, other);
            }
        }
    }
}
