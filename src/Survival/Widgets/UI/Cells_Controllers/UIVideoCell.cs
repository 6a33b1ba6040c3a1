/*
 * Cell for a video offer with a show button, a timer, a step counter and a cost. Listen routes
 * clicks through the private Click to a stored callback, which Unlisten clears.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIVideoCell : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _showButton;
        [SerializeField] private Text _timer;
        [SerializeField] private Text _step;
        [SerializeField] private Text _cost;
        [SerializeField] private Image _button;

        private Action _oncClick;

        public void Listen(Action click)
        {
           _oncClick = click;
           _showButton.Listen(Click);
        }

        public void Unlisten()
        {
           _oncClick = null;
           _showButton.Unlisten();
        }

        private void Click()
        {
            _oncClick?.Invoke();
        }
        
        public void SwitchTimer(int step)
        {
            // The timer is visible only when step is below 1, that is at 0 or any negative step.
            _timer.gameObject.SetActive(step < 1);
            // The denominator is fixed at 3, so step 2 shows "2/3".
            _step.text = step + "/" + 3;
        }

        public void SetTime(string time)
        {
            _timer.text = time;
        }

        public void Activate(bool activate)
        {
            // Toggles the object of the _button image, not the _showButton that receives clicks.
            _button.gameObject.SetActive(activate);
        }
    }
}
