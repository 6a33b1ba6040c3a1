/*
 * Shows an item's icon, background and count, colouring the count red when isEnough is false. It
 * also passes the item to the ItemObjectFindDescription on the same object, which Awake fetches,
 * so Awake must run before Set.
 */
using DG.Tweening;
using ModestTree;
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using InteractableInterface.StandartView;
using InteractableDescription.Views;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI;

public class UIUpgradableResultSlot : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Image _background;
    [SerializeField] private Text _count;
    private ItemObjectFindDescription _description;


    private void Awake()
    {
        _description = GetComponent<ItemObjectFindDescription>();
    }

    public void Set(Item item, string count = "1", bool isEnough = true)
    {
        UISupport.SetSprite(_image, item.Icon);
        UISupport.SetSprite(_background, item.BackgroundIcon);
        // The count is shown as the given string, which defaults to "1", with no formatting.
        _count.text = count;
        _count.color = isEnough ? Color.white : Color.red;
        _description.SetItem(item);
    }
}
