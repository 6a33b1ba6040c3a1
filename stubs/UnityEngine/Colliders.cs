// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: colliders and the character controller.
// Colliders are axis-aligned in world space: they take the transform's position and lossyScale and ignore its rotation.
// CharacterController.Move moves freely sideways and upwards (walls do not block it); downward motion stops on the top of the first
// solid (non-trigger) collider under the controller's centre, and isGrounded tells whether the last move ended standing on one.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get; set; }

        /// <summary>World-space box around the collider (empty when it is disabled or inactive, as in Unity).</summary>
        public Bounds bounds
        {
            get
            {
                if (!IsLive) return new Bounds(transform.position, Vector3.zero);
                Shape s = GetShape();
                Vector3 grow = new Vector3(s.Radius, s.Radius, s.Radius) * 2f;
                return new Bounds((s.Min + s.Max) * 0.5f, s.Max - s.Min + grow);
            }
        }

        internal bool IsLive => this && _enabled && gameObject.activeInHierarchy;

        internal abstract Shape GetShape();

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!IsLive || !GetShape().Cast(ray, maxDistance, 0f, out float t, out Vector3 normal)) return false;
            hitInfo = new RaycastHit { collider = this, distance = t, normal = normal, point = ray.GetPoint(t) };
            return true;
        }

        /// <summary>The point of the collider nearest to position (position itself when it is inside).</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Shape s = GetShape();
            Vector3 core = Vector3.Min(Vector3.Max(position, s.Min), s.Max);
            Vector3 away = position - core;
            return away.magnitude <= s.Radius ? position : core + away.normalized * s.Radius;
        }

        internal Vector3 WorldCenter(Vector3 localCenter) => transform.position + Vector3.Scale(localCenter, transform.lossyScale);

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        /// <summary>A capsule along the given local axis (0 x, 1 y, 2 z) as a segment grown by its radius.</summary>
        internal Shape CapsuleShape(Vector3 localCenter, float radius, float height, int direction)
        {
            Vector3 scale = Abs(transform.lossyScale);
            float along = Shape.Get(scale, direction);
            float across = Math.Max(Shape.Get(scale, (direction + 1) % 3), Shape.Get(scale, (direction + 2) % 3));
            float r = radius * across;
            float half = Math.Max(0f, height * along * 0.5f - r);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            Vector3 c = WorldCenter(localCenter);
            return new Shape(c - axis * half, c + axis * half, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape GetShape()
        {
            Vector3 c = WorldCenter(center);
            Vector3 half = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
            return new Shape(c - half, c + half, 0f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 scale = Abs(transform.lossyScale);
            Vector3 c = WorldCenter(center);
            return new Shape(c, c, radius * Math.Max(scale.x, Math.Max(scale.y, scale.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Shape GetShape() => CapsuleShape(center, radius, height, direction);
    }

    /// <summary>An upright capsule moved by Move/SimpleMove; each move brings trigger contacts up to date.</summary>
    public class CharacterController : Collider
    {
        private float _fallSpeed;

        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override Shape GetShape() => CapsuleShape(center, radius, height, 1);

        public CollisionFlags Move(Vector3 motion)
        {
            if (!IsLive) return CollisionFlags.None;
            CollisionFlags flags = CollisionFlags.None;
            if (motion.y < 0f)
            {
                // A ray from the bottom sphere's centre down to the lowest point the move would reach.
                Shape s = GetShape();
                Ray down = new Ray(s.Min, Vector3.down);
                RaycastHit[] ground = Physics.CastAll(down, 0f, s.Radius - motion.y, Physics.AllLayers, QueryTriggerInteraction.Ignore, IsOwn);
                if (ground.Length > 0)
                {
                    motion.y = s.Radius - ground[0].distance;
                    flags |= CollisionFlags.Below;
                }
            }
            Vector3 start = transform.position;
            transform.position = start + motion;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            Physics.SyncTransforms();
            return flags;
        }

        /// <summary>Moves at speed (units per second, y ignored) with gravity building up while not grounded.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            _fallSpeed = (isGrounded ? 0f : _fallSpeed) - Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, -_fallSpeed * dt, speed.z * dt));
            return isGrounded;
        }

        private bool IsOwn(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == transform) return true;
            }
            return false;
        }
    }
}
