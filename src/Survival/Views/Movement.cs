using System;
using Acme.Interfaces;
using Acme.Joys;
using Survival.Signals;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using Zenject;

namespace Survival.Views
{
    /// <summary>
    /// The player's body. It walks by the stick's axes through the CharacterController and turns
    /// (body yaw, camera pitch) by the touchpad's; PlayerLookAt turns it to a point over the given
    /// seconds, AutoMove walks it to a target and calls back, and Swimming is fired when it goes
    /// below the water line or comes back up. The camera is the player's eye.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class Movement : MonoBehaviour
    {
        [SerializeField] private float _speed = 3f;
        [SerializeField] private float _turnSpeed = 3f;
        [SerializeField] private float _maxPitch = 80f;
        [SerializeField] private float _waterLevel = 0f;
        [SerializeField] private float _swimDepth = 0.5f;
        [SerializeField] private float _gravity = 9.8f;
        [SerializeField] private float _climb = 2.5f;
        [SerializeField] private Transform _camera;

        [Inject] private PlayerLookAt _lookAt;
        [Inject] private AutoMove _autoMove;
        [Inject] private Signals.Swimming _swimming;

        private CharacterController _controller;
        private IJoypad _stick;
        private IJoypad _touchpad;
        private float _moveX;
        private float _moveY;
        private float _lookX;
        private float _lookY;
        private float _yaw;
        private float _pitch;

        private float _turnTime;
        private float _targetYaw;
        private float _targetPitch;

        private Transform _target;
        private float _stopDistance;
        private float _pause;
        private Action _onArrive;

        private bool _isSwim;

        private void Start()
        {
            _controller = GetComponent<CharacterController>();
            _yaw = transform.eulerAngles.y;

            _stick = FindObjectOfType<UIStick>();
            _touchpad = FindObjectOfType<UITouchpad>();
            _stick?.Listen(x => _moveX = x, y => _moveY = y);
            _touchpad?.Listen(x => _lookX = x, y => _lookY = y);

            _lookAt.Listen(LookAt);
            _autoMove.Listen(MoveTo);
        }

        private void OnDestroy()
        {
            _stick?.Unlisten();
            _touchpad?.Unlisten();
            _lookAt.Unlisten(LookAt);
            _autoMove.Unlisten(MoveTo);
        }

        private void Update()
        {
            Turn();
            Walk();
            CheckWater();
        }

        private void Turn()
        {
            if (_turnTime > 0)
            {
                // Each frame covers its share of the time left, so the turn ends on time.
                var part = Mathf.Min(1f, Time.deltaTime / _turnTime);
                _turnTime -= Time.deltaTime;
                _yaw += Mathf.DeltaAngle(_yaw, _targetYaw) * part;
                _pitch += (_targetPitch - _pitch) * part;
            }
            else
            {
                _yaw += _lookX * _turnSpeed;
                _pitch = Mathf.Clamp(_pitch - _lookY * _turnSpeed, -_maxPitch, _maxPitch);
            }

            transform.rotation = Quaternion.Euler(0f, _yaw, 0f);
            _camera.rotation = Quaternion.Euler(_pitch, _yaw, 0f);
        }

        /// <summary>
        /// The stick walks relative to where the body faces; an auto move walks straight to its
        /// target and gives way to the stick.
        /// </summary>
        private void Walk()
        {
            var rad = _yaw * Mathf.Deg2Rad;
            var forward = new Vector3(Mathf.Sin(rad), 0f, Mathf.Cos(rad));
            var right = new Vector3(Mathf.Cos(rad), 0f, -Mathf.Sin(rad));
            var move = forward * _moveY + right * _moveX;

            if (move.sqrMagnitude > 0 || !_target)
            {
                _target = null;
            }
            else
            {
                move = _target.position - transform.position;
                move.y = 0;
                if (move.magnitude <= _stopDistance)
                {
                    Arrive();
                    return;
                }
            }

            if (move.sqrMagnitude > 1)
            {
                move = move.normalized;
            }
            // A swimmer that swims first rises by _climb (over the raft's deck or an island's shore),
            // so it climbs onto the one it reaches.
            var lift = _isSwim && move.sqrMagnitude > 0 ? _climb : 0f;
            _controller.Move(move * (_speed * Time.deltaTime) + Vector3.up * lift);
            // Gravity holds the body on what is under it; with nothing there it falls to swimming depth.
            _controller.Move(Vector3.down * Mathf.Min(_gravity * Time.deltaTime + lift, transform.position.y - _waterLevel + _swimDepth));
        }

        private void CheckWater()
        {
            var swim = transform.position.y < _waterLevel;
            if (swim != _isSwim)
            {
                _isSwim = swim;
                Debug.Log("[Movement] swimming " + swim + " at " + transform.position);
                _swimming.Fire(swim);
            }
        }

        private void LookAt(Vector3 point, float time)
        {
            var direction = point - _camera.position;
            var flat = new Vector3(direction.x, 0f, direction.z).magnitude;
            _targetYaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            _targetPitch = Mathf.Clamp(-Mathf.Atan2(direction.y, flat) * Mathf.Rad2Deg, -_maxPitch, _maxPitch);
            // A zero time turns on the next frame.
            _turnTime = Mathf.Max(time, 0.0001f);
        }

        private void MoveTo(Transform target, float stopDistance, float pause, Action onArrive)
        {
            _target = target;
            _stopDistance = stopDistance;
            _pause = pause;
            _onArrive = onArrive;
            LookAt(target.position, pause);
        }

        private void Arrive()
        {
            _target = null;
            Invoke(nameof(CallArrive), _pause);
        }

        private void CallArrive()
        {
            var onArrive = _onArrive;
            _onArrive = null;
            onArrive?.Invoke();
        }
    }
}
