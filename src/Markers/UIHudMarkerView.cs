/*
 * Shows world-space markers as HUD panels: OnCreate clones one UIMarkerPanel per marker Uid,
 * OnRemove destroys it, and LateUpdate repositions or hides the panels on every other frame.
 * DrawMarker projects a marker to the screen and hides it when a wall lies in between. Markers
 * behind the camera are hidden, or pinned into an inset box if they are always visible. Pause and
 * shark-attack signals override this: a pause hides all panels, and an attack hides every
 * non-enemy panel, which LateUpdate then skips until the attack ends. Any panel shown or hidden
 * sets a flag that FixedUpdate turns into one delayed UpdateInterfaceTree signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using DefaultNamespace.Survival.Ai.Enemy;
using InteractableInterface.Signals;
using Markers.Models;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Markers
{
    public class UIHudMarkerView : AbstractPanel
    {
        /// <summary>
        /// Prefab cloned for each marker. Its romb height also sizes the edge box computed in
        /// Start.
        /// </summary>
        [SerializeField] private UIMarkerPanel _marker;
        
        [Inject] Movement _movement;
        [Inject] private UiPointer _uiPointer;
        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private Pause _pause;
        [Inject] private SharkAttacked _sharkAttacked;
        [Inject] private UIHudControlsPanel _controlsPanel;
        [Inject] EnemyModels _enemyModels;
        
        private Transform _player;
        private Vector3 _lookDirection;
        private Vector3 _uiDirection;
        private Vector3 _screenPoint;
        private Vector3 _vector3Max = Vector3.zero;
        private Vector3 _vector3Min = Vector3.zero;
        /// <summary>
        /// Markers in the order LateUpdate draws them.
        /// </summary>
        private List<Marker> _markers = new List<Marker>();
        /// <summary>
        /// Maps each Uid to its panel. An entry can hold a destroyed panel, which compares equal to
        /// null.
        /// </summary>
        private Dictionary<string, UIMarkerPanel> _objects = new Dictionary<string, UIMarkerPanel>();
        /// <summary>
        /// Station entries read once in OnCreate, only for Bubble markers.
        /// </summary>
        private Dictionary<Marker, Data> _data = new Dictionary<Marker, Data>();
        
        
        private float _vectorLenght;
        private float _circleRad;
        private float _dot;
        /// <summary>
        /// Flipped on each LateUpdate, so the marker pass runs on every other frame.
        /// </summary>
        private bool _update;
        
        private Camera _cam;
        private Coroutine _routineWaitUpdate;
        private bool _isPause;
        private bool _isAttack;

        /// <summary>
        /// Uid of the island marker whose romb sits near the screen centre after the last island
        /// pass. CheckMarker and RunMarker clear it.
        /// </summary>
        public string IsSeeIslandMarker;

        /// <summary>
        /// Set whenever a panel changes its active state. FixedUpdate uses it to fire
        /// UpdateInterfaceTree after a delay.
        /// </summary>
        private bool _needUpdateInterface;

        private void Start()
        {
            _cam = Camera.main;
            _player = _cam.transform;
            float rombSize = _marker.Size / 2;
            
            // Builds the edge box for markers behind the camera. With UiPosition (540, 960) and
            // rombSize 20, max is (1060, 1900) and min is (20, 20). If UiPosition is half the
            // screen size, that is the screen inset by half a romb on each side.
            _vector3Max = _uiPointer.UiPosition + new Vector3(_uiPointer.UiPosition.x - rombSize, _uiPointer.UiPosition.y - rombSize, 0); 
            _vector3Min = _uiPointer.UiPosition - new Vector3(_uiPointer.UiPosition.x - rombSize, _uiPointer.UiPosition.y - rombSize, 0);
            // Squared distance from UiPosition to the box corner. In the example above this is
            // 520² + 940² = 1154000, and DrawMarker compares squared lengths against it.
            _circleRad = (_vector3Max - _uiPointer.UiPosition).sqrMagnitude;
            
            _pause.Listen(Pause);
            _sharkAttacked.Listen(SharkAttacked);
            
            // Parents the view under the controls panel at sibling index 2, which fixes its draw
            // order among that panel's children.
            transform.SetParent(_controlsPanel.transform);
            transform.SetSiblingIndex(2);
        }

        /// <summary>
        /// Adds a panel for a marker only once. A marker object or Uid that is already known is
        /// ignored, so a second marker with a live Uid gets no panel.
        /// </summary>
        public void OnCreate(Marker marker)
        {
            
            if (_markers.Contains(marker))
                return;
            
            if (_objects.ContainsKey(marker.Uid))
                return;


            UIMarkerPanel panel = Instantiate(_marker, transform, false);
            
            InteractableInterface.StandartView.InteractableComponentMarker interactableComponent = panel.transform.GetComponent<InteractableInterface.StandartView.InteractableComponentMarker>();
            interactableComponent.SetComponentUid(marker);

            if (!string.IsNullOrEmpty(marker.Icon))
                panel.SetIcon(marker.Icon);
            
            if (!string.IsNullOrEmpty(marker.NewRomb))
                panel.SetRomb(marker.NewRomb);
        
            panel.SetColor(marker.IconColor, marker.CircleColor);

            // Pulse markers start selected, and only in this case is IsAlwaysSelect copied.
            if (marker.IsPulse)
            {
                interactableComponent.Select();
                interactableComponent.IsAlwaysSelect = marker.IsAlwaysSelect;
            }
            
            if(marker.OnClick!=null)
                panel.GetComponent<Survival.Widgets.UI.Button.UISimpleButton>().Listen(marker.OnClick);
            
            if(marker.OnClickWithUID != null)
                panel.GetComponent<Survival.Widgets.UI.Button.UISimpleButton>().Listen(marker.OnClickWithUID, marker.Uid);
            
            // An ArrowSize of 0 means scale 1.
            if(marker.WithArrow)
                panel.CreateArrow(marker.Position, marker.ArrowSize == 0 ? 1f : marker.ArrowSize);
            
            _objects.Add(marker.Uid, panel);
            
            _markers.Add(marker);

            // Bubble markers must be StationMarker instances whose data holds a "Recipie" entry,
            // or the cast or First throws. Durations and TimeStamps keep the data order, and the
            // recipe value later indexes both arrays.
            if (marker.MarkerType == Marker.Type.Bubble)
            {
                StationInstance stationInstance = ((Models.StationMarker) marker).Instance;
                LongEntry[] durations = stationInstance.Data.Where(le => le.Key.Contains("Duration")).ToArray();
                LongEntry[] timeStamps = stationInstance.Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
                LongEntry recipe = stationInstance.Data.First(le => le.Key.Equals("Recipie"));
                _data[marker] = new Data()
                {
                    Durations = durations,
                    TimeStamps = timeStamps,
                    Recipe = recipe
                };
            }

            // A marker created during a pause, or a non-enemy marker created during an attack, is
            // hidden at once along with its arrow. This matches what the signal handlers did to
            // the existing panels.
            if (_isPause || (_isAttack && !IsEnemyMarker(marker)))
            {
                DisableMarker(marker.Uid, true);
            }
        }

        /// <summary>
        /// Unknown Uids are ignored, and the null check also skips a panel whose object has been
        /// destroyed.
        /// </summary>
        public void ChangeMarker(string uid, string newRomb)
        {
            if(!_objects.TryGetValue(uid, out UIMarkerPanel panel))
                return;

            if (panel != null)
            {

                panel.SetRomb(newRomb);
            }
        }
        
        public void ChangeMarkerColor(string uid, Color color)
        {
            if(!_objects.TryGetValue(uid, out UIMarkerPanel panel))
                return;
            if (panel != null)
                panel.SetColor(color, Color.red);
        }

        public void OnRemove(Marker marker)
        {
            if (!_markers.Contains(marker)) 
                return;
            
            _markers.Remove(marker);
            
            // A destroyed panel's Uid leaves _objects too, so a later OnCreate with that Uid is shown.
            if (_objects[marker.Uid]==null)
            {
                _objects.Remove(marker.Uid);
                return;
            }
            
            _objects[marker.Uid].Destroy();
            _objects.Remove(marker.Uid);
        }

        /// <summary>
        /// Each pass decides for each marker whether to draw or hide it. DrawMarker may still hide
        /// a panel that is behind a wall or behind the camera.
        /// </summary>
        public void LateUpdate()
        {
            if (_isPause)
                return;

            _update = !_update;

            if (!_update)
                return;
            
            bool isSomeMarkerViewedToPlayer = false;
            
            foreach (var marker in _markers)
            {

                // Non-enemy markers are left as SharkAttacked hid them.
                if (_isAttack && !IsEnemyMarker(marker))
                {
                    continue;
                }
                
                
                if (marker.Hide)
                {
                    // Hidden markers keep their arrow state. Only pause, attack and creation hide
                    // arrows.
                    DisableMarker(marker.Uid, false);
                    continue;
                }
                
                //Distance
                float distance = Vector3.Distance(_player.position, marker.Position);
                // A marker whose Less is false shows only at DrawDistance or farther, and one
                // whose Less is true shows only within it. With DrawDistance 50, a marker 30 away
                // is hidden when Less is false and drawn when it is true.
                bool less = marker.Less;

                //Показ islands
                if (marker.NewRomb.Contains("island"))
                {
                    // Markers whose NewRomb contains "island" ignore DrawDistance. They are shown
                    // only while the player is within 300 units of the world origin.
                    if (_player.position.magnitude > 300)
                    {
                        DisableMarker(marker.Uid, false);
                    }
                    else
                    {
                        DrawMarker(marker);
                        // Once one island marker passes CheckMarker, later ones are drawn without
                        // a check, so IsSeeIslandMarker keeps the first match.
                        if (!isSomeMarkerViewedToPlayer)
                            isSomeMarkerViewedToPlayer = CheckMarker(marker);
                    }

                    continue;
                }

                //Показ остальных маркеров
                if (!less)
                {
                    if (distance < marker.DrawDistance)
                    {
                        DisableMarker(marker.Uid, false);
                    }
                    else
                    {
                        DrawMarker(marker);
                    }
                }
                else
                {
                    if (distance > marker.DrawDistance)
                    {
                        DisableMarker(marker.Uid, false);
                    }
                    else
                    {
                        DrawMarker(marker);
                    }
                }
            }
        }

        private void FixedUpdate()
        {
            if (_needUpdateInterface)
            {
                UpdateInterface();
            }
        }

        private int _delayUpdateInterface;

        /// <summary>
        /// Counts FixedUpdate steps while a change is pending and fires UpdateInterfaceTree on the
        /// 50th step, then clears the flag. At Unity's default fixed step of 0.02 s that is about
        /// one second, and changes made in between share the one signal.
        /// </summary>
        private void UpdateInterface()
        {
            _delayUpdateInterface++;
            if(_delayUpdateInterface < 50)
                return;
            _delayUpdateInterface = 0;
            _needUpdateInterface = false;
            _updateInterfaceTree.Fire();
        }

        /// <summary>
        /// A marker passes when its panel is active and in romb mode. Its local position must also
        /// lie within a quarter of the romb size from the origin on both axes, but not exactly at
        /// the origin. With Size 80, that means |x| and |y| are below 20.
        /// </summary>
        private bool CheckMarker(Marker marker)
        {
            IsSeeIslandMarker = string.Empty;

            UIMarkerPanel panel = _objects[marker.Uid];
            if(panel == null)
                return false;
            
            if (panel.gameObject.activeSelf && panel.gameObject.activeInHierarchy && panel.IsRomb() &&
                panel.transform.localPosition != Vector3.zero)
            {
                if(Mathf.Abs(panel.transform.localPosition.x) < panel.Size / 4)
                {
                    if(Mathf.Abs(panel.transform.localPosition.y) < panel.Size / 4)
                    {
                        IsSeeIslandMarker = marker.Uid;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A marker counts as an enemy marker when its Icon string equals the Icon of any enemy
        /// model. A null Icon never matches.
        /// </summary>
        private bool IsEnemyMarker(Marker marker)
        {
            if (marker.Icon == null)
                return false;
            foreach (var enemyModel in _enemyModels.GetAll())
            {
                if (marker.Icon == enemyModel.Icon)
                {
                    return true;
                }
            }
            return false;
        }
        

        private void Pause(bool pause)
        {
            // An active attack takes priority: a pause signal during an attack is only recorded,
            // and the markers stay as the attack set them.
            if (_isAttack)
            {
                _isPause = pause;
                return;
            }
            
            // Without an attack, pausing hides every panel and its arrow. Resuming draws every
            // marker straight away rather than waiting for LateUpdate.
            _isPause = pause;
            foreach (var marker in _markers)
            {
                if (pause)
                    DisableMarker(marker.Uid, true);
                else
                    DrawMarker(marker);
            }
        }

        /// <summary>
        /// When an attack starts, the panels and arrows of all non-enemy markers are hidden, and
        /// when it ends every marker is drawn. Enemy markers keep being updated by LateUpdate
        /// during the attack.
        /// </summary>
        private void SharkAttacked(bool isAttack)
        {
            _isAttack = isAttack;
            Debug.Log("SharkAtttack = " + isAttack);
            
            foreach (var marker in _markers)
            {
                if (_isAttack)
                {
                    if (IsEnemyMarker(marker))
                    {
                        continue;
                    }
                    DisableMarker(marker.Uid, true);
                }
                else
                    DrawMarker(marker);
            }
        }

        /// <summary>
        /// withArrow true also hides the world arrow, and a destroyed panel is skipped. The Uid
        /// must be in _objects, or the indexer throws.
        /// </summary>
        private void DisableMarker(string uid, bool withArrow)
        {
            UIMarkerPanel panel = _objects[uid];
            
            if (panel == null)
                return;
            
            if (panel.gameObject.activeSelf)
            {
                panel.Deactivate();
                _needUpdateInterface = true;
            }

            if (withArrow)
                panel.ShowArrow(false);
        }

        /// <summary>
        /// Runs a marker's OnClick by Uid. It does nothing when the Uid is unknown, the panel is
        /// destroyed or there is no OnClick. IsSeeIslandMarker is cleared before the callback.
        /// </summary>
        public void RunMarker(string uid)
        {
            Marker marker = _markers.Find(x => x.Uid == uid);

            if (marker == null)
                return;
            
            UIMarkerPanel panel = _objects[marker.Uid];

            if (panel == null)
                return;

            IsSeeIslandMarker = string.Empty;
            if (marker.OnClick == null) return;
            marker.OnClick();
            
            Debug.Log("CLICKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKKK");
        }
        
        private void DrawMarker(Marker marker)
        {
            if (marker == null)
                return;

            UIMarkerPanel panel = _objects[marker.Uid];

            if (panel == null)
                return;

            // Drawing a marker always re-shows its arrow, even when the panel itself ends up
            // hidden below.
            panel.ShowArrow(true);
            _screenPoint = _uiPointer.WorldToScreenPoint(marker.Position);
            
            _lookDirection = marker.Position - _player.position;
            // A positive dot product means the marker lies less than 90 degrees from the camera's
            // forward direction.
            _dot = Vector3.Dot(_player.forward, _lookDirection.normalized);
            
            if (_dot > 0)
            {
                // The ray runs from the camera to the marker, so only Wall, Foundation and Tools
                // colliders between them hide the panel. The panel is still moved, so it is
                // already in place when it reappears.
                bool raycast = Physics.Raycast(_player.position, _lookDirection, _lookDirection.magnitude, LayerMask.GetMask("Wall", "Foundation", "Tools"));
                
                if (raycast)
                {
                    if (panel.gameObject.activeSelf)
                    {
                        panel.Deactivate();
                        _needUpdateInterface = true;
                    }
                }
                else
                {
                    if (!panel.gameObject.activeSelf)
                    {
                        panel.Activate();
                        _needUpdateInterface = true;
                    }
                }
      
                
                panel.SetPosition(_screenPoint);

                // A scale of 1 leaves the panel's current scale unchanged.
                if (marker.Scale != 1)
                    panel.Scale(marker.Scale);

                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    // GetTimer must run before NormalTime, because it resets an out-of-range
                    // recipe index to -1, which NormalTime reads as no recipe. An empty text means
                    // the timer has run out, and that turns the flash on.
                    string text = GetTimer(marker);
                    _objects[marker.Uid].DoFlash(text.Equals(string.Empty));
                    panel.SetTimer(text, NormalTime(marker));
                }
            }
            else if (marker.IsAlwaysVisible)
            {
                
                // For a marker behind the camera, the offset from UiPosition to the projected
                // point is flattened and stretched to at least the edge radius. It is then negated
                // and clamped into the box from Start.
                _uiDirection = _screenPoint - _uiPointer.UiPosition;
                _uiDirection.z = 0;

                // Offsets inside the radius are scaled by the ratio of squared lengths. With
                // _circleRad 1154000 and an offset of squared length 288500, the factor is 4.
                _vectorLenght = _uiDirection.sqrMagnitude > _circleRad ? 1 : _circleRad / _uiDirection.sqrMagnitude;

                _screenPoint = _uiPointer.UiPosition - _uiDirection * _vectorLenght;

                _screenPoint = UiPointer.ClampVector(_screenPoint, _vector3Min, _vector3Max);

                if (!panel.gameObject.activeSelf)
                {
                    panel.Activate();
                    _needUpdateInterface = true;
                }
                
                panel.SetPosition(_screenPoint);

                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    string text = GetTimer(marker);
                    _objects[marker.Uid].DoFlash(text.Equals(string.Empty));
                    _objects[marker.Uid].SetTimer(text, NormalTime(marker));
                }
            }
            else
            {
                // Markers behind the camera that are not always visible are hidden.
                if (panel.gameObject.activeSelf)
                {
                    panel.Deactivate();
                    _needUpdateInterface = true;
                }
            }
        }

        /// <summary>
        /// Returns the fraction of the recipe time that has elapsed, capped at 1. With a duration
        /// of 600000000 ticks (60 s) and 150000000 ticks since the timestamp, the result is 0.25.
        /// Timestamps are compared with DateTime.Now.Ticks, so they must be in the same local-time
        /// ticks.
        /// </summary>
        private float NormalTime(Marker marker)
        {
            long key = _data[marker].Recipe.Value;
            if (key == -1)
                return 0;
            long duration = _data[marker].Durations[key].Value;
            long timestamp = _data[marker].TimeStamps[key].Value;
            float result = (float) (DateTime.Now.Ticks - timestamp) / (float) duration;
            result = result > 1 ? 1 : result;
            return result;
        }

        /// <summary>
        /// Returns the remaining time as mm:ss. A recipe of -1 gives a single space, so the panel
        /// does not flash. An index outside the durations array is stored back as -1 and treated
        /// the same way.
        /// </summary>
        private string GetTimer(Marker marker)
        {
            long key = _data[marker].Recipe.Value;

            if (key == -1)
                return " ";

            if (key >= _data[marker].Durations.Length || key < 0)
            {
                _data[marker].Recipe.Value = -1;
                return " ";
            }

            long duration = _data[marker].Durations[key].Value;
            long timestamp = _data[marker].TimeStamps[key].Value;
            long time = duration - (DateTime.Now.Ticks - timestamp);

            return Timer(time);
        }
        
        /// <summary>
        /// Zero or negative time gives an empty string, which DrawMarker reads as finished. For
        /// 754000000 ticks (75.4 s) the result is "01:15".
        /// </summary>
        private string Timer(long time)
        {
            if (time <= 0)
                return string.Empty;
            
            TimeSpan timeSpan = TimeSpan.FromTicks(time);
            return $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
        }

        /// <summary>
        /// Unsubscribes the same handlers that Start registered.
        /// </summary>
        private void OnDestroy()
        {
            _pause.Unlisten(Pause);
            _sharkAttacked.Unlisten(SharkAttacked);
        }
        
        /// <summary>
        /// Station entries for one Bubble marker. Durations and TimeStamps are indexed by
        /// Recipe.Value, where -1 means no recipe.
        /// </summary>
        private class Data
        {
            public LongEntry[] Durations;
            public LongEntry[] TimeStamps;
            public LongEntry Recipe;
        }
    }
}
