using DamageSystem.HealthBar;
using UnityEngine;

namespace DamageSystem.HelthBar
{
    /// <summary>
    /// Makes the health bar shown over a damaged enemy; it is a child of the enemy, so it goes
    /// with it.
    /// </summary>
    public class HealthBarManager
    {
        private const float HEIGHT = 2.2f;

        public UIHealthBarPanel Create(GameObject target)
        {
            var panel = new GameObject("HealthBar").AddComponent<UIHealthBarPanel>();
            panel.transform.SetParent(target.transform);
            panel.transform.localPosition = Vector3.up * HEIGHT;
            return panel;
        }
    }
}
