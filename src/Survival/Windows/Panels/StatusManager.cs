/*
 * Connects the HUD status bar to the show and hide status signals: Listen subscribes the view's
 * handlers and Unlisten removes them, logging instead of throwing if Zenject rejects removing the
 * show handler.
 */
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class StatusManager
    {
        private readonly UIHudStatusBar _view;
        private readonly StatusSignals _status;

        public StatusManager(UIHudStatusBar view, Survival.Signals.StatusSignals status)
        {
            _view = view;
            _status = status;
        }

        public void Listen()
        {
            _status.Show.Listen(_view.ShowStatus);
            _status.Hide.Listen(_view.HideStatus);
        }

        public void Unlisten()
        {
            _status.Hide.Unlisten(_view.HideStatus);
            // Hide is removed first and outside the try block, so it is already unsubscribed if
            // this removal fails.
            try
            {
                _status.Show.Unlisten(_view.ShowStatus);
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[StatusManage.Unlisten] Zenject Error Unlisten ShowStatus");
                Debug.LogError(e.Message);
            }
            
        }

    }
}
