/*
 * Moves the object around a circle of _radius in the XY plane, centred on its position at Start.
 * It makes one turn every 2π/_speed seconds.
 */
using UnityEngine;

namespace Other
{
    public class AnimationMoveCircle : MonoBehaviour
    {
        private Vector3 _position;
        private Vector3 _offset;

        [SerializeField] private float _speed;
        [SerializeField] private float _radius;

        void Start()
        {
            _position = transform.position;
        }

        void Update()
        {
            // At angle 0 the offset is (0, -radius), and a quarter turn later it is (-radius, 0).
            // The motion is therefore clockwise with x to the right and y up.
            _offset.x = -Mathf.Sin(Time.time * _speed) * _radius;
            _offset.y = -Mathf.Cos(Time.time * _speed) * _radius;

            transform.position = _position + _offset;
        }
    }
}
