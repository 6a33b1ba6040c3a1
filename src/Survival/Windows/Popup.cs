using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIPanels;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Base of the popups: the popup view under the windows' root with the localized text of
    /// the popup and its OK; an OK closes the popup, then runs the popup's answer.
    /// </summary>
    public abstract class Popup<TParam> : IWindow<TParam>
    {
        [Inject] private UIPopupPanel _view;
        [Inject] protected OnBack Back;
        [Inject] protected LocalizationManager Localization;

        protected TParam Param;

        public string Uid => GetType().Name;

        public void SetParam(TParam param)
        {
            Param = param;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Show(Text(), () =>
            {
                Back.Fire();
                Ok();
            });
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        protected abstract string Text();

        protected virtual void Ok()
        {
        }
    }
}
