/*
 * Recipe cell that shows the first result's icon and localized name, plus one icon per consumed
 * ingredient in a grid of images built in advance. Awake collects the grid's child Images once;
 * Set activates as many as the recipe consumes and hides the rest. A blocked overlay marks recipes
 * that cannot be crafted, and clicks go through a UISimpleButton on the same object.
 */
using System;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Models;
using Survival.Widgets.UI.Button;

namespace Survival.Widgets
{
    [RequireComponent(typeof(InteractableComponent))]
    public class UIRecipieCell : MonoBehaviour
    {
        [Inject] private LocalizationManager _localization;
        [SerializeField] private Image _recipieIcon;
        [SerializeField] private Image _blockedSprite;
        [SerializeField] private InteractableComponent _interactable;
        [SerializeField] private GameObject _resource;
        [SerializeField] private GridLayoutGroup _resourceGrid;
        [SerializeField] private Text _recipieLable;

        private Image[] _resources;
        private UISimpleButton _button;

        public InteractableComponent InteractableComponent => _interactable;
        
        private void Awake()
        {
            var count = _resourceGrid.transform.childCount;
            _resources = new Image[count];
            for (var i = 0; i < count; i++)
            {
                // Child order sets slot order, and a child without an Image leaves a null entry.
                _resources[i] = _resourceGrid.transform.GetChild(i).GetComponent<Image>();
            }

            // RequireComponent guarantees only InteractableComponent; the UISimpleButton must be
            // added to the object separately.
            _button = GetComponent<UISimpleButton>();
        }

        public void Listen(Action onClick)
        {
            _button.Listen(onClick);
        }
        
        public void Unlisten()
        {
            _button.Unlisten();
        }
        
        public void Set(StationRecipe recipie, bool canCreate = true)
        {
            // Shows only the first result; the label is looked up with the Thing's Uid and the
            // "Name" key.
            var recipieIngredient = recipie.Result[0];
            Other.UISupport.UISupport.SetSprite(_recipieIcon, recipieIngredient.Item.Icon);
            _recipieLable.text = _localization.Get(recipieIngredient.Thing.Uid,"Name");
            
            var index = 0;
            foreach (var consume in recipie.Consume)
            {
                // Needs at least as many grid children as ingredients. With 4 children and 5
                // ingredients, the fifth ingredient throws.
                var image = _resources[index];
                image.gameObject.SetActive(true);
                
                Other.UISupport.UISupport.SetSprite(image, consume.Item.Icon);
                index++;
            }
            
            // Hides the images left over from earlier recipes. With 4 images and 2 ingredients,
            // images 2 and 3 are turned off.
            if (_resources.Length > index)
            {
                for (var i = index; i < _resources.Length; i++)
                {
                    _resources[i].gameObject.SetActive(false);
                }
            }
            
            CanCreate(canCreate);
        }

        public void CanCreate(bool isCan)
        {
            // The blocked overlay is shown exactly when the recipe cannot be created.
            _blockedSprite.gameObject.SetActive(!isCan);
        }
    }
}
