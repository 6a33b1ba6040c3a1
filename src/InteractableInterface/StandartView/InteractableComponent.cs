using UnityEngine;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// A widget the player interacts with, known by Uid; selecting it shows its highlight.
    /// </summary>
    public class InteractableComponent : MonoBehaviour
    {
        [SerializeField] private GameObject _highlight;
        [SerializeField] private string _uid;

        public string Uid
        {
            get { return _uid; }
            protected set { _uid = value; }
        }

        public virtual void Select()
        {
            if (_highlight != null)
            {
                _highlight.SetActive(true);
            }
        }

        public virtual void Deselect()
        {
            if (_highlight != null)
            {
                _highlight.SetActive(false);
            }
        }
    }
}
