// Small replacement written for this project for the DOTween tween library (no code copied from it).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>Calls the callback once after the delay.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return new Sequence(delay).OnComplete(callback);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, () => target.localScale, v => target.localScale = v, end, duration);
        }
    }

    /// <summary>The "[DOTween]" object that advances the running tweens each frame.</summary>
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
            _instance._tweens.Add(tween);
        }

        private void Update()
        {
            // Tweens created in this frame (also by an onComplete below) start in the next one.
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.CreatedFrame == Time.frameCount)
                {
                    continue;
                }
                tween.Position += Time.deltaTime;
                if (tween.TargetDestroyed())
                {
                    _tweens.Remove(tween);
                }
                else if (tween.Goto(tween.Position))
                {
                    _tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
