/*
 * Turns pointer drags inside a touch area into a two-axis value between -1 and 1 and sends it
 * every frame to the X and Y callbacks given to Listen. The pointer handlers only update state:
 * the _drag flag, the _move vector and the knob position. Update is the only place that reads that
 * state and calls Notify, so a drag reaches listeners on the next frame. Releasing the pointer or
 * calling StopMove re-centres the knob and sends a single 0,0 pair at once.
 */
using System;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Acme.Interfaces;
using Acme.Helpers;

namespace Acme.Joys 
{
    /// <summary>
    /// On-screen joystick; each frame the listeners get the knob's offset while it is dragged,
    /// otherwise the Horizontal and Vertical input axes.
    /// </summary>
    public class UIStick : MonoBehaviour, IJoypad, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public event Action OnTouch;

        [SerializeField] private float _radius = 80.0f;
        [SerializeField] private CanvasGroup _touchObject;
        [SerializeField] private Transform _stick;
        [SerializeField] private GameObject _tutorElements;

        private RectTransform _touchTransform;
        
        private Action<float> _axisX;
        private Action<float> _axisY;

        private Vector3 _min;
        private Vector3 _max;
        private Vector3 _offset;
        private PointerEventData _eventData;
        private Vector2 _touchPosition;
        private bool _drag;
        private Vector2 _move;

        private void Awake()
        {
            // The cast works only when the touch object sits under a Canvas, where its transform
            // is a RectTransform; otherwise it throws.
            _touchTransform = (RectTransform) _touchObject.transform;
            _min.Set(-_radius, -_radius, 0);
            _max.Set(_radius, _radius, 0);
            _stick.localPosition = Vector3.zero;
        }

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
        
        private void Update()
        {
            if (_drag)
            {
                Notify(_move.x, _move.y);
                return;
            }
            Notify(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }

        private void Notify(float x, float y)
        {
            if (_axisX != null)
            {
                _axisX.Invoke(x);
            }

            if (_axisY != null)
            {
                _axisY.Invoke(y);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // OnTouch runs only when something has subscribed, and hiding the tutorial elements
            // and dimming the touch area to half alpha happen only in that case too.
            if (OnTouch != null)
            {
                OnTouch();
                GameObjectHelpers.Deactivate(_tutorElements);
                _touchObject.alpha = 0.5f;
            }
            _stick.localPosition = Vector3.zero;
            _drag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Treats the screen-space pointer position as a world point and maps it into the touch
            // area's local space, so the result is the offset from that area's pivot.
            var newPos = _touchTransform.InverseTransformPoint(eventData.position);

            // Inside the radius the offset is used as it is, and dividing by the radius keeps each
            // component within -1..1. With radius 80 and offset (40, -20), _move becomes (0.5,
            // -0.25).
            if (newPos.magnitude < _radius)
            {
                _stick.localPosition = newPos;
                _move = newPos / _radius;
            }
            else
            {
                // Outside the radius the offset is scaled back onto the circle's edge, keeping its
                // direction. An offset of (160, 0) with radius 80 puts the knob at (80, 0) and
                // gives _move (1, 0).
                var clamped = newPos / newPos.magnitude * _radius;
                _stick.localPosition = clamped;
                _move = clamped / _radius;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }
        
        public void StopMove()
        {
            _drag = false;
            _move = Vector2.zero;
            _stick.localPosition = Vector3.zero;
            // Notifies at once, so listeners see the stop without waiting for the next Update.
            Notify(0, 0);
        }
    }
}
