using System;
using System.Collections;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// The player's hands: shows the held tool (an animator bool named after its use) and plays
    /// its use, calling back when the throw or the swing lands.
    /// </summary>
    public class Arms : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private float _useTime = 0.5f;
        [SerializeField] private float _swingTime = 0.3f;

        private Coroutine _routine;
        private ThingUse _drawn;

        /// <summary>
        /// The hands show a tool by its use, so the thing itself is not needed.
        /// </summary>
        public void Draw(ThingType thing, ThingUse use)
        {
            if (_drawn != use)
            {
                SetBool(_drawn, false);
            }
            _drawn = use;
            SetBool(use, true);
        }

        /// <summary>
        /// Plays the use of the tool (a throw) and calls onUsed when it is done.
        /// </summary>
        public void Use(ThingUse use, Action onUsed)
        {
            Draw(null, use);
            Play(_useTime, onUsed);
        }

        /// <summary>
        /// Plays the swing sound at once and calls hit when the swing lands.
        /// </summary>
        public void UseWeapon(Action hit, Action sound)
        {
            sound?.Invoke();
            Play(_swingTime, hit);
        }

        /// <summary>
        /// Puts the tool away and drops a use still playing.
        /// </summary>
        public void Disable()
        {
            Stop();
            SetBool(_drawn, false);
            _drawn = ThingUse.None;
        }

        private void Play(float time, Action done)
        {
            Stop();
            _routine = StartCoroutine(Wait(time, done));
        }

        private void Stop()
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }
        }

        private IEnumerator Wait(float time, Action done)
        {
            yield return new WaitForSeconds(time);
            _routine = null;
            done?.Invoke();
        }

        private void SetBool(ThingUse use, bool value)
        {
            if (_animator != null && use != ThingUse.None)
            {
                _animator.SetBool(Animator.StringToHash(use.ToString()), value);
            }
        }
    }
}
