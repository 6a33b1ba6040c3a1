/*
 * Steers the enemy toward the player. After _reaction seconds, and then every _timeInterval
 * seconds, Run sets the navigator's Point to a spot _distance short of the player on the line from
 * the enemy. Once the enemy is within that distance, Point is left unchanged.
 */
using Survival.Ai.Behaviour.Interfaces;
using UnityEngine;

namespace Survival.Ai.Behaviour.Components
{
    public class Persecutor : MonoBehaviour
    {
        [SerializeField] private float _timeInterval = 0.5f;
        [SerializeField] private float _distance = 0.5f;
        private float _sqrDistance;
        private float _reaction;
        private Transform _player;
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller, float reaction)
        {
            this._controller = controller;
            this._reaction = reaction;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrDistance = _distance * _distance;
        }

        private void OnEnable()
        {
            InvokeRepeating("Run", _reaction, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Run()
        {
            if (_player != null)
            {
                var p = _player.position;
                var motion = p - transform.position;
                float sqrDistance =  motion.sqrMagnitude;
                
                if (_sqrDistance < sqrDistance)
                {
                    // For a player 5 units away and a distance of 0.5, the point lies 4.5 units
                    // from the enemy. The check above ensures the length is nonzero before
                    // dividing by it.
                    var offsetPosition = p - (motion / Mathf.Sqrt(sqrDistance)) * _distance;
                    _controller.Point = offsetPosition;
                }
            }
        }
    }
}
