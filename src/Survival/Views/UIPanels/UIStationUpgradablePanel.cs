/*
 * Drives a station screen whose state the caller pushes in. Listen sets the title and level, hands
 * the callbacks to the slot row, the recipe view and the upgrade button, and builds one recipe
 * cell per recipe of StationManager.Current. The Set and Refresh methods then push slot states,
 * timers, costs, items, the chosen recipe and the upgrade progress, and ContainerListen binds
 * storages to a fixed pool of displays. Listen must come before ResetRecipe or SetRecipe, since
 * these recheck only the cells ShowRecipes made; Unlisten drops the callbacks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The screen of a station with four production slots: its title and level, the slots, the
    /// station's recipes (a click fires StationRecipeSelect), then either the chosen recipe with
    /// back and cook, a prompt to choose one, or the offer to open a new slot; the station's
    /// storages; and the progress to the next level with its upgrade button.
    /// </summary>
    public class UIStationUpgradablePanel : AbstractPanel
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _level;
        [SerializeField] private UIBonfireProgressContainerDisplay _slots;
        [SerializeField] private UIBonfireResultDisplay _recipe;
        [SerializeField] private GameObject _chooseRecipe;
        [SerializeField] private GameObject _openNewSlot;
        [SerializeField] private UIRecipieCell _recipePrefab;
        [SerializeField] private Transform _recipeList;
        /// <summary>
        /// A fixed pool: ContainerListen can bind at most as many storages at once as this array
        /// has displays.
        /// </summary>
        [SerializeField] private UIContainerDisplay[] _storages = new UIContainerDisplay[0];
        [SerializeField] private Slider _progress;
        [SerializeField] private GameObject _maxLevel;
        [SerializeField] private Text _levelCurrent;
        [SerializeField] private Text _levelNext;
        [SerializeField] private UISimpleButton _upgrade;

        [Inject] private DiContainer _di;
        [Inject] private StationManager _stationManager;
        [Inject] private StackContainer _container;
        [Inject] private StationRecipeSelect _recipeSelect;

        private readonly List<UIRecipieCell> _cells = new List<UIRecipieCell>();
        private readonly List<StationRecipe> _recipes = new List<StationRecipe>();
        /// <summary>
        /// Which display each bound storage uses; a display counts as free while it is not a value
        /// here.
        /// </summary>
        private readonly Dictionary<Storage, UIContainerDisplay> _shown = new Dictionary<Storage, UIContainerDisplay>();

        private Action _onUpgradeEnabled;
        private Action _onUpgradeDisabled;
        /// <summary>
        /// Set by SetProgress and cleared by SetMaxLevel; OnUpgrade picks its callback by it.
        /// </summary>
        private bool _canUpgrade;

        public void Listen(string title, Action<int> onCollect, Action onBack, Action onCook, Action<int> onBuy,
                           Action<int> onFirstBuy, Action<int> onSpeedUp, Action onUpgradeEnabled,
                           Action onUpgradeDisabled, string levelText)
        {
            _title.text = title;
            _level.text = levelText;
            _slots.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _recipe.Listen(onBack, onCook);
            _onUpgradeEnabled = onUpgradeEnabled;
            _onUpgradeDisabled = onUpgradeDisabled;
            _upgrade.Listen(OnUpgrade);
            // Recipe cells are checked against the injected stack, so each cell shows whether the
            // items held there cover that recipe.
            ShowRecipes(_stationManager.Current.Recipes);
        }

        public void Unlisten()
        {
            _slots.Unlisten();
            _recipe.Unlisten();
            _upgrade.Unlisten();
            // Every cell made so far is unlistened, including cells hidden because the current
            // station has fewer recipes than an earlier one.
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }

        /// <summary>
        /// Shows the storage in the next free storage display (the station screen passes no click
        /// handlers).
        /// </summary>
        public void ContainerListen(Action<int> onClick, Action<int> onTake, Storage storage)
        {
            // First throws InvalidOperationException when every display is bound. A storage passed
            // again gets a new display, and its earlier one becomes free once the entry below is
            // overwritten.
            var display = _storages.First(d => !_shown.ContainsValue(d));
            _shown[storage] = display;
            display.Initialize(storage);
            display.Refresh();
        }

        public void ContainerUnlisten(Storage storage)
        {
            // Frees the display for the next ContainerListen; what it shows is left as it is.
            _shown.Remove(storage);
        }

        public void Refresh(Storage storage)
        {
            UIContainerDisplay display;
            // A storage that is not bound is ignored.
            if (_shown.TryGetValue(storage, out display))
            {
                display.Refresh();
            }
        }

        public void SetBlink(int index, bool cond)
        {
            _slots.SetBlink(index, cond);
        }

        public void SetTimer(int index, int seconds)
        {
            _slots.SetTimer(index, seconds);
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _slots.SetCostSpeedUp(index, cost);
        }

        public void SetCostBuyCells(int cost, bool firstBuy)
        {
            _slots.SetCostBuyCells(cost, firstBuy);
        }

        public void ShowHint(int index, string text, string icon)
        {
            _slots.ShowHint(index, text, icon);
        }

        /// <summary>
        /// Condition: 0 closed, 1 empty, 2 cooking, 3 done.
        /// </summary>
        public void RefreshSlot(int index, int condition)
        {
            _slots.SetSlot(index, condition);
        }

        public void ResetItem(int index)
        {
            _slots.ResetItem(index);
        }

        public void SetItem(int index, Item item, int count)
        {
            _slots.SetItem(index, item, count);
        }

        public void ShowOpenNewSlot()
        {
            ShowArea(_openNewSlot);
        }

        public void ResetRecipe()
        {
            ShowArea(_chooseRecipe);
            // ResetRecipe rechecks the recipes against the injected stack, while SetRecipe uses
            // the container it is given.
            RefreshRecipes(_container);
        }

        public void SetRecipe(StationRecipe recipe, StackContainer container)
        {
            _recipe.SetRecipe(recipe);
            ShowArea(_recipe.gameObject);
            RefreshRecipes(container);
        }

        public void SetMaxLevel()
        {
            _canUpgrade = false;
            _maxLevel.SetActive(true);
            _progress.gameObject.SetActive(false);
            _upgrade.gameObject.SetActive(false);
        }

        /// <summary>
        /// Cooks done over cooks needed; at 1 or more the upgrade is crafted, below it the
        /// upgrade button offers it for dublons.
        /// </summary>
        public void SetProgress(float progress)
        {
            // For example 0.75 keeps the button shown, but a press runs the disabled callback; 1
            // or more runs the enabled one.
            _canUpgrade = progress >= 1f;
            _maxLevel.SetActive(false);
            _progress.gameObject.SetActive(true);
            _progress.value = progress;
            _upgrade.gameObject.SetActive(true);
        }

        public void SetLevel(string current, string next)
        {
            _levelCurrent.text = current;
            _levelNext.text = next;
        }

        private void OnUpgrade()
        {
            if (_canUpgrade)
            {
                _onUpgradeEnabled?.Invoke();
            }
            else
            {
                _onUpgradeDisabled?.Invoke();
            }
        }

        private void ShowArea(GameObject area)
        {
            // Exactly one of the three areas stays visible; any other object passed in hides all
            // three.
            _chooseRecipe.SetActive(area == _chooseRecipe);
            _openNewSlot.SetActive(area == _openNewSlot);
            _recipe.gameObject.SetActive(area == _recipe.gameObject);
        }

        /// <summary>
        /// One recipe cell per recipe, reusing the cells made for an earlier station.
        /// </summary>
        private void ShowRecipes(IEnumerable<StationRecipe> recipes)
        {
            _recipes.Clear();
            _recipes.AddRange(recipes);
            // Runs to the larger of the recipe and cell counts: with 3 cells and 5 recipes it
            // makes 2 cells, and with 5 cells and 2 recipes it hides the last 3.
            for (var i = 0; i < _recipes.Count || i < _cells.Count; i++)
            {
                // A new cell is needed only while i is below the recipe count, since past it the
                // loop runs only over cells that already exist.
                if (i == _cells.Count)
                {
                    var created = Instantiate(_recipePrefab, _recipeList, false);
                    // Lets Zenject fill the injected members of the new cell and its children.
                    _di.InjectGameObject(created.gameObject);
                    _cells.Add(created);
                }

                var cell = _cells[i];
                cell.gameObject.SetActive(i < _recipes.Count);
                if (i < _recipes.Count)
                {
                    var recipe = _recipes[i];
                    cell.Set(recipe, CanCook(recipe, _container));
                    // The recipe variable is declared inside the loop, so each cell's lambda
                    // captures its own recipe and fires that one.
                    cell.Listen(() => _recipeSelect.Fire(recipe));
                }
            }
        }

        private void RefreshRecipes(StackContainer container)
        {
            // Covers only the first _recipes.Count cells; before the first Listen the list is
            // empty and nothing is checked.
            for (var i = 0; i < _recipes.Count; i++)
            {
                _cells[i].CanCreate(CanCook(_recipes[i], container));
            }
        }

        private static bool CanCook(StationRecipe recipe, StackContainer container)
        {
            // Every consumed ingredient must be covered, so 2 wood needed with 1 held gives false;
            // a recipe that consumes nothing gives true.
            return recipe.Consume.All(i => container.Count(i.Thing) >= i.Amount);
        }
    }
}
