// Small replacement written for this project for the DOTween tween library (no code copied from it).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Global tween controls.</summary>
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int KillAll(bool complete = false)
        {
            List<Tween> tweens = DOTweenComponent.Running();
            foreach (Tween tween in tweens)
            {
                tween.Kill(complete);
            }
            return tweens.Count;
        }

        /// <summary>Kills the running tweens whose target (Transform, ...) is the given object.</summary>
        public static int Kill(object target, bool complete = false)
        {
            List<Tween> tweens = DOTweenComponent.Running().Where(t => ReferenceEquals(t.Target, target)).ToList();
            foreach (Tween tween in tweens)
            {
                tween.Kill(complete);
            }
            return tweens.Count;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls the callback once after the delay (in unscaled time unless ignoreTimeScale is false).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence().AppendInterval(delay);
            sequence.IndependentUpdate = ignoreTimeScale;
            sequence.onComplete = callback;
            return sequence;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        /// <summary>Number of rounds, each restarting from the start value; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops;
            return t;
        }

        /// <summary>With true the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, (a, b, t) => a + (b - a) * t,
                endValue, duration);
        }

        private static Tweener To(Transform target, System.Func<Vector3> getter, System.Action<Vector3> setter,
            Vector3 endValue, float duration, bool snapping)
        {
            return new ValueTweener<Vector3>(target, getter, setter, (a, b, t) =>
            {
                Vector3 v = a + (b - a) * t;
                return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            }, endValue, duration);
        }
    }

    /// <summary>The hidden "[DOTween]" object that advances the running tweens each frame.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;

        private readonly List<Tween> _tweens = new List<Tween>();

        internal static void Register(Tween tween)
        {
            // Re-created when it was destroyed, e.g. by a reset of the scene.
            if (_instance == null)
            {
                var gameObject = new GameObject("[DOTween]");
                DontDestroyOnLoad(gameObject);
                _instance = gameObject.AddComponent<DOTweenComponent>();
            }
            tween.CreatedFrame = Time.frameCount;
            _instance._tweens.Add(tween);
        }

        internal static List<Tween> Running()
        {
            if (_instance == null)
            {
                return new List<Tween>();
            }
            return _instance._tweens.Where(t => t.IsActive() && t.Parent == null).ToList();
        }

        private void Update()
        {
            // Tweens created in this frame (also by an onComplete below) start in the next one.
            int frame = Time.frameCount;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.IsPlaying() || tween.Parent != null || tween.CreatedFrame == frame)
                {
                    continue;
                }
                if (tween.TargetDestroyed())
                {
                    tween.Kill();
                    continue;
                }
                tween.Position += tween.IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if (tween.GotoTotal(tween.Position))
                {
                    tween.Kill();
                }
            }
            _tweens.RemoveAll(t => !t.IsActive() || t.Parent != null);
        }
    }
}
