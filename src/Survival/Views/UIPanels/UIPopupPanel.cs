using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The popups' view: a text and an OK (yes) control; its close control is the no.
    /// </summary>
    public class UIPopupPanel : AbstractPanel
    {
        [SerializeField] private Text _text;
        [SerializeField] private UISimpleButton _ok;

        public void Show(string text, Action onOk)
        {
            _text.text = text;
            _ok.Listen(onOk);
            Debug.Log("[Popup] " + text);
        }

        public void Unlisten()
        {
            _ok.Unlisten();
        }
    }
}
