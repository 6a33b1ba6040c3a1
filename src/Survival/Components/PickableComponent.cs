using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// An item lying or floating in the world that can be picked up; Uid is its item, Special
    /// ones are not put into the containers but handled apart (AddSpecialItem).
    /// </summary>
    public class PickableComponent : MonoBehaviour
    {
        public string Uid;
        public bool Special;

        /// <summary>
        /// Removes the item from the world once it is taken.
        /// </summary>
        public void Destroy()
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
