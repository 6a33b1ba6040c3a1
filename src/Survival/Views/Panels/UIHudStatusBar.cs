using UnityEngine;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's bar of hunger, thirst and health; StatusSignals show and hide it.
    /// </summary>
    public class UIHudStatusBar : MonoBehaviour
    {
        public void ShowStatus()
        {
            gameObject.SetActive(true);
        }

        public void HideStatus()
        {
            gameObject.SetActive(false);
        }
    }
}
