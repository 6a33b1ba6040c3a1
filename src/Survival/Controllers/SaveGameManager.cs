/*
 * Saves and restores the player's state. When more than 15 real seconds have passed, Tick pushes
 * builder, station, player and statistics data and copies live status values into the player
 * record. Saves also happen on level unload and on the installer's quit event. Load either creates
 * a new player with a starting 3x3 raft, restores a living player, or handles a dead one by
 * loading the GameOver scene or respawning with refilled stats. Save writes into the record set by
 * Load or Create.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models.Storage;
using Construct;
using Construct.Model;
using DG.Tweening;
using Installers;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Save.Models;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.MapEvents;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Controllers
{
    public class SaveGameManager : ITickable
    {
        private readonly ContainersFactory _containers;
        private readonly Builder _builder;
        private readonly IDataService _dataService;
        private readonly Constructions _constructions;
        private readonly StartIngridients _startIngredients;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsInc _statisticsInc;
        private readonly StatisticsManager _statisticsManager;
        private readonly QuestManager _questManager;
        private readonly TutorialManager _tutorial;
        private readonly InteractableTutorial.InteractableTutorialManager _interactable;
        private readonly TutorialStepDone _tutorialStepDone;
        private readonly LevelManager _levelManager;
        private readonly ObserverManager _observerManager;
        private readonly Other.WorldTimeManager _worldTimeManager;
        private readonly PlayerManager _playerManager;
        private readonly UnloadLevel _unLoadLevel;
        private readonly MapEventsManager _eventsManager;
        private readonly Items _items;
        private readonly Pause _pause;
        private readonly ProcessesManager _processesManager;
        private readonly PlayerLevels _levels;
        private readonly PlayerStatus _playerStatus;
        private readonly StationManager _stationManager;

        /// <summary>
        /// Real-time stamp of the last save; Tick compares against it to space saves.
        /// </summary>
        private double _previous;
        private PlayerJson _playerJson;
        private Action _stepDone;

        private Observer.Interfaces.IObserver<float> _worldTime;
        private Observer.Interfaces.IObserver<float> _totalPlayerTime;
        /// <summary>
        /// Backpack container set by LoadSavedItems and read by PutInFreeCell, so items can only be
        /// put after LoadSavedItems has fetched it.
        /// </summary>
        private CellContainer _inventory;

        public SaveGameManager(ContainersFactory containers, Builder builder, IDataService dataService,
            Constructions constructions, StartIngridients startIngredients, StatisticsAdd statisticsAdd, StatisticsInc statisticsInc,
            StatisticsManager statisticsManager, QuestManager questManager, TutorialManager tutorial, InteractableTutorial.InteractableTutorialManager interactable,
            TutorialStepDone tutorialStepDone, LevelManager levelManager, ObserverManager observerManager, Other.WorldTimeManager worldTimeManager, 
            PlayerManager playerManager, UnloadLevel unLoadLevel, MapEventsManager eventsManager, Items items, Pause pause, PlayerLevels levels, 
            PlayerStatus playerStatus, ProcessesManager processesManager, StationManager stationManager)
        {
            _containers = containers;
            _builder = builder;
            _dataService = dataService;
            _constructions = constructions;
            _startIngredients = startIngredients;
            _previous = Time.realtimeSinceStartup;
            _statisticsAdd = statisticsAdd;
            _statisticsInc = statisticsInc;
            _statisticsManager = statisticsManager;
            _questManager = questManager;
            _tutorial = tutorial;
            _interactable = interactable;
            _tutorialStepDone = tutorialStepDone;
            _levelManager = levelManager;
            _observerManager = observerManager;
            _worldTimeManager = worldTimeManager;
            _playerManager = playerManager;
            _unLoadLevel = unLoadLevel;
            _eventsManager = eventsManager;
            _items = items;
            _pause = pause;
            _processesManager = processesManager;
            _levels = levels;
            _playerStatus = playerStatus;
            _stationManager = stationManager;

            // This static event subscription is removed in Dispose, when the level unloads.
            SurvivalInstaller.OnQuit += SurvivalInstallerOnOnQuit;
            
            // Observers looked up by name; their current values are copied into the player record
            // on each save.
            _worldTime = _observerManager.GetObserver<float>("WorldTime");
            _totalPlayerTime = _observerManager.GetObserver<float>("TotalPlayerTime");
            
            // Unloading the level runs Dispose, which saves one last time and detaches the unload
            // and quit listeners.
            _unLoadLevel.Listen(Dispose);
            _pause.Listen(OnPause);
        }

        private void OnPause(bool paus)
        {
            // Moving the stamp 15 seconds back makes the next Tick save. At time 100 the stamp
            // becomes 85, and at 100.1 the gap of 15.1 exceeds 15. The pause flag itself is not
            // checked.
            _previous = Time.realtimeSinceStartup - 15;
        }

        private void Dispose()
        {
            Save();
            _unLoadLevel.Unlisten(Dispose);
            SurvivalInstaller.OnQuit -= SurvivalInstallerOnOnQuit;
        }

        private void SurvivalInstallerOnOnQuit()
        {
            Save();
        }

        public PlayerJson GetPlayer()
        {
            // Returns the record set by Load or Create; before either runs the field is null.
            return _playerJson;
        }
        
        public void Save()
        {
            Debug.Log("Save");
            _builder.Save();
            // Position is refreshed only in the Game scene. If no Movement object exists there,
            // the method returns before any status values are written.
            if (SceneManager.GetActiveScene().name == "Game")
            {
                var movement = Object.FindObjectOfType<Movement>();
                if (movement == null) return;

                if(_tutorial.GetJson().IsTutorialDone) _builder.SaveTutorial();

                // The stored position comes from the builder's free Ground/Center section raised
                // by one unit, not from the Movement transform.
                _playerJson.Position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            }

            _playerJson.Health.Value = _playerStatus.Health.Value;
            _playerJson.Hunger.Value = _playerStatus.Hunger.Value;
            _playerJson.Thirst.Value = _playerStatus.Thirst.Value;

            _playerJson.Health.Step = _playerStatus.Health.CurrentAlertStep;
            _playerJson.Hunger.Step = _playerStatus.Hunger.CurrentAlertStep;
            _playerJson.Thirst.Step = _playerStatus.Thirst.CurrentAlertStep;

            _playerJson.Hunger.AdvTimer = _playerStatus.Hunger.TimerAdv;
            _playerJson.Thirst.AdvTimer = _playerStatus.Thirst.TimerAdv;

            _playerJson.Hunger.Timer = _playerStatus.Hunger.Timer;
            _playerJson.Thirst.Timer = _playerStatus.Thirst.Timer;
            
            _playerJson.CurrentWorldTime = _worldTime.Value;
            _playerJson.TotalPlayerTime = _totalPlayerTime.Value;

            _stationManager.Save();
            _playerManager.Save();
            _statisticsManager.SaveLocal();
            // Stores the running application version alongside the save.
            _dataService.SetString("Save.Version", Application.version);

            // Resetting the stamp means manual and unload saves also postpone the next periodic
            // one.
            _previous = Time.realtimeSinceStartup;
        }

        public void Load()
        {
            _playerJson = _playerManager.GetPlayerJson();
            
            // A record marked for a new game or video respawn has all processes cleared before the
            // branches below.
            if(_playerJson != null)
                if( _playerJson.RespawnType == RespawnType.NewGame || _playerJson.RespawnType == RespawnType.Video) 
                    _processesManager.RemoveAllProcesses();       
            
            // For a new player, the record read above also tells Create whether to keep the
            // previous level.
            if (_playerManager.IsNewPlayer)
            {
                Create();
                if(_tutorial.GetJson().IsTutorialDone) _builder.LoadTutorial();
                // Saving right away stores the freshly created record.
                Save();
            }
            else
            {
                _playerJson = _playerManager.GetPlayerJson();
                if (!_playerJson.IsDie)
                {
                    Loading();
                }
                else
                {
                    // A dead player with RespawnType NewGame loads quests and goes to the GameOver
                    // scene, returning before world time is set; any other type respawns.
                    switch (_playerJson.RespawnType)
                    {
                        case RespawnType.NewGame :
                            _questManager.Load();
                            _levelManager.LoadScene("GameOver");
                            return;
                        default :
                            Respawn();
                            break;
                    }
                }

                _worldTimeManager.SetTime(_playerJson);
            }
        }
        
        private void Loading()
        {
            _statisticsInc.Fire("player.gameLaunch");
            if (SceneManager.GetActiveScene().name == "Game")
            {
                var movement = Object.FindObjectOfType<Movement>();
                // Restores the stored position only in the Game scene.
                movement.transform.position = _playerJson.Position;
            }


            // Maximum health comes from the level table indexed by the saved level.
            _playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;

            // A saved health of zero is treated as empty, and all three stats start full instead.
            if (_playerJson.Health.Value == 0)
            {
                _playerJson.Health.Value = _playerStatus.Health.Maximum;
                _playerJson.Hunger.Value = _playerStatus.Hunger.Maximum;
                _playerJson.Thirst.Value = _playerStatus.Thirst.Maximum;
            }

            _playerStatus.Health.SetValue(_playerJson.Health.Value);
            _playerStatus.Hunger.SetValue(_playerJson.Hunger.Value);
            _playerStatus.Thirst.SetValue(_playerJson.Thirst.Value);
            
            _playerStatus.Hunger.Timer = _playerJson.Hunger.Timer;
            _playerStatus.Thirst.Timer = _playerJson.Thirst.Timer;
            
            _playerStatus.Health.CurrentAlertStep = _playerJson.Health.Step;
            _playerStatus.Hunger.CurrentAlertStep = _playerJson.Hunger.Step;
            _playerStatus.Thirst.CurrentAlertStep = _playerJson.Thirst.Step;
            
            // A non-positive saved ad timer falls back to the full period.
            _playerStatus.Hunger.TimerAdv = _playerJson.Hunger.AdvTimer > 0? _playerJson.Hunger.AdvTimer : _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerJson.Thirst.AdvTimer > 0? _playerJson.Thirst.AdvTimer : _playerStatus.Thirst.Period;
            
            _questManager.Load();
            _tutorial.Load();
            _builder.Load();
            
            _interactable.Load();
        }
        
        /// <summary>
        /// Refills health to the level's maximum and hunger and thirst to their maximums, resets
        /// their timers to the delays and ad timers to full periods.
        /// </summary>
        private void Respawn()
        {
            _playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Maximum);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Maximum);

            _playerStatus.Hunger.Timer = _playerStatus.Hunger.Delay;
            _playerStatus.Thirst.Timer = _playerStatus.Thirst.Delay;

            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;

            
            // Only a video respawn restores items; other respawn types skip item restoration.
            if(_playerJson.RespawnType == RespawnType.Video)
                LoadSavedItems();

            // Clearing IsDie and RespawnType before the Save below stores a living player, so the
            // next Load takes the normal path.
            _playerJson.IsDie = false;
            _playerJson.RespawnType = RespawnType.None;
            _builder.Load();
            _questManager.Load();
            _tutorial.Load();
            
            _interactable.Load();
            
            // Places the player on a free ground section one unit up, as Save does.
            var movement = Object.FindObjectOfType<Movement>();
            movement.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            
            _statisticsInc.Fire("player.gameLaunch");
            Save();
        }

        private void LoadSavedItems()
        {
            // Obtains the belt and backpack containers by uid with sizes 5 and 20.
            var belt = _containers.Cell(new Settings {Uid = "Belt", Size = 5});
            _inventory = _containers.Cell(new Settings {Uid = "Backpack", Size = 20});
            
            // Items go to the empty cells from the first one on, skipping filled cells; items
            // beyond the last empty cell are not put.
            int firstFreeCell = 0;
            // If every cell is filled, firstFreeCell stays 0 and PutInFreeCell walks past the
            // filled cells to the end.
            for (int i = 0; i < _inventory.Storage.Cells.Length; i++)
            {
                var cell = _inventory.Storage.Cells[i];
                if (cell.Thing == null)
                {
                    firstFreeCell = i;
                    break;
                }
            }

            foreach (var ingredient in _startIngredients.Backpack)
            {
                PutInFreeCell(ref firstFreeCell, ingredient.Thing, ingredient.Amount);
            }

            // Belt items go to the cell matching their position in the starting list, without
            // checking whether the cell is free.
            for (var index = 0; index < _startIngredients.Belt.Length; index++)
            {
                var item = _startIngredients.Belt[index];
                belt.Put(index, item.Thing, item.Amount);
            }

            // The record's item list is reset to empty; earlier items are read from the stored
            // Player.Data entry instead.
            _playerJson.SavedItems = new List<Ingredient>();
            PlayerJson saveItems = _dataService.GetObject<PlayerJson>("Player.Data");
            
            // With no stored record the method returns before copying level, name or Dublon.
            if(saveItems == null)  return;
            
            if (saveItems.SavedItems != null)
            {
                _playerJson.Level = saveItems.Level;
                _playerJson.Name = saveItems.Name;

                // Each saved item not on the excluded list takes the next free backpack cell. With
                // cells 0 to 3 filled by starting items, the first saved item lands in cell 4.
                foreach (var ingredient in saveItems.SavedItems)
                {
                    if (!UnnecessaryThing(ingredient.Thing.Uid)) PutInFreeCell(ref firstFreeCell, new ThingType(ingredient.Thing.Uid), ingredient.Amount);
                }
            }

            _playerJson.Dublon = saveItems.Dublon;
        }

        /// <summary>
        /// Puts into the first empty Backpack cell from index on and moves index past it; with no
        /// empty cell left the item is not put.
        /// </summary>
        private void PutInFreeCell(ref int index, ThingType thing, int amount)
        {
            var cells = _inventory.Storage.Cells;
            while (index < cells.Length && cells[index].Thing != null) index++;
            if (index < cells.Length) _inventory.Put(index++, thing, amount);
        }
        
        private bool UnnecessaryThing(string uid)
        {
            // Saved items whose uid exactly matches one of these strings are not carried over; the
            // comparison is case-sensitive.
            var things = new[]
                {"PumpkinSeed", "Candle", "Pumpkin", "ChristmasToyStar", "ChristmasToyRed", "ChristmasToyYellow", "ChristmasToyBlue", "TreeCone", "Garland", "Fishingrod"};

            foreach (var item in things)
            {
                if (item == uid) return true;
            }

            return false;
        }


        public void Tick()
        {
            // Seconds since the last save. Nothing happens until the gap exceeds 15, so a gap of
            // 14.9 or exactly 15 returns early.
            if (Time.realtimeSinceStartup - _previous <= 15) return;

            _previous = Time.realtimeSinceStartup;
            // Adds 15 to the game-time statistic per periodic save, however far past 15 seconds
            // the gap was.
            _statisticsAdd.Fire("player.gameTime", 15);
            
            Save();
        }

        private void CreateThatchFoundation(Construction foundation, int xPos, int zPos)
        {
            // Grid coordinates start at 15 and step by 2. Foundation (1, 2) gets X 17, Y 19 and Z
            // 0, while its Position is (1, 0, 2).
            _builder.Create(new Section
            {
                Uid = Guid.NewGuid().ToString(),
                Element = foundation.Uid,
                X = 15 + 2 * xPos,
                Y = 15 + 2 * zPos,
                Z = 0,
                Position = new Vector3(xPos, 0, zPos),
                Orientation = Air.Ground
            }, foundation);
        }

        private void CreateStartingRaft()
        {
            var foundation = _constructions.Find("ThatchFoundation");
            _builder.Load();
          
            // Nine thatch foundations, with xPos and zPos each running 0 to 2.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    CreateThatchFoundation(foundation,i,j);
                }
            }
        }

        private void Create()
        {
            // Clears interactables, map events, local statistics and quests before building the
            // new record.
            _interactable.Clear();
            _eventsManager.Clear();

            _statisticsManager.ClearLocal();
            _questManager.Clear();
            _tutorial.Load();

            // An existing record keeps its level, so maximum health follows the previous level;
            // without one, level 0 is used.
            var level = 0;
            if(_playerJson!=null)
                level = _playerManager.GetPlayerJson().Level;

            _playerJson = _playerManager.Create();
            _playerStatus.Health.Maximum = _levels.Levels[level].HitPoints;

            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);

            // Fresh status records start at step 0; their values are filled in by the next Save.
            _playerJson.Health = new Status{Step = 0};
            _playerJson.Hunger = new Status{Step = 0};
            _playerJson.Thirst = new Status {Step = 0};

            _playerStatus.Hunger.Timer = 0;
            _playerStatus.Thirst.Timer = 0;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;


            // Starting items, plus saved items and Dublon when a stored record exists, are put
            // before the raft is built.
            LoadSavedItems();
            _worldTimeManager.SetTime(_playerJson);

            CreateStartingRaft();

            // 150 Dublon is given only when the local launch count is 0 and there is no global
            // launch entry.
            var launches = _statisticsManager.Get("player.gameLaunch");
            if (launches == 0 && _statisticsManager.GetGlobalEntry("player.gameLaunch") == null)
            {
                _playerJson.Dublon = 150;

                var tutor = _statisticsManager.GetGlobalEntry("player.gameLaunch");
                if (tutor != null && tutor.Count>0)
                {
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        _tutorialStepDone.Fire("Look");
                    });
                }
            }

            // Counts this creation as a launch after the checks above have read the count.
            _statisticsInc.Fire("player.gameLaunch");
        }
    }
}
