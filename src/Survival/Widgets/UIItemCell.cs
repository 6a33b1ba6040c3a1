using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// One slot of a container display: the item's icon and background, its count, a wear bar
    /// shown while the item is worn, and a selection frame. A click reports the slot's index.
    /// </summary>
    public class UIItemCell : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _count;
        [SerializeField] private Slider _durability;
        [SerializeField] private GameObject _selection;

        private int _index;
        private Action<int> _onClick;

        public void Clear()
        {
            _icon.gameObject.SetActive(false);
            _background.gameObject.SetActive(false);
            _count.text = string.Empty;
            _durability.gameObject.SetActive(false);
        }

        public void Select()
        {
            _selection.SetActive(true);
        }

        public void Deselect()
        {
            _selection.SetActive(false);
        }

        /// <summary>
        /// Durability is the part left, 0 to 1; the bar shows only below 1.
        /// </summary>
        public void Set(string icon, string background, string count, float durability)
        {
            Other.UISupport.UISupport.SetSprite(_icon, icon);
            Other.UISupport.UISupport.SetSprite(_background, background);
            _icon.gameObject.SetActive(true);
            _background.gameObject.SetActive(true);
            _count.text = count;
            _durability.value = durability;
            _durability.gameObject.SetActive(durability < 1f);
        }

        public void Listen(int index, Action<int> onClick)
        {
            _index = index;
            _onClick = onClick;
        }

        public void Unlisten()
        {
            _onClick = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick?.Invoke(_index);
        }
    }
}
