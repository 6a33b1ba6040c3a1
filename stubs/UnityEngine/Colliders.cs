// Plain stand-in for the Unity engine: colliders (axis-aligned in world space, rotation ignored) and the character controller.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The centre of the collider's world-space box (the transform's position when it is disabled or inactive, as in Unity).</summary>
        public Bounds bounds
        {
            get
            {
                if (!IsLive) return new Bounds(transform.position);
                Shape s = GetShape();
                return new Bounds((s.Min + s.Max) * 0.5f);
            }
        }

        internal bool IsLive => this && enabled && gameObject.activeInHierarchy;

        internal abstract Shape GetShape();

        /// <summary>The point of the collider nearest to position (position itself when it is inside).</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Shape s = GetShape();
            Vector3 core = Vector3.Min(Vector3.Max(position, s.Min), s.Max);
            Vector3 away = position - core;
            return away.magnitude <= s.Radius ? position : core + away.normalized * s.Radius;
        }

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape GetShape()
        {
            Vector3 c = transform.position;
            Vector3 half = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
            return new Shape(c - half, c + half, 0f);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 scale = Abs(transform.lossyScale);
            Vector3 c = transform.position;
            return new Shape(c, c, radius * Math.Max(scale.x, Math.Max(scale.y, scale.z)));
        }
    }

    /// <summary>An upright capsule (radius 0.5, height 2) moved by Move; each move brings trigger contacts up to date.</summary>
    public class CharacterController : Collider
    {
        internal override Shape GetShape()
        {
            Vector3 scale = Abs(transform.lossyScale);
            float r = 0.5f * Math.Max(scale.x, scale.z);
            float half = Math.Max(0f, scale.y - r);
            Vector3 c = transform.position;
            return new Shape(c - Vector3.up * half, c + Vector3.up * half, r);
        }

        public void Move(Vector3 motion)
        {
            if (!IsLive) return;
            if (motion.y < 0f)
            {
                // A ray from the bottom sphere's centre down to the lowest point the move would reach.
                Shape s = GetShape();
                Ray down = new Ray(s.Min, Vector3.down);
                RaycastHit[] ground = Physics.CastAll(down, s.Radius - motion.y, Physics.AllLayers, false, IsOwn);
                if (ground.Length > 0) motion.y = s.Radius - ground[0].distance;
            }
            transform.position += motion;
            Physics.SyncTransforms();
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
