/*
 * Runs the panel of an upgradable crafting station with four slots, each holding a state (0
 * closed, 1 empty, 2 cooking, 3 ready) in the current station's data entries. Attach takes the
 * current station from StationManager, and Listen then binds the slot, timestamp and duration
 * entries by key, wires the view callbacks and draws everything. Step walks the slots, counts down
 * the cooking ones and flips them to ready. Cooking removes ingredients from the player container
 * and stamps a duration and start tick. Collecting either feeds the player's hunger or thirst or
 * adds the item to the container, then frees the slot. Slots are opened with dublons or a single
 * video, and a per-station cook count drives the upgrade progress bar.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    using Plugins.Extensions.Acme.Utils;
    using Statistics.Signals;
    using InteractableInterface.Signals;
    using DefaultNamespace;
    using Acme.Cloud.DataService.Interfaces;


    public class StationUpgradableManager : ICrafting
    {
        private readonly UIStationUpgradablePanel _view;
        private readonly StationManager _stationManager;
        private readonly ProcessesManager _processesManager;
        private readonly LocalizationManager _localizationManager;
        private readonly StackContainer _container;

        private readonly StatisticsInc _statisticsInc;

        private readonly Transitions _transitions;
        private readonly AddItem _addItem;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly Acme.Gui.Signals.OnBack _onBack;
        private readonly PlayerStatus _playerStatus;
        private readonly IDataService _data;
        private readonly AdvertiseShow _advertise;

        private readonly Dublons.Signals.DublonSignals _dublonSignals;
        private readonly StationRecipeSelect _recipeSelect;
        private readonly StationRecipeReset _recipeReset;

        /// <summary>
        /// Slot chosen by the last OnBuy, OnFirstBuy or OnSpeedUp; the dublon and video callbacks
        /// take no argument and read the slot from here.
        /// </summary>
        private int _index;
        /// <summary>
        /// True while the video unlock is still available; it is passed to the view together with
        /// the price so the view can offer the video instead of a price.
        /// </summary>
        private bool _isFirstBuy;

        private StationInstance _instance;
        private Item[] _items;
        /// <summary>
        /// Indexed by the number of closed slots, so the price of unlocking rises as fewer slots
        /// stay closed: three closed costs 15, one closed costs 75, none costs 0.
        /// </summary>
        private readonly int[] _costs = { 0, 75, 35, 15, 0 };
        /// <summary>
        /// Parallel arrays with one entry per slot, so index i in each refers to the same slot;
        /// writes go straight to the station's data entries.
        /// </summary>
        private LongEntry[] _cellConditions;
        /// <summary>
        /// DateTime.Now.Ticks at the moment cooking started in each slot.
        /// </summary>
        private LongEntry[] _cellTimestamps;
        /// <summary>
        /// Cooking length in ticks; zero means the slot has no running timer, which ProcessesCount
        /// relies on.
        /// </summary>
        private LongEntry[] _cellDurations;
        /// <summary>
        /// Set by SetNext to the first ready slot, or else the cooking slot that finishes soonest,
        /// or -1 if there is neither.
        /// </summary>
        private LongEntry _recipe;
        /// <summary>
        /// Cooks counted toward the next upgrade; this is divided by the current upgrade's
        /// ProcessCount to get the progress bar value.
        /// </summary>
        private LongEntry _processCount;
        /// <summary>
        /// Zero-based station level; shown to the player as level + 1.
        /// </summary>
        private LongEntry _level;


        /// <summary>
        /// Only stores dependencies; the station instance is not known until Attach.
        /// </summary>
        public StationUpgradableManager(UIStationUpgradablePanel view, StackContainer container,
                                        StatisticsInc statisticsInc,
                                        Transitions transitions, AddItem addItem, StationManager stationManager,
                                        UpdateInterfaceTree updateTree, ProcessesManager processesManager,
                                        Dublons.Signals.DublonSignals dublonSignals,
                                        StationRecipeSelect recipeSelect, StationRecipeReset recipeReset,
                                        OnBack onBack, PlayerStatus playerStatus, IDataService data,
                                        AdvertiseShow advertise, LocalizationManager localizationManager)
        {
            _view = view;
            _stationManager = stationManager;
            _processesManager = processesManager;
            _localizationManager = localizationManager;

            _container = container;
            _statisticsInc = statisticsInc;

            _transitions = transitions;
            _addItem = addItem;
            _updateTree = updateTree;
            _dublonSignals = dublonSignals;

            _recipeSelect = recipeSelect;
            _recipeReset = recipeReset;

            _onBack = onBack;

            _playerStatus = playerStatus;
            _data = data;
            _advertise = advertise;
        }


        public string Uid { get { return "StationUpgradable"; } }

        /// <summary>
        /// Last speed-up price per slot, refreshed by Step from the remaining seconds; OnSpeedUp
        /// charges this stored value, so the player pays the price last shown.
        /// </summary>
        private int[] _speedUpCost = new int[4];

        /// <summary>
        /// Must run before Listen, because SetData reads the station taken here.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }


        /// <summary>
        /// Counts slots in state 0 and indexes _costs with that count; e.g. slots {1,0,0,2} give
        /// two closed slots, so the price is 35.
        /// </summary>
        private int GetCost()
        {
            var closed = 0;
            foreach (var cell in _cellConditions)
            {
                if (cell.Value == 0)
                {
                    closed++;
                }
            }

            return _costs[closed];
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Order matters: SetData must bind the entries before the level text and the refreshes
        /// read them, and the recipe is cleared before Refresh so the panel opens with no recipe
        /// chosen.
        /// </summary>
        public void Listen()
        {
            _recipeSelect.Listen(SetRecipe);
            SetData();
            string title = _localizationManager.Get("Station." + "Manufacture", _instance.Name);


            string levelText = _localizationManager.Get("Crafting." + "Level");
           
            // The stored level is zero-based, so level 0 is shown as 1.
            levelText = string.Format(levelText, _level.Value + 1);

            _view.Listen(title, OnCollect, OnBack, OnCook, OnBuy, OnFirstBuy, OnSpeedUp, OnUpgradeEnabled, OnUpgradeDisabled, levelText);
            _view.ContainerListen(null, null, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _instance.Manufacture.Recipe = null;
            Refresh();
            RefreshSlots();

            RefreshUpgradePanel();

            // The first slot is offered by a video until that video unlock has been used.
            _isFirstBuy = !_data.GetBool("firstBuy");
            // The flag has to be read first, so the price and the video offer are pushed together.
            _view.SetCostBuyCells(GetCost(), _isFirstBuy);
        }

        /// <summary>
        /// Removes what Listen registered, including both storage listeners.
        /// </summary>
        public void Unlisten()
        {
            _recipeSelect.Unlisten(SetRecipe);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }

        /// <summary>
        /// Ready slots blink; cooking slots show the remaining time and a speed-up price; every
        /// other slot stops blinking.
        /// </summary>
        public void Step()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _view.SetBlink(i, true);
                    continue;
                }

                if (_cellConditions[i].Value == 2)
                {
                    // Remaining ticks are the duration minus the ticks elapsed since the start
                    // stamp; e.g. a 60 s cook started 45 s ago leaves 15 s, which is 150,000,000
                    // ticks.
                    var delta = (_cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value));
                    if (delta <= 0)
                    {
                        // When time is up the slot becomes ready, and its duration is then zeroed
                        // so it no longer counts as running; the blink starts on the next Step.
                        _cellConditions[i].Value = 3;
                        RefreshSlot(i);
                        _updateTree.Fire();
                        _cellDurations[i].Value = 0;
                        continue;
                    }

                    // Integer division truncates, so 14.9 s left shows as 14.
                    var seconds = (int)(delta / TimeSpan.TicksPerSecond);
                    _view.SetTimer(i, seconds);
                    _speedUpCost[i] = Cost.GetInt(seconds);
                    _view.SetCostSpeedUp(i, _speedUpCost[i]);
                }
                _view.SetBlink(i, false);
            }
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            RefreshPanel();
        }

        /// <summary>
        /// The unlock offer takes priority: when no slot is free but one can be bought, the recipe
        /// area shows the open-slot prompt instead of a recipe.
        /// </summary>
        private void RefreshPanel()
        {
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }

            if (_instance.Manufacture.Recipe == null)
            {
                _view.ResetRecipe();
                return;
            }
            _view.SetRecipe(_instance.Manufacture.Recipe, _container);
        }

        /// <summary>
        /// Handler for the recipe-select signal. It stores the recipe even while the unlock prompt
        /// is shown, so once a slot opens, the Refresh in OnEnoughOnBuy displays that recipe.
        /// </summary>
        private void SetRecipe(StationRecipe recipe)
        {
            _instance.Manufacture.Recipe = recipe;
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }
            _view.SetRecipe(recipe, _container);
            _updateTree.Fire();
        }

        /// <summary>
        /// True only when no slot is empty and at least one is closed; e.g. {3,2,0,0} gives true,
        /// while {1,0,0,0} gives false because a slot is still free.
        /// </summary>
        private bool IsEnableToUnlock()
        {
            var result = false;
            var empty = FindEmpty();
            var closed = _cellConditions.FirstOrDefault(c => c.Value == 0) != null;
            if (empty == -1 && closed)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// An empty output cell does nothing. Food and water go to the player's status first.
        /// Anything else needs room in the container; without room, the space popup gets a retry
        /// action that reruns this method.
        /// </summary>
        private void OnCollect(int index)
        {
            var cell = _instance.StorageOutput.Cells[index];
            if (cell.Thing == null)
            {
                return;
            }

            // OnExtendFood returns true for every food or water item, whether it was consumed or
            // redirected, so such items never reach the container.
            if (OnExtendFood(cell, index))
            {
                return;
            }

            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _transitions.NotEnoughSpaceOpen.Fire(new Action[] { () => OnCollect(index) });
                return;
            }

            OnExtend(cell, index);
        }

        /// <summary>
        /// Adds the item to the inventory by uid and quantity through the AddItem signal, then
        /// frees the slot.
        /// </summary>
        private void OnExtend(Containers.Models.Cell cell, int index)
        {
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
            OnExtendBase(cell, index);
        }

        /// <summary>
        /// When the matching status is full, the item stays in the slot and the player is sent to
        /// upgrade or build a storage, or is told it is full; otherwise the whole stack is consumed
        /// into the status.
        /// </summary>
        private bool OnExtendFood(Containers.Models.Cell cell, int index)
        {
            string statusStorage;
            Status status;

            int hungerThirstValue;

            switch (cell.Thing.Kind)
            {
                case Things.Enums.ThingClass.Food:
                    statusStorage = "FoodStorage";
                    status = _playerStatus.Hunger;
                    hungerThirstValue = cell.Thing.OnConsume.Hunger;
                    break;
                case Things.Enums.ThingClass.Water:
                    statusStorage = "WaterStorage";
                    status = _playerStatus.Thirst;
                    hungerThirstValue = cell.Thing.OnConsume.Thirst;
                    break;
                default:
                    return false;
            }

            if (status.IsMaximum)
            {
                var instance = _stationManager.FindStatusStorage(statusStorage);
                if (instance != null)
                {
                    // Expects the storage station to have a Level entry, since First throws
                    // without one; a level below the upgrade count means the storage can still be
                    // raised.
                    var statusStorageLevel = instance.Data.First(l => l.Key.Equals("Level")).Value;
                    if (statusStorageLevel < instance.Upgrades.Length)
                    {
                        _transitions.GoToStatusStorage.Fire(statusStorage);
                    }
                    else
                    {
                        _transitions.Alert.Fire("Full" + statusStorage);
                    }

                }
                else
                {
                    _transitions.BuildStatusStorage.Fire(statusStorage);
                }

                return true;
            }

            // Adds quantity times the per-item value; e.g. 3 items worth 10 hunger each add 30.
            status.SetValue(status.Value + (cell.Quantity * hungerThirstValue));
            // Passing the per-item value makes the hint show the points gained rather than the
            // item count.
            OnExtendBase(cell, index, hungerThirstValue);
            return true;
        }

        /// <summary>
        /// Shared tail of every collection: it records a statistic, shows a "+N" hint, empties the
        /// output cell, marks the slot empty and recomputes the next slot to finish.
        /// </summary>
        private void OnExtendBase(Containers.Models.Cell cell, int index, int consume = 1)
        {
            var uid = _instance.Name + ".Take.";

            // For these two stations the statistic key uses the first consumed item of the recipe
            // whose first result matches the collected thing, the same key OnCook builds.
            if (_instance.Name.Equals("FishNet") || _instance.Name.Equals("RainCatcher"))
            {
                uid += _instance.Recipes.First(r => r.Result[0].Thing.Uid == cell.Thing.Uid.Uid).Consume[0].Thing.Uid;
            }
            else
            {
                uid += cell.Thing.Uid;
            }
            _statisticsInc.Fire(uid);
            Debug.Log("[StationUPgradableManager] OnExtendBase StatisticsInc" + uid);
            // consume defaults to 1, so for ordinary items the hint is the quantity; e.g. 2 items
            // worth 15 each show +30.
            var hint = "+" + cell.Quantity * consume;
            var icon = cell.Thing.Icon;
            // Hint and icon are read before Reset clears the cell.
            cell.Reset();
            _instance.StorageOutput.Fire();
            _cellConditions[index].Value = 1;
            _view.ShowHint(index, hint, icon);
            RefreshSlot(index);
            Refresh();
            SetNext();
        }

        /// <summary>
        /// Clears the chosen recipe and redraws; the tree update lets other listeners see the
        /// change.
        /// </summary>
        private void OnBack()
        {
            _recipeReset.Fire();
            _instance.Manufacture.Recipe = null;
            Refresh();
            _updateTree.Fire();
        }

        /// <summary>
        /// Uses the lowest empty slot. It stops with a popup if no slot is empty, if any ingredient
        /// is short, or if the global process limit blocks a first running process.
        /// </summary>
        private void OnCook()
        {
            var index = FindEmpty();
            if (index == -1)
            {
                // Explains why no slot is free, checking closed slots before ready ones.
                switch (GetCondition())
                {
                    case Condition.CanBuy:
                        ShowPopup("CanBuySlot");
                        break;
                    case Condition.CanTake:
                        ShowPopup("CanTakeItem");
                        break;
                    case Condition.InProgress:
                        ShowPopup("ItemInProgress");
                        break;
                }
                return;
            }

            foreach (var ingredient in _instance.Manufacture.Recipe.Consume)
            {
                if (_container.Count(ingredient.Thing) < ingredient.Amount)
                {
                    ShowPopup("NotEnoughProducts");
                    return;
                }
            }

            // This station registers at most one entry with ProcessesManager (see
            // RefreshProcessesOnCook), so the limit only matters while nothing here is running.
            if (ProcessesCount() == 0 && _processesManager.IsLimit())
            {
                _processesManager.ShowNeedMore();
                return;
            }

            // From this point nothing can fail, so each cook that gets here advances the upgrade
            // progress.
            _processCount.Value++;
            RefreshUpgradePanel();

            var recipe = _instance.Manufacture.Recipe;

            // The result is placed in the output cell right away; the slot state, not the cell,
            // decides whether it can be taken.
            _instance.StorageOutput.Cells[index].Set(
                    recipe.Result[0].Item,
                    recipe.Result[0].Amount,
                    0);

            _cellConditions[index].Value = 2;

            var duration = recipe.Duration;
            var uid = _instance.Name + ".Cook.";
            if (_instance.Name.Equals("FishNet") ||_instance.Name.Equals("RainCatcher"))
            {
                uid += recipe.Consume[0].Thing.Uid;
            }
            else
            {
                uid += recipe.Result[0].Thing.Uid;
            }
            _statisticsInc.Fire(uid);
            Debug.Log("[StationUPgradableManager] OnCook StatisticsInc " + uid);
            foreach (var ingredient in recipe.Consume)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }

            // Recipe duration is in seconds and is stored as ticks; e.g. 30 s becomes 300,000,000.
            _cellDurations[index].Value = duration * TimeSpan.TicksPerSecond;
            _cellTimestamps[index].Value = DateTime.Now.Ticks;

            // The recipe is cleared after each cook, so the player picks again for the next slot.
            _instance.Manufacture.Recipe = null;
            _recipeReset.Fire();

            // Must run after the duration and timestamp are set, because the process bookkeeping
            // reads them.
            RefreshProcessesOnCook(index);

            Refresh();
            RefreshSlot(index);
            SetNext();
        }

        /// <summary>
        /// The price comes from GetCost at click time; the slot opens only inside OnEnoughOnBuy,
        /// which is handed to the dublon signal as its callback.
        /// </summary>
        private void OnBuy(int index)
        {
            _index = index;
            _dublonSignals.DublonSubtract.Fire(GetCost(), OnEnoughOnBuy, null);
        }

        /// <summary>
        /// The free unlock is marked as spent and saved before the video plays.
        /// </summary>
        private void OnFirstBuy(int index)
        {
            _index = index;
            _isFirstBuy = false;
            _data.SetBool("firstBuy", true);
            _advertise.ShowVideo("OpenFirstSlot", OnEnoughOnBuy);
        }

        /// <summary>
        /// Shared by paid and video unlocks; it opens the slot in _index and pushes the next price.
        /// </summary>
        private void OnEnoughOnBuy()
        {
            _cellConditions[_index].Value = 1;
            Refresh();
            RefreshSlot(_index);


            _view.SetCostBuyCells(GetCost(),_isFirstBuy);
        }

        /// <summary>
        /// Charges the price last computed by Step for this slot.
        /// </summary>
        private void OnSpeedUp(int index)
        {
            _index = index;

            _dublonSignals.DublonSubtract.Fire(_speedUpCost[index], OnEnoughOnSpeedUp, null);
        }

        /// <summary>
        /// The process bookkeeping must run while the slot's duration is still set, because it
        /// measures remaining time; only afterwards is the slot marked ready and its duration
        /// zeroed.
        /// </summary>
        private void OnEnoughOnSpeedUp()
        {
            RefreshProcessesOnSpeedUp(_index);

            _cellConditions[_index].Value = 3;
            RefreshSlot(_index);
            _updateTree.Fire();
            _cellDurations[_index].Value = 0;
            SetNext();
        }

        private void ShowPopup(string key)
        {
            _transitions.Alert.Fire(key);
        }

        /// <summary>
        /// The view and _speedUpCost are sized for exactly four slots, so station data with any
        /// other number of Cell entries stops here with an exception.
        /// </summary>
        private void RefreshSlots()
        {
            if (_cellConditions.Length != 4)
            {
                throw new Exception("[StationUpgradableMananger] RefreshSlots - длина массива задана неправильно!");
            }
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                RefreshSlot(i);
            }
        }

        // 0 - закрыто
        // 1 - пусто (открыто, можно готовить)
        // 2 - готовится
        // 3 - готово (можно забирать)
        private void RefreshSlot(int index)
        {
            var condition = (int)_cellConditions[index].Value;
            _view.RefreshSlot(index, condition);

            // Closed and empty slots show no item; cooking and ready slots show the output cell,
            // which OnCook fills when cooking starts.
            switch (condition)
            {
                case 0:
                case 1:
                    _view.ResetItem(index);
                    break;
                case 2:
                case 3:
                    var cell = _instance.StorageOutput.Cells[index];
                    _view.SetItem(index, cell.Thing, cell.Quantity);
                    break;
            }
        }

        /// <summary>
        /// Keeps this station's single ProcessesManager entry on the slot that finishes last. If
        /// this is the only running slot, it registers; if the new slot outlasts the others, it
        /// replaces the old longest one. E.g. with 40 s left elsewhere and a new 90 s cook, the 40
        /// s entry is removed and 90 s is registered.
        /// </summary>
        private void RefreshProcessesOnCook(int index)
        {
            if (ProcessesCount() == 1)
            {
                StartProcess(index);
            }
            else
            {
                var max = FindByOrded(0);
                D.Plain("Max = " + max).Green.Log();
                if (index == max)
                {
                    var second = FindByOrded(1);
                    D.Plain("Second = " + second).Green.Log();

                    DeleteProcess(second);
                    StartProcess(max);
                }
            }
        }

        /// <summary>
        /// Reverse of the cook case: speeding up the only running slot removes its entry; speeding
        /// up the longest hands the entry to the next longest, e.g. with 90 s and 40 s left,
        /// skipping the 90 s slot registers 40 s.
        /// </summary>
        private void RefreshProcessesOnSpeedUp(int index)
        {
            if (ProcessesCount() == 1)
            {
                DeleteProcess(index);
            }
            else
            {
                var max = FindByOrded(0);
                D.Plain("Max = " + max).Green.Log();
                if (index == max)
                {
                    var second = FindByOrded(1);
                    D.Plain("Second = " + second).Green.Log();
                    DeleteProcess(max);
                    StartProcess(second);
                }
            }
        }

        /// <summary>
        /// Returns the slot with the index-th largest remaining time, where 0 is the longest. Idle
        /// slots have zero duration, so their remaining time is negative and they sort after
        /// running ones. Among equal values the lowest slot wins.
        /// </summary>
        private int FindByOrded(int index)
        {
            var array = new long[_cellDurations.Length];
            for (var i = 0; i < array.Length; i++)
            {
                array[i] = (_cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value));
            }

            var findDuration = array.OrderByDescending(d => d).ToArray()[index];

            for (var i = 0; i < array.Length; i++)
            {
                if (array[i] == findDuration)
                {
                    return i;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Registers the slot's remaining time, truncated to whole seconds.
        /// </summary>
        private void StartProcess(int index)
        {
            var current = (_cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value));
            _processesManager.StartProcess(current / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Finds the entry by time rather than by slot, recomputing the remaining seconds the same
        /// way StartProcess does.
        /// </summary>
        private void DeleteProcess(int index)
        {
            var current = (_cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value));
            _processesManager.RemoveProcessByTime(current / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Step and the speed-up zero a slot's duration when it becomes ready, so this is the
        /// number of slots still cooking.
        /// </summary>
        private int ProcessesCount()
        {
            return _cellDurations.Count(t => t.Value != 0);
        }

        /// <summary>
        /// Returns the lowest slot in state 1, or -1 if there is none.
        /// </summary>
        private int FindEmpty()
        {
            var empty = -1;
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 1)
                {
                    empty = i;
                    break;
                }
            }
            return empty;
        }

        private enum Condition { CanBuy, CanTake, InProgress }

        /// <summary>
        /// Only called when no slot is empty; closed slots outrank ready ones, and if neither
        /// exists, every slot is cooking.
        /// </summary>
        private Condition GetCondition()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 0)
                {
                    return Condition.CanBuy;
                }
            }
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    return Condition.CanTake;
                }
            }
            return Condition.InProgress;
        }


        /// <summary>
        /// Binds entries by key substring; the three arrays line up slot by slot only if the
        /// station data lists each slot's entries in the same order.
        /// </summary>
        private void SetData()
        {
            _cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            _cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            _cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            _recipe = _instance.Data.FirstOrDefault(d => d.Key.Equals("Recipie"));
            _processCount = _instance.Data.FirstOrDefault(d => d.Key.Equals("ProcessCount"));
            _level = _instance.Data.FirstOrDefault(d => d.Key.Equals("Level"));
        }

        /// <summary>
        /// Picks the first ready slot if there is one; otherwise the cooking slot with the least
        /// time left; otherwise -1. E.g. with no ready slot and 20 s and 50 s left, it picks the 20
        /// s slot.
        /// </summary>
        private void SetNext()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _recipe.Value = i;
                    return;
                }
            }
            var least = long.MaxValue;
            var index = -1;
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 2)
                {
                    var current = (_cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value));
                    if (current < least)
                    {
                        least = current;
                        index = i;
                    }
                }
            }
            _recipe.Value = index;
        }

        /// <summary>
        /// The level cap is the number of upgrades whose Level is not 1, plus one; e.g. with three
        /// upgrades, one of them Level 1, the cap is 3, so stored level 2 shows the max-level
        /// state.
        /// </summary>
        private void RefreshUpgradePanel()
        {
            var length = _instance.Upgrades.Count(p => p.Level != 1) + 1;
            if (_level.Value + 1 >= length)
            {
                _view.SetMaxLevel();
            }
            else
            {
                // Cooks so far over the cooks this upgrade needs; e.g. 6 of 20 gives 0.3. The
                // float cast keeps the result from truncating to 0.
                var progress = (float)_processCount.Value / _instance.Upgrades[_level.Value].ProcessCount;
                _view.SetProgress(progress);
            }

            var levelText = _localizationManager.Get("Crafting." + "Level");
            // Both labels are one-based: the current level and the next one.
            _view.SetLevel(string.Format(levelText, _level.Value + 1), string.Format(levelText, _level.Value + 2));
        }

        /// <summary>
        /// Closes this panel through the back signal, then opens the crafting window with the
        /// station-upgrade key.
        /// </summary>
        private void OnUpgradeEnabled()
        {
            _onBack.Fire();
            _transitions.Craft.Fire("UprgadeStation");
        }

        /// <summary>
        /// Offers the upgrade for the dublon price of the current level's entry.
        /// </summary>
        private void OnUpgradeDisabled()
        {
            _transitions.UpgradeForDublons.Fire(_instance.Upgrades[_level.Value].Dublons);
        }

        /// <summary>
        /// Popups and windows this panel opens, each obtained from WindowsController at
        /// construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpaceOpen;
            public readonly OpenSignal<GoToStatusStoragePopupManager, string> GoToStatusStorage;
            public readonly OpenSignal<BuildStatusStoragePopupManager, string> BuildStatusStorage;
            public readonly OpenSignal<CraftUpgradableManager, string> Craft;
            public readonly OpenSignal<UpgradeForDublonsManager, int> UpgradeForDublons;
            


            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, Action[]>();
                Craft = window.Window<CraftUpgradableManager, string>();
                UpgradeForDublons = window.Window<UpgradeForDublonsManager, int>();
                GoToStatusStorage = window.Window<GoToStatusStoragePopupManager, string>();
                BuildStatusStorage = window.Window<BuildStatusStoragePopupManager, string>();
            }
        }
    }
}
