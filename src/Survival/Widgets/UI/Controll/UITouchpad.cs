/*
 * Sends look-style axis values to the X and Y callbacks on every LateUpdate from one of three
 * sources. These are the stored pointer drag, mouse edge scrolling in the "Map" scene, or the
 * mouse axes elsewhere. The drag handlers and OnActivityPresed only store the PointerEventData;
 * LateUpdate reads its delta until OnEndDrag, StopMove or a loss of focus clears it. Every value
 * passes through Notify, which multiplies it by _sens.
 */
using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Widgets.UI.Controll
{
    public class UITouchpad : MonoBehaviour, IJoypad, IDragHandler, IEndDragHandler
    {
        public Action OnTouch;

        private float _sens = 0.3f;
        private float _speed = 1f;
        private Action<float> _axisX;
        private Action<float> _axisY;

        private PointerEventData _eventData;

        public void Listen(Action<float> X, Action<float> Y)
        {
            _axisX = X;
            _axisY = Y;
        }

        public void Unlisten()
        {
            _axisX = null;
            _axisY = null;
        }

        /// <summary>
        /// Null event data resets the sensitivity to 1 and stops the drag source; otherwise the
        /// given sensitivity applies to all later values.
        /// </summary>
        public void OnActivityPresed(PointerEventData eventData, float sens)
        {
            OnTouch?.Invoke();
            _sens = eventData != null ? sens : 1;
            _eventData = eventData;
        }

        private void LateUpdate()
        {
            if (_eventData != null)
            {
                // Scales the drag delta by 0.1 and then by _sens in Notify; a delta of (20, -10)
                // with sensitivity 0.3 sends (0.6, -0.3).
                Notify(_eventData.delta.x * 0.1f, _eventData.delta.y * 0.1f);
                return;
            }
            else if (SceneManager.GetActiveScene().name == "Map")
            {
                float x = Input.mousePosition.x;
                // Uses integer division throughout. At width 1920 the edge margin is 2560 / 1920 +
                // 5 = 6 pixels, and the step is 6 / 5 = 1 times _speed. At width 1280 the margin
                // is 7 and the step is still 1.
                var acceleration = 2560 / Screen.width + 5;
                if (x < acceleration)
                {
                    Notify(-acceleration / 5 * _speed, 0);
                    return;
                }
                if (x > Screen.width - acceleration)
                {
                    Notify(acceleration / 5 * _speed, 0);
                    return;
                }

                float y = Input.mousePosition.y;
                // Vertical edges are checked only when neither horizontal edge applies, so in a
                // corner only x scrolls. At height 1080 the margin is 2 + 5 = 7 pixels.
                acceleration = 2560 / Screen.height + 5;

                if (y < acceleration)
                {
                    Notify(0, -acceleration / 5 * _speed);
                    return;
                }
                if (y > Screen.height - acceleration)
                {
                    Notify(0, acceleration / 5 * _speed);
                    return;
                }
            }
            else
            {
                var x = Input.GetAxis("Mouse X");
                var y = Input.GetAxis("Mouse Y");
                
                // Any nonzero mouse motion is forwarded. No motion falls through to the 0,0 below.
                if (Mathf.Abs(x) > 0 || Mathf.Abs(y) > 0)
                {
                    Notify(x, y);
                    return;
                }
            }
           
            // When no source gives movement, listeners still get an explicit 0,0 on this frame.
            Notify(0,0);
        }

        public void SetSpeed(float speed)
        {
            // Only the Map edge scrolling uses _speed; drag and mouse-axis values ignore it.
            _speed = speed;
        }

        private void Notify(float x, float y)
        {
            if (_axisX != null)
            {
                _axisX.Invoke(x * _sens);
            }

            if (_axisY != null)
            {
                _axisY.Invoke(y * _sens);
            }
        }

        public void StopMove()
        {
            _eventData = null;
            Notify(0, 0);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            _eventData = eventData;
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            _eventData = null;
        }
        
        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                // Losing focus clears the drag and sends 0,0, so the view does not keep moving
                // while the app is in the background.
                StopMove();
            }
        }
    }
}
