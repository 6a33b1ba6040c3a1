using System;
using System.Collections;
using UnityEngine;

namespace Survival.Views
{
    /// <summary>
    /// Plays a drop container's opening: its view shows for the duration, then the action runs.
    /// A Run while one plays is dropped; the playing one calls back.
    /// </summary>
    public class Opening : MonoBehaviour
    {
        [SerializeField] private float _duration = 1f;
        [SerializeField] private GameObject _view;

        public bool IsPlaying { get; private set; }

        public void Run(Action onOpened)
        {
            if (IsPlaying)
            {
                return;
            }
            StartCoroutine(Play(onOpened));
        }

        private IEnumerator Play(Action onOpened)
        {
            IsPlaying = true;
            _view.SetActive(true);
            yield return new WaitForSeconds(_duration);
            _view.SetActive(false);
            IsPlaying = false;
            onOpened();
        }
    }
}
