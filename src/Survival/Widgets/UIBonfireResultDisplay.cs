/*
 * Shows a recipe's first ingredient and first result in two slots, and forwards clicks on the back
 * and cook buttons to the callbacks given to Listen.
 */
using System;
using Survival.Models;
using UnityEngine;
using Zenject;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Button;


namespace Survival.Widgets
{
    public class UIBonfireResultDisplay : MonoBehaviour
    {    
        [SerializeField] private UIBonfireResultSlot _input;
        [SerializeField] private UIBonfireResultSlot _output;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _cook;

        public void Listen(Action onBack, Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe)
        {
            // Shows only element 0 of Consume and Result; further entries are ignored, and an
            // empty Consume or Result throws.
            _input.Set(recipe.Consume[0].Item, recipe.Consume[0].Amount);
            _output.Set(recipe.Result[0].Item, recipe.Result[0].Amount);
        }
    }
}
