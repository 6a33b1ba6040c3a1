using Things.Models;
using UnityEngine;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Keeps the item a slot shows, for the description of that item.
    /// </summary>
    public class ItemObjectFindDescription : MonoBehaviour
    {
        public Item Item { get; private set; }

        public void SetItem(Item item)
        {
            Item = item;
        }
    }
}
