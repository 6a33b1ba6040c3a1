using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// A button that calls its listeners on a click: the plain one, and the one given a uid.
    /// Listening again replaces the earlier listener of that form.
    /// </summary>
    public class UISimpleButton : MonoBehaviour, IPointerClickHandler
    {
        private Action _onClick;
        private Action<string> _onClickWithUid;
        private string _uid;

        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Listen(Action<string> onClick, string uid)
        {
            _onClickWithUid = onClick;
            _uid = uid;
        }

        public void Unlisten()
        {
            _onClick = null;
            _onClickWithUid = null;
            _uid = null;
        }

        public void Click()
        {
            _onClick?.Invoke();
            _onClickWithUid?.Invoke(_uid);
        }

        /// <summary>
        /// Like the event system, a hidden or disabled button takes no clicks.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
            {
                Click();
            }
        }
    }
}
