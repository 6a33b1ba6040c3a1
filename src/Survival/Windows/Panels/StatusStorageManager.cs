/*
 * Shows a status-storage station and lets the player raise its level with ingredients from the
 * player container. Attach takes the current station, and Listen wires the upgrade button and
 * draws through Show. Show reads the level from the station data, maps the station name to a
 * player status and icon, then either hides the upgrade area at max level or shows the next gain
 * and its ingredients. An upgrade checks and removes the ingredients, raises the stored level and
 * the player status, then redraws.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Things.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class StatusStorageManager : IBackpack
    {
        private readonly UIStatusStoragePanel _view;
        private readonly StationManager _stationManager;
        private readonly Transitions _transitions;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly StackContainer _container;
        private readonly PlayerStatus _playerStatus;

        /// <summary>
        /// Zero-based level cached by Show; the upgrade checks use it, so Show must run after each
        /// level change.
        /// </summary>
        private StationInstance _instance;
        private int _currentLevel;
        /// <summary>
        /// Name of the player status this storage feeds, set by Show and read by LevelUp.
        /// </summary>
        private string _currentStatus;

        public StatusStorageManager(UIStatusStoragePanel view, Transitions transitions,
                                    LocalizationManager localization, Items items,
                                    StackContainer container, PlayerStatus playerStatus,
                                    StationManager stationManager)
        {
            _view = view;
            _stationManager = stationManager;
            _transitions = transitions;
            _localization = localization;
            _items = items;
            _container = container;
            _playerStatus = playerStatus;
        }

        public string Uid { get { return "StatusStorage"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnUpgrade);
            Show();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Show()
        {
            // Expects a Level entry in the station data, since First throws without one.
            _currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            var name = _localization.Get(_instance.Name + ".Name").ToUpper();
            var levelText = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);

            var description = _localization.Get(_instance.Name + ".Description");
            var icon = _items.Get(_instance.Name).Icon;

            _view.Show(name, levelText, description, icon);


            // Replaces the station's item icon with the icon of the status it feeds.
            switch (_instance.Name)
            {
                case "FoodStorage":
                    _currentStatus = "Hunger";
                    icon = "canned";
                    break;
                case "WaterStorage":
                    _currentStatus = "Thirst";
                    icon = "bottle_02";
                    break;
                case "Canopy":
                    _currentStatus = "Health";
                    icon = "heart_icon_01";
                    break;
            }

            var instant = _localization.Get("StatusStorage." + _currentStatus);
            var status = _playerStatus.GetStatus(_currentStatus);
            var statusText = string.Format("{0}/{1}", status.Value, status.Maximum);
            _view.SetStatusInfo(statusText, icon, instant);
            // Once the level equals the upgrade count there is nothing left to buy, so the upgrade
            // area is hidden.
            if (_currentLevel >= _instance.Upgrades.Length)
            {
                _view.HidePowerUps();
                _view.HidePanel();
                return;
            }

            string duration;
            string level;
            string nextLevel;

            switch (_instance.Name)
            {
                case "Canopy":
                    duration = _localization.Get("Time." + "For") + " 1 " + _localization.Get("Time", "Minute");
                    // Canopy shows regeneration as 10 plus 5 per level: level 0 shows 10 to 15,
                    // and level 2 shows 20 to 25.
                    level = (10 + (_currentLevel * 5)).ToString();
                    nextLevel = (10 + ((_currentLevel + 1) * 5)).ToString();
                    break;
                default:
                    duration = _localization.Get("Status." + "Max");
                    // Other storages show the current maximum and that maximum plus 5, which is
                    // what LevelUp adds.
                    level = status.Maximum.ToString();
                    nextLevel = (status.Maximum + 5).ToString();
                    break;
            }

            var ingridients = _instance.Upgrades[_currentLevel].Ingredients;

            _view.ShowPowerUps(_currentLevel + 1, level, nextLevel, icon, duration);
            _view.ShowPanel(ingridients, _container);
        }

        /// <summary>
        /// Order matters: the ingredients are removed while _currentLevel still names the level
        /// being bought, and Show then reloads the new level.
        /// </summary>
        private void OnUpgrade()
        {
            if (IsEnoughIngredients())
            {
                RemoveIngredients();
                LevelUp();
                Show();
            }
            else
            {
                _transitions.Alert.Fire("NotEnoughProducts");
            }
        }

        private bool IsEnoughIngredients()
        {
            var result = true;
            foreach (var ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                if (_container.Count(ingredient.Thing) < ingredient.Amount)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        private void RemoveIngredients()
        {
            foreach (var ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }

        /// <summary>
        /// The health storage raises regeneration by 5; the others raise the status maximum by 5,
        /// e.g. a hunger maximum of 100 becomes 105.
        /// </summary>
        private void LevelUp()
        {
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            switch (_currentStatus)
            {
                case "Health":
                    _playerStatus.Health.Regenerate += 5;
                    break;
                default:
                    _playerStatus.GetStatus(_currentStatus).Maximum += 5;
                    break;
            }
        }

        /// <summary>
        /// Holds the alert popup opened when ingredients are short.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;


            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
