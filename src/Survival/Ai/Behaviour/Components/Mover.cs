/*
 * Moves an enemy's CharacterController toward the last Point assigned. Motion combines constant
 * speed with a downward gravity term, and the enemy turns only about the vertical axis to face the
 * target. Setting Point starts motion, and Move stops it within _minDistance of the target. Each
 * change of the moving flag is passed to the controller's InMove, and LateUpdate calls the
 * controller's CheckMoveActity every frame, even while paused.
 */
using Survival.Ai.Behaviour.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Behaviour.Components
{
    [RequireComponent(typeof(CharacterController))]
    public class Mover : MonoBehaviour, IMover
    {
        /// <summary>
        /// This is added as a constant downward velocity each frame, not accumulated as an
        /// acceleration.
        /// </summary>
        private const float GRAVITY = 9.8f;
        [SerializeField] private float _speed = 1.0f;
        [SerializeField] private float _minDistance = 1.0f;

        private CharacterController _character;
        private IMoveController _controller;
        private float _minSqrDistance;
        private bool _inMove;
        private Vector3 _point;

        public void Initialize(IMoveController controller, float speed)
        {
            this._controller = controller;
            this._speed = speed;
        }

        public Vector3 Point
        {
            set 
            {
                SetMotion(true);
                _point = value;
            }
        }

        public bool Pause { private get; set; }

        private void LateUpdate() 
        {
            this._controller.CheckMoveActity();

            if (!Pause)
            {
                if (_inMove && _character.enabled)
                {
                    Move();
                }
            }
        }

        protected void Awake()
        {
            _character = GetComponent<CharacterController>();
            this._minSqrDistance = _minDistance * _minDistance;
        }

        private void Move()
        {
            var p = _point;
            var motion = p - transform.position;
            // With _minDistance 1, a target 0.8 units away gives 0.64, which is below 1, so motion
            // stops.
            bool isMooved = Vector3.SqrMagnitude(motion) < _minSqrDistance;

            SetMotion(!isMooved);

            if (isMooved)
            {
                return;
            }

            motion = motion.normalized * _speed + Vector3.down * GRAVITY;

            // Uses the enemy's own height so it turns without tilting.
            transform.LookAt(new Vector3(p.x, transform.position.y, p.z));
            
            _character.Move(motion * Time.deltaTime);
        }

        private void SetMotion(bool inMove)
        {
            if (_inMove != inMove)
            {
                _inMove = inMove;
                _controller.InMove = _inMove;
            }
        }
    }
}
