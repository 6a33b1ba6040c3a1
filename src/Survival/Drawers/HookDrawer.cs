using System;
using System.Collections.Generic;
using Survival.Components;
using Survival.Helpers;
using UnityEngine;
using Zenject;

namespace Survival.Drawers
{
    /// <summary>
    /// The hook thrown into the sea. PressStart and Press charge the throw (0 to 1 with time),
    /// Drop throws it ahead from the camera to the charge times MaxDistance; it flies at FlySpeed
    /// and on landing catches the floating items along its line (collide with the distance) or
    /// misses. Then PressStart and Press reel the line back in (1 down to 0) and Take hands over
    /// the caught items' uids.
    /// </summary>
    public class HookDrawer : ITickable
    {
        private enum State
        {
            InHand,
            Charging,
            Flying,
            InWater,
            Reeling
        }

        public float MaxDistance = 18f;
        public float ChargeSpeed = 1f;
        public float FlySpeed = 15f;
        public float ReelSpeed = 0.5f;
        public float CatchRadius = 1.5f;
        public float WaterLevel = 0f;

        /// <summary>
        /// Speeds up the charge of the next throw (1 is normal); back to 1 when the hook returns.
        /// </summary>
        public float DropSpeed = 1f;

        private readonly Caster _caster;
        private readonly List<string> _caught = new List<string>();
        private Action<double> _collide;
        private Action _miss;

        private State _state = State.InHand;
        private bool _pressing;
        private float _pressTime;
        private float _startValue;
        private float _charge;
        private float _line;
        private float _distance;
        private float _flown;
        private Vector3 _origin;
        private Vector3 _direction;

        public HookDrawer(Caster caster)
        {
            _caster = caster;
        }

        public void Listen(Action<double> collide, Action miss)
        {
            _collide = collide;
            _miss = miss;
        }

        /// <summary>
        /// In hand this starts the charge, in the water it starts (or resumes) reeling in.
        /// </summary>
        public void PressStart()
        {
            if (_state == State.InHand)
            {
                _state = State.Charging;
                _charge = 0f;
            }
            else if (_state == State.InWater)
            {
                _state = State.Reeling;
            }

            _pressing = true;
            _pressTime = Time.time;
            _startValue = _state == State.Reeling ? _line : _charge;
        }

        /// <summary>
        /// Returns the charge while charging and the line left out while reeling.
        /// </summary>
        public float Press()
        {
            var held = _pressing ? Time.time - _pressTime : 0f;
            switch (_state)
            {
                case State.Charging:
                    _charge = Mathf.Min(1f, _startValue + held * ChargeSpeed * DropSpeed);
                    return _charge;
                case State.Reeling:
                    _line = Mathf.Max(0f, _startValue - held * ReelSpeed);
                    return _line;
                default:
                    return _line;
            }
        }

        public void StopPress()
        {
            Press();
            _pressing = false;
        }

        /// <summary>
        /// Throws the charged hook ahead of the camera, level with the water.
        /// </summary>
        public void Drop()
        {
            if (_state != State.Charging)
            {
                return;
            }

            var cam = Camera.main.transform;
            _origin = cam.position;
            _direction = new Vector3(cam.forward.x, 0f, cam.forward.z).normalized;
            _distance = _charge * MaxDistance;
            _flown = 0f;
            _pressing = false;
            _state = State.Flying;
        }

        public void Tick()
        {
            if (_state != State.Flying)
            {
                return;
            }

            _flown = Mathf.Min(_distance, _flown + FlySpeed * Time.deltaTime);
            if (_flown < _distance)
            {
                return;
            }

            Land();
        }

        /// <summary>
        /// The line lies from the origin to the landing point; every floating item near it is
        /// caught and leaves the water.
        /// </summary>
        private void Land()
        {
            _state = State.InWater;
            _line = 1f;
            var start = new Vector3(_origin.x, WaterLevel, _origin.z);
            var items = _caster.SphereCastAll<PickableComponent>(start, _direction, _distance, CatchRadius,
                LayerMask.GetMask("Item"));
            foreach (var item in items)
            {
                if (!item || item.Special)
                {
                    continue;
                }

                _caught.Add(item.Uid);
                item.Destroy();
            }

            if (_caught.Count > 0)
            {
                _collide?.Invoke(_distance);
            }
            else
            {
                _miss?.Invoke();
            }
        }

        /// <summary>
        /// Hands over the caught items' uids and puts the hook back in hand.
        /// </summary>
        public string[] Take()
        {
            var items = _caught.ToArray();
            HookDefaulState();
            return items;
        }

        public void HookDefaulState()
        {
            _caught.Clear();
            _state = State.InHand;
            _pressing = false;
            _charge = 0f;
            _line = 0f;
            DropSpeed = 1f;
        }
    }
}
