/*
 * Connects marker signals to the HUD marker view. The constructor subscribes to the marker add and
 * remove signals and to level unload. Markers that are added or removed are passed on to the view.
 * On unload all three subscriptions are dropped, including the unload handler itself. The other
 * members pass calls to the view: attaching it to a parent, changing a marker's look, running or
 * clearing the island marker, and calling its LateUpdate on each late step.
 */
using Acme.Gui.Interfaces;
using LoadLevelManager.Signals;
using Markers.Models;
using Markers.Signals;
using Spreadsheets.Stepables;
using Survival;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;

namespace Markers
{
    public class HudMarkerManager : IHud, ILateStepable, IPanel
    {
        private readonly UIHudMarkerView _view;
        private readonly ListenMarker _listen;
        private readonly UnlistenMarker _unlisten;
        private readonly UnloadLevel _unloadLevel;
        private readonly UiPointer _uiPointer;
        private readonly DiContainer _container;

        private Vector2 _firstVector2;
        private Vector2 _secondVector2;
        private float _angle;

        private Transform _parent;
        
        public HudMarkerManager(UIHudMarkerView view, ListenMarker listen, UnlistenMarker unlisten, UnloadLevel unloadLevel)
        {
            _view = view;
            _listen = listen;
            _unlisten = unlisten;
            _unloadLevel = unloadLevel;
            
            // Subscriptions start here and last until UnLoad.
            _listen.Listen(CreateMarker);
            _unlisten.Listen(RemoveMarker);
            _unloadLevel.Listen(UnLoad);
        }
        
        private void CreateMarker(Marker marker)
        {
            _view.OnCreate(marker);
        }
        
        private void RemoveMarker(Marker marker)
        {
            _view.OnRemove(marker);
        }
        
        public void ChangeMarker(string uid, string newRomb)
        {
            _view.ChangeMarker(uid, newRomb);
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            _view.ChangeMarkerColor(uid, color);
        }
        
        #region IHud

        public string Uid => "Markers";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        /// <summary>
        /// Detach, Listen and Unlisten do nothing; signal subscriptions are handled only in the
        /// constructor and UnLoad.
        /// </summary>
        public void Detach() { }

        #endregion

        #region IPanel

        public void Listen() { }

        public void Unlisten() { }
        
        #endregion


        public bool RunIslandMarker()
        {
            // A null or empty IsSeeIslandMarker means there is no island marker to run, which is
            // reported as false.
            if (string.IsNullOrEmpty(_view.IsSeeIslandMarker))
                return false;
            _view.RunMarker(_view.IsSeeIslandMarker);
            return true;
        }

        public void ClearIslandMarker()
        {
            _view.IsSeeIslandMarker = string.Empty;
        }

        private void UnLoad()
        {
            _listen.Unlisten(CreateMarker);
            _unlisten.Unlisten(RemoveMarker);
            // After this the manager no longer reacts to any of the three signals, including a
            // later unload.
            _unloadLevel.Unlisten(UnLoad);
        }

        /// <summary>
        /// True while the view's GameObject or any of its parents is inactive.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void LateStep()
        {
            _view.LateUpdate();
        }
    }
}
