using System;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Keeps the item a slot shows so a tap on the slot can ask for that item's description.
    /// </summary>
    public class ItemObjectFindDescription : MonoBehaviour, IPointerClickHandler
    {
        public event Action<Item> OnFind;

        public Item Item { get; private set; }

        public void SetItem(Item item)
        {
            Item = item;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Item != null)
            {
                OnFind?.Invoke(Item);
            }
        }
    }
}
