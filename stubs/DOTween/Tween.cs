// Small replacement written for this project for the DOTween tween library (no code copied from it).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Runs over the frames for its duration, then calls onComplete.</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal readonly object Target;
        internal readonly float Duration;
        internal readonly int CreatedFrame = Time.frameCount;
        internal float Position;

        internal Tween(object target, float duration)
        {
            Target = target;
            Duration = duration;
            DOTweenComponent.Register(this);
        }

        internal bool TargetDestroyed()
        {
            var unityObject = Target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        /// <summary>Puts the tween at the given time since its start; true once it ended.</summary>
        internal bool Goto(float position)
        {
            GotoLocal(Math.Min(position, Duration));
            return position >= Duration;
        }

        internal virtual void GotoLocal(float position)
        {
        }
    }

    /// <summary>Tweens a Vector3 from the value it has when the tween starts to an end value (easing out).</summary>
    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Vector3 _end;
        private bool _started;
        private Vector3 _start;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration) : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
        }

        internal override void GotoLocal(float position)
        {
            if (!_started)
            {
                _started = true;
                _start = _getter();
            }
            float t = position / Duration;
            _setter(_start + (_end - _start) * (t * (2f - t)));
        }
    }

    /// <summary>Here only an interval: DOVirtual.DelayedCall.</summary>
    public sealed class Sequence : Tween
    {
        internal Sequence(float interval) : base(null, interval)
        {
        }
    }
}
