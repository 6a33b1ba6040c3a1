/*
 * Swims the object back and forth along the z axis, at x -7 and height DEEP, between -DISTANCE and
 * +DISTANCE. Each leg takes TIME seconds with DOTween. The return leg calls Start again, which
 * repeats the cycle indefinitely.
 */
using DG.Tweening;
using UnityEngine;

namespace Other
{
    public class Dolphin : MonoBehaviour
    {
        [SerializeField] float TIME = 600;
        [SerializeField] float DISTANCE = 100;
        [SerializeField] float DEEP = -2;
        
        void Start()
        {
            transform.position = new Vector3(-7, DEEP, -DISTANCE);
            LookAt();
            transform.DOMove(new Vector3(-7, DEEP, DISTANCE), TIME).OnComplete(ComeBack);
        }
        
        void LookAt()
        {
            // From either end, facing the point half a unit above the path's midpoint turns the
            // object toward its direction of travel.
            transform.LookAt(new Vector3(-7, DEEP + 0.5f,0));
        }

        void ComeBack()
        {
            LookAt();
            // Start re-places the object at -DISTANCE, where the return leg has just ended.
            transform.DOMove(new Vector3(-7, DEEP, -DISTANCE), TIME).OnComplete(Start);
        }
    }
}
