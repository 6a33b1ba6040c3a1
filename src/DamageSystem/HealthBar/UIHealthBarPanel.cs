using UnityEngine;
using UnityEngine.UI;

namespace DamageSystem.HealthBar
{
    /// <summary>
    /// An enemy's health bar: a slider holding the health left (0..1), shown only while it is
    /// available to show (after a hit, until death).
    /// </summary>
    public class UIHealthBarPanel : MonoBehaviour
    {
        private Slider _bar;
        private bool _availableToShow;

        public bool AvailableToShow
        {
            set
            {
                _availableToShow = value;
                Show(value);
            }
        }

        private void Awake()
        {
            _bar = new GameObject("Bar").AddComponent<Slider>();
            _bar.transform.SetParent(transform);
            _bar.value = 1f;
            Show(false);
        }

        public void Show(bool show)
        {
            _bar.gameObject.SetActive(show && _availableToShow);
        }

        public void SetNormalizedValue(float value)
        {
            _bar.value = value;
        }
    }
}
