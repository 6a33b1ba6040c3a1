using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Shows one side of the chosen recipe: the item's icon and background and its amount.
    /// </summary>
    public class UIBonfireResultSlot : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _count;

        public void Set(Item item, int count)
        {
            Other.UISupport.UISupport.SetSprite(_icon, item.Icon);
            Other.UISupport.UISupport.SetSprite(_background, item.BackgroundIcon);
            _count.text = count.ToString();
        }
    }
}
