// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: rays, layers, raycast hits and the
// Physics queries (Raycast, RaycastAll, SphereCast, OverlapSphere) over the active, enabled colliders of the scene, plus trigger
// messages. Every collider shape is a core box in world space (a box, a point for a sphere, an axis-aligned segment for a capsule)
// grown by a radius, so overlap tests between any two shapes are exact for that model (rotation is ignored, see Colliders.cs).
// Triggers: SyncTransforms (run by the frame loop and after each CharacterController move) sends OnTriggerEnter(Collider) to both
// GameObjects when two colliders, one a trigger, start overlapping and OnTriggerExit when they stop. A pair is only looked at when one
// side moved since the last check or is a character controller: the stand-in for Unity's rule that one side needs a body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get => _origin; set => _origin = value; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }

        public Vector3 GetPoint(float distance) => _origin + _direction * distance;

        public override string ToString() => "Origin: " + _origin + ", Dir: " + _direction;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>32 named layers: Unity's built-in ones, and user layers given out from 8 upward on first use of a new name.</summary>
    public struct LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

        private int _mask;

        public int value { get => _mask; set => _mask = value; }

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (_names)
            {
                int index = Array.IndexOf(_names, layerName);
                if (index >= 0) return index;
                for (int i = 8; i < _names.Length; i++)
                {
                    if (_names[i] == null)
                    {
                        _names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < _names.Length ? _names[layer] ?? "" : "";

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

        /// <summary>First entry of the ray into this shape grown by extraRadius; a ray starting inside finds nothing, as in Unity.</summary>
        public bool Cast(Ray ray, float maxDistance, float extraRadius, out float t, out Vector3 normal)
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            float r = Radius + extraRadius;
            t = float.PositiveInfinity;
            normal = Vector3.zero;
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
            bool hit = r > 0f && longAxes <= 1 ? CastCapsule(o, d, r, axis, ref t, ref normal) : CastBox(o, d, r, ref t, ref normal);
            return hit && t <= maxDistance;
        }

        // Slab test on the box grown by r on every side (exact for r = 0; corners are square for a sphere cast against a box).
        private bool CastBox(Vector3 o, Vector3 d, float r, ref float t, ref Vector3 normal)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int nearAxis = 0;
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
                if (t1 > near)
                {
                    near = t1;
                    nearAxis = i;
                }
                far = Math.Min(far, t2);
            }
            if (near > far || near < 0f) return false;
            t = near;
            float sign = Get(d, nearAxis) > 0f ? -1f : 1f;
            normal = nearAxis == 0 ? new Vector3(sign, 0f, 0f) : nearAxis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }

        // The capsule is the union of the side of the cylinder around the segment Min..Max and the spheres at its ends; the first
        // entry into the union is the smallest entry into any part.
        private bool CastCapsule(Vector3 o, Vector3 d, float r, int axis, ref float t, ref Vector3 normal)
        {
            foreach (Vector3 c in new[] { Min, Max })
            {
                Vector3 oc = o - c;
                float b = Vector3.Dot(oc, d);
                float disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f) continue;
                float tc = -b - (float)Math.Sqrt(disc);
                if (tc >= 0f && tc < t)
                {
                    t = tc;
                    normal = (o + d * tc - c) / r;
                }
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
                        if (tc >= 0f && tc < t && along >= lo && along <= hi)
                        {
                            t = tc;
                            normal = Flatten(o + d * tc - Min, axis) / r;
                        }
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

        public static bool queriesHitTriggers = true;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static Dictionary<Collider, Shape> _lastShapes = new Dictionary<Collider, Shape>();
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        private static bool _syncing;

        // Trigger contacts are brought up to date at each fixed step of the stand-in's frame loop, as Unity's physics step does.
#pragma warning disable CA2255 // the stand-in's own hook into its frame loop
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void HookIntoLoop()
        {
            Engine.FixedStep += SyncTransforms;
            Engine.Resetting += () =>
            {
                _lastShapes = new Dictionary<Collider, Shape>();
                _touching.Clear();
            };
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CastAll(ray, 0f, maxDistance, layerMask, queryTriggerInteraction, null);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CastAll(new Ray(origin, direction), 0f, maxDistance, layerMask, queryTriggerInteraction, null);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>The nearest collider the sphere swept along the ray touches; hit.point lies on that collider's surface.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = CastAll(ray, radius, maxDistance, layerMask, queryTriggerInteraction, null);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Shape sphere = new Shape(position, position, radius);
            return Candidates(layerMask, queryTriggerInteraction).Where(c => c.GetShape().Overlaps(sphere)).ToArray();
        }

        /// <summary>Hits sorted by distance; colliders that skip returns true for are left out.</summary>
        internal static RaycastHit[] CastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query,
            Func<Collider, bool> skip)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, query))
            {
                if (skip != null && skip(c)) continue;
                if (c.GetShape().Cast(ray, maxDistance, radius, out float t, out Vector3 normal))
                {
                    hits.Add(new RaycastHit { collider = c, distance = t, normal = normal, point = ray.GetPoint(t) - normal * radius });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.IsLive && ((1 << c.gameObject.layer) & layerMask) != 0 && (triggers || !c.isTrigger));
        }

        /// <summary>Brings trigger contacts up to date with where the colliders are now and sends the enter/exit messages.</summary>
        public static void SyncTransforms()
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
                    if (c is CharacterController || (_lastShapes.TryGetValue(c, out Shape last) && !last.SameAs(shape))) moved.Add(c);
                }
                _lastShapes = shapes;

                foreach ((Collider, Collider) pair in _touching.ToList())
                {
                    // A disabled or destroyed collider leaves its contacts without a message, as in Unity.
                    if (!shapes.TryGetValue(pair.Item1, out Shape a) || !shapes.TryGetValue(pair.Item2, out Shape b))
                    {
                        _touching.Remove(pair);
                    }
                    else if (!(pair.Item1.isTrigger || pair.Item2.isTrigger) || !a.Overlaps(b))
                    {
                        _touching.Remove(pair);
                        Send("OnTriggerExit", pair.Item1, pair.Item2);
                    }
                }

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
            if (a.IsLive) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (b.IsLive) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
