using System;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Cells_Controllers
{
    /// <summary>
    /// One production slot of a station: state 0 closed (bought with dublons, or the first one by
    /// a video), 1 empty, 2 cooking (timer and speed-up price), 3 done (take). It shows the item
    /// made, blinks when done and shows a short hint of what was taken.
    /// </summary>
    public class UIBonfireProgressSlot : MonoBehaviour
    {
        private const float HINT_TIME = 1.5f;

        [SerializeField] private GameObject[] _states = new GameObject[4];
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _firstBuy;
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private UISimpleButton _speedUp;
        [SerializeField] private Text _costBuy;
        [SerializeField] private Text _costSpeedUp;
        [SerializeField] private Text _timer;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private GameObject _blink;
        [SerializeField] private GameObject _hint;
        [SerializeField] private Text _hintText;
        [SerializeField] private Image _hintIcon;

        /// <summary>
        /// The first buy is offered by a video, the others for dublons at the cost.
        /// </summary>
        public void SetCostBuy(int cost, bool firstBuy)
        {
            _costBuy.text = cost.ToString();
            _firstBuy.gameObject.SetActive(firstBuy);
            _buy.gameObject.SetActive(!firstBuy);
        }

        public void SetCostSpeedup(int cost)
        {
            _costSpeedUp.text = cost.ToString();
        }

        public void SetState(int state)
        {
            for (var i = 0; i < _states.Length; i++)
            {
                _states[i].SetActive(i == state);
            }
        }

        public void SetItem(Item item, int count)
        {
            Other.UISupport.UISupport.SetSprite(_icon, item.Icon);
            _icon.gameObject.SetActive(true);
            _count.text = count.ToString();
        }

        public void ResetItem()
        {
            _icon.gameObject.SetActive(false);
            _count.text = string.Empty;
        }

        /// <summary>
        /// Seconds left as minutes and seconds, for example 75 shows 01:15.
        /// </summary>
        public void SetTimer(int seconds)
        {
            _timer.text = $"{seconds / 60:00}:{seconds % 60:00}";
        }

        public void Listen(Action onBuy, Action onTake, Action onSpeedUp, Action onFirstBuy)
        {
            _buy.Listen(onBuy);
            _take.Listen(onTake);
            _speedUp.Listen(onSpeedUp);
            _firstBuy.Listen(onFirstBuy);
        }

        public void Unlisten()
        {
            _buy.Unlisten();
            _take.Unlisten();
            _speedUp.Unlisten();
            _firstBuy.Unlisten();
        }

        public void SetBlink(bool cond)
        {
            _blink.SetActive(cond);
        }

        public void ShowHint(string text, string icon)
        {
            _hintText.text = text;
            Other.UISupport.UISupport.SetSprite(_hintIcon, icon);
            _hint.SetActive(true);
            CancelInvoke(nameof(HideHint));
            Invoke(nameof(HideHint), HINT_TIME);
        }

        private void HideHint()
        {
            _hint.SetActive(false);
        }
    }
}
