// Small replacement written for this project for the DOTween tween library (no code copied from it).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    /// <summary>A tween or sequence: waits its delay, runs its loops over the frames, then calls onComplete.</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object Target;
        internal float Delay;
        internal int Loops = 1;
        internal Ease EaseType = Ease.OutQuad;
        internal bool IndependentUpdate;
        internal Sequence Parent;
        internal int CreatedFrame;
        internal float Position;

        private bool _active = true;
        private bool _playing = true;
        private bool _completed;
        private int _loop;

        protected Tween()
        {
            DOTweenComponent.Register(this);
        }

        /// <summary>Length of one loop, delay excluded.</summary>
        public abstract float Duration { get; }

        internal float FullDuration
        {
            get { return Delay + Duration * Math.Max(Loops, 1); }
        }

        public bool IsActive()
        {
            return _active;
        }

        public bool IsPlaying()
        {
            return _active && _playing;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Play()
        {
            _playing = true;
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and calls onComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!_active)
            {
                return;
            }
            if (complete && !TargetDestroyed())
            {
                GotoLocal(Duration);
                Finish();
            }
            _active = false;
        }

        internal bool TargetDestroyed()
        {
            var unityObject = Target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        /// <summary>Puts the tween at the given time since its start (delay and loops included); true once it ended.</summary>
        internal bool GotoTotal(float total)
        {
            if (total < Delay || TargetDestroyed())
            {
                return false;
            }
            float t = total - Delay;
            float d = Duration;
            bool done = d <= 0f || (Loops >= 0 && t >= d * Math.Max(Loops, 1));
            float local = Math.Max(d, 0f);
            if (!done)
            {
                int loop = (int)(t / d);
                local = t - loop * d;
                if (loop != _loop)
                {
                    // Restart loop: finish the previous round, then start again from the start values.
                    GotoLocal(d);
                    _loop = loop;
                    Rewind();
                }
            }
            GotoLocal(local);
            if (done)
            {
                Finish();
            }
            return done;
        }

        internal virtual void Rewind()
        {
            _completed = false;
        }

        internal void ResetLoops()
        {
            _loop = 0;
            Rewind();
        }

        /// <summary>Puts the tween at the given time inside one loop.</summary>
        internal abstract void GotoLocal(float local);

        private void Finish()
        {
            if (_completed)
            {
                return;
            }
            _completed = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t * (2f - t); // OutQuad, the default ease
            }
        }
    }

    /// <summary>A tween of one value from the value it has when the tween starts to an end value.</summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>Tweens a value of type T read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _end;
        private readonly float _duration;
        private bool _started;
        private T _start;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            Target = target;
            _getter = getter;
            _setter = setter;
            _lerp = lerp;
            _end = end;
            _duration = duration;
        }

        public override float Duration
        {
            get { return _duration; }
        }

        internal override void GotoLocal(float local)
        {
            if (!_started)
            {
                _started = true;
                _start = _getter();
            }
            float t = _duration <= 0f ? 1f : Math.Min(Math.Max(local / _duration, 0f), 1f);
            _setter(_lerp(_start, _end, Evaluate(EaseType, t)));
        }
    }

    /// <summary>Tweens, intervals and callbacks placed on one time line.</summary>
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;
        private float _lastStart;

        internal Sequence()
        {
            EaseType = Ease.Linear;
        }

        public override float Duration
        {
            get { return _duration; }
        }

        public Sequence Append(Tween tween)
        {
            _lastStart = _duration;
            return Insert(_duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(_lastStart, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.Parent = this;
            tween.Loops = Math.Max(tween.Loops, 1);
            _items.Add(new Item { Start = atPosition, Tween = tween });
            _duration = Math.Max(_duration, atPosition + tween.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add(new Item { Start = _duration, Callback = callback });
            return this;
        }

        internal override void GotoLocal(float local)
        {
            foreach (Item item in _items)
            {
                if (item.Done || local < item.Start || (item.Tween != null && !item.Tween.IsActive()))
                {
                    continue;
                }
                if (item.Callback != null)
                {
                    item.Done = true;
                    item.Callback();
                }
                else if (item.Tween.GotoTotal(local - item.Start))
                {
                    item.Done = true;
                }
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            foreach (Item item in _items)
            {
                item.Done = false;
                if (item.Tween != null)
                {
                    item.Tween.ResetLoops();
                }
            }
        }
    }
}
