/*
 * Fills the status storage screen from values the caller has already formatted. Show and
 * SetStatusInfo set the texts and icons, the power-up block and the upgrade panel are shown or
 * hidden by their Show and Hide pairs, and ShowPanel lists the upgrade's ingredients in pooled
 * slots. Listen and Unlisten bind the upgrade button.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The screen of a status storage: its name, level, description and icon, the status it
    /// raises, and while it can still be upgraded the next level's gain and the ingredients the
    /// upgrade takes (each as "have/need", red when short) with the upgrade button.
    /// </summary>
    public class UIStatusStoragePanel : AbstractPanel
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _level;
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _status;
        [SerializeField] private Image _statusIcon;
        [SerializeField] private Text _instant;
        [SerializeField] private GameObject _powerUps;
        [SerializeField] private Text _powerLevel;
        [SerializeField] private Text _powerValue;
        [SerializeField] private Text _powerNext;
        [SerializeField] private Image _powerIcon;
        [SerializeField] private Text _duration;
        [SerializeField] private GameObject _panel;
        [SerializeField] private Transform _ingredientList;
        [SerializeField] private UIUpgradableResultSlot _ingredientPrefab;
        [SerializeField] private UISimpleButton _upgrade;

        /// <summary>
        /// The pool of ingredient slots, which ShowPanel grows and never shrinks.
        /// </summary>
        private readonly List<UIUpgradableResultSlot> _ingredients = new List<UIUpgradableResultSlot>();

        public void Listen(Action onUpgrade)
        {
            // Replaces any earlier plain listener on the button, so repeated Listen calls do not
            // stack.
            _upgrade.Listen(onUpgrade);
        }

        public void Unlisten()
        {
            _upgrade.Unlisten();
        }

        public void Show(string name, string level, string description, string icon)
        {
            _name.text = name;
            _level.text = level;
            _description.text = description;
            Other.UISupport.UISupport.SetSprite(_icon, icon);
        }

        public void SetStatusInfo(string status, string icon, string instant)
        {
            _status.text = status;
            Other.UISupport.UISupport.SetSprite(_statusIcon, icon);
            _instant.text = instant;
        }

        public void HidePowerUps()
        {
            _powerUps.SetActive(false);
        }

        public void HidePanel()
        {
            _panel.SetActive(false);
        }

        public void ShowPowerUps(int level, string value, string nextValue, string icon, string duration)
        {
            _powerUps.SetActive(true);
            // The level is shown as a plain number; the other values arrive as ready strings.
            _powerLevel.text = level.ToString();
            _powerValue.text = value;
            _powerNext.text = nextValue;
            Other.UISupport.UISupport.SetSprite(_powerIcon, icon);
            _duration.text = duration;
        }

        public void ShowPanel(IEnumerable<Ingredient> ingredients, StackContainer container)
        {
            _panel.SetActive(true);
            // Every pooled slot is hidden first, so slots left over from a longer list stay
            // hidden.
            foreach (var slot in _ingredients)
            {
                slot.gameObject.SetActive(false);
            }

            var index = 0;
            foreach (var ingredient in ingredients)
            {
                // Slots are made only when the list runs past the pool, for example a fourth
                // ingredient after three slots, and are kept for later calls.
                if (index == _ingredients.Count)
                {
                    _ingredients.Add(Instantiate(_ingredientPrefab, _ingredientList, false));
                }

                var slot = _ingredients[index++];
                slot.gameObject.SetActive(true);
                // Counts come from the container given on this call.
                var have = container.Count(ingredient.Thing);
                // For example, 3 held of 5 needed shows "3/5" with false; 5 or more held gives
                // true.
                slot.Set(ingredient.Item, have + "/" + ingredient.Amount, have >= ingredient.Amount);
            }
        }
    }
}
