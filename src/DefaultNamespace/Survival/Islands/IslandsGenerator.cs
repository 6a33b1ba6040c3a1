/*
 * Owns the list of island managers and persists their models under ISLANDS_SAVE_KEY. It reacts to
 * tutorial quest start and finish, pause, and end-of-wait timers. The constructor subscribes to
 * these signals, loads saved islands for returning players, and creates the start set when none
 * exist and the tutorial is done. It then resumes any saved swim. An island created unavailable
 * gets a game timer whose id is stored in its model; OnEndWaitingTimer matches that id and unlocks
 * the island. Numbering per archipelago continues from _lastIsland, which Load raises to the
 * highest saved number.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Acme.Utils;
using DefaultNamespace.Survival.Islands.Data;
using Installers;
using ModestTree;
using Quests;
using Quests.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

#endregion

namespace DefaultNamespace.Survival.Islands
{
	public class IslandsGenerator
	{
		private const int TIME_ENABLE_ISLAND = 3600; // 1 hour

		private readonly IslandsFabric _fabric;
		private readonly IDataService _dataService;
		private readonly Pause _pause;
		private readonly GameTimer _gameTimer;

		private readonly PlayerManager _player;
		private readonly TutorialQuestStart _tutorialStart;
		private readonly StatisticsInc _statisticsInc;
		private readonly MovementController _movement;
		private readonly QuestSignals _questSignals;

		private readonly TutorialManager _tutorialManager;
		private readonly EndGameTimer _endGameTimer;
		private readonly IslandSwimSaver _swimSaver;

		/// <summary>
		/// Set once Tutorial38_ReturnToRaft is done. After that, CreateTutorialIslands only saves.
		/// </summary>
		private bool _stopCreateTutorialIslands;

		private List<string> _loadedIds; // список id островов, загруженных из сохранения

		/// <summary>
		/// Indexed directly by archipelago number, so only archipelagos 0 to 2 fit.
		/// </summary>
		private int[] _lastIsland = new int[3]; // 3 - кол-во арх.
		public int NumberStartIslands = 3;


		[Serializable]
		public class IslandModels //класс для сериализации
		{
			public List<IslandModel> Models = new List<IslandModel>();
		}

		private List<IslandManager> _islandManagers = new List<IslandManager>();
		public static string ISLANDS_SAVE_KEY = "islands.save.copy";

		public IslandsGenerator(
			IslandsFabric fabric,
			IDataService dataService,
			Pause pause,
			GameTimer gameTimer,
			PlayerManager player,
			TutorialQuestStart tutorialStart,
			StatisticsInc statisticsInc,
			MovementController movement,
			TutorialManager tutorialManager,
			QuestSignals questSignals,
			EndGameTimer endGameTimer,
			IslandSwimSaver swimSaver
		)
		{
			_fabric = fabric;
			_dataService = dataService;
			_pause = pause;
			_gameTimer = gameTimer;
			_player = player;
			_tutorialStart = tutorialStart;
			_statisticsInc = statisticsInc;
			_movement = movement;
			_questSignals = questSignals;
			_tutorialManager = tutorialManager;
			_endGameTimer = endGameTimer;
			_swimSaver = swimSaver;

			_tutorialStart.Listen(OnQuestStart);
			_questSignals.Done.Listen(OnQuestDone);

			_pause.Listen(OnPause);
			_endGameTimer.Listen(OnEndWaitingTimer);

			// Load must run before the emptiness check, and CheckSwimToIsland depends on the ids
			// Load collects.
			if (!_player.IsNewPlayer)
			{
				Load();
			}

			if (_islandManagers.IsEmpty() 
				&& _tutorialManager.TutorDone() 
				)
			{ 
				CreateStartIslands();
			}

			if (!_islandManagers.IsEmpty()) 
			{
				CheckSwimToIsland();
			}
		}

		public List<IslandManager> IslandManagers
		{
			get => _islandManagers;
			set => _islandManagers = value;
		}

		private void OnEndWaitingTimer(int timerId)
		{
			IslandManager manager;

			manager = IslandManagers.Find(m => m.GetModel().TimerId == timerId);

			// Timer ids that belong to no island are ignored.
			if (manager == null)
				return;

			var model = manager.GetModel();

			Debug.Log("timerEND id = " + timerId);

			// TimerId is reset to 0 before saving, so the stored model no longer waits on a timer.
			model.TimerId = 0;
			manager.SetAvailable(true);

			Save();
		}

		private void DestroyAllIslands()
		{
			foreach (IslandManager manager in _islandManagers)
			{
				manager.DestroyIsland();
			}

			_islandManagers.Clear();
			Save();
		}

		private void CreateStartIslands()
		{
			// Destroys and saves an empty list first. Then it adds NumberStartIslands available
			// islands in archipelago 1 and one in archipelago 2.
			DestroyAllIslands();

			for (int i = 0; i < NumberStartIslands; i++)
			{
				CreateIsland(1, true);
			}

			CreateIsland(2, true);

			Save();
		}

		private void CreateTutorialIslands()
		{
			if (!_stopCreateTutorialIslands)
			{
				_islandManagers.Add(_fabric.CreateTutorialIsland());
			}

			Save();
		}

		// Создание нового острова
		public void CreateIsland(int archipelago, bool available)
		{
			// Pre-increment, so the first island of an archipelago is numbered 1.
			++_lastIsland[archipelago];
			Index index = new Index(archipelago, _lastIsland[archipelago]);
			_islandManagers.Add(_fabric.CreateIsland(index, available));

			if (!available)
			{
				int timerId = _gameTimer.Start(TIME_ENABLE_ISLAND);
				// The island just added is last in the list, so its model receives the timer id.
				_islandManagers[_islandManagers.Count - 1].GetModel().TimerId = timerId;
			}
		}

		public bool Load()
		{
			if (!_dataService.Has(ISLANDS_SAVE_KEY))
			{
				return false;
			}

			IslandModels loaded = _dataService.GetObject<IslandModels>(ISLANDS_SAVE_KEY);
			_loadedIds = new List<string>();
			string log = "Load Islands Numbers!!! [archipelagoNumber.islandNumber.timerId]\n";
			
			foreach (IslandModel m in loaded.Models)
			{
				if (m == null)
				{
					// Throwing here stops loading midway, and islands already added stay in the
					// list.
					throw new Exception("[IslandGenerator] in Load() null model");
				}

				Index index = m.Index;

				// Keeps the counter at the highest saved number so that new indices continue after
				// the saved ones.
				if (_lastIsland[index.Arcipelago] < index.Island)
				{
					_lastIsland[index.Arcipelago] = index.Island;
				}

				if (index.IsTutorial())
				{
					// Tutorial models are not restored from their saved data: a new tutorial
					// island is built unless creation is stopped. This also saves the list built
					// so far, and the tutorial id is not added to _loadedIds.
					CreateTutorialIslands();
				}
				else
				{
					List<DropContainersForIsland> containers = m.Containers;
					// Containers are regenerated when the list is null, empty, or holds any entry
					// without a container.
					bool create = containers == null || containers.Count == 0;
					if (containers == null)
					{
						Debug.LogErrorFormat(
							"[IslandGenerator] Null Containers in model {0}" +
							"\nisland type = {1}",
							m.Index.GetUid(), m.IslandType.ToString());
					}
					else if (containers.Count == 0)
					{
						Debug.LogErrorFormat(
							"[IslandGenerator] Containers Count = 0 in model {0}" +
							"\nisland type = {1}",
							m.Index.GetUid(), m.IslandType.ToString());
					}
					else
					{
						int countNull = containers.FindAll(x => (x.Container == null)).Count;

						if (countNull > 0)
						{
							create = true;
							Debug.LogErrorFormat(
								"[IslandGenerator] Null Containers Count = {0} in model {1}" +
								"\nisland type = {2}",
								countNull, m.Index.GetUid(), m.IslandType.ToString());
						}
					}

					if (create)
					{
						m.Containers?.Clear();
						m.Containers = _fabric.CreateRandomContainers(m.IslandType);
						Debug.LogErrorFormat(
							"[IslandGenerator] Create new containers on island {0}" +
							"\nisland type = {2}" +
							"\nnew containers count = {1}",
							m.Index.GetUid(), m.Containers.Count, m.IslandType);
					}

					// CheckSwimToIsland finds the island of a loaded id by that id.
					_loadedIds.Add(m.id);

					_islandManagers.Add(_fabric.CreateFromModel(m));
				}

				log += " " + index.GetUid() + "." + m.TimerId;
			}

			Debug.Log(log);
			// True only if at least one island was restored.
			return !_islandManagers.IsEmpty();
		}

		private void OnQuestDone(string name)
		{
			Debug.Log("Quest done=" + name);

			if (name == "Tutorial38_ReturnToRaft")
			{
				// Finishing this quest blocks later tutorial island creation, and finishing the
				// end-tutorial quest builds the start islands.
				_stopCreateTutorialIslands = true;
			}

			if (name == _tutorialManager.EndTutorialQuestName)
			{
				CreateStartIslands();
			}
		}

		private void OnQuestStart(string name)
		{
			if (name == "Tutorial35_NewIsland" || name == "Tutorial36_IslandZombie" ||
				name == "Tutorial37_FindBoxes")
			{
				// A tutorial island is created only when the list is empty, so repeated quest
				// starts add no duplicates.
				if (_islandManagers.IsEmpty())
				{
					CreateTutorialIslands();
				}
			}

			if (name.Equals("Tutorial38_ReturnToRaft"))
			{
				_islandManagers[0].CreateBoatMarker();
			}
				

			if (name == _tutorialManager.EndTutorialQuestName)
			{
				if (!_islandManagers.IsEmpty()) //Remove tutorial_island
				{
					DestroyAllIslands();
				}

			}

			// Only the four tutorial island quests go on past this point.
			if (name != "Tutorial35_NewIsland"
				&& name != "Tutorial36_IslandZombie"
				&& name != "Tutorial37_FindBoxes"
				&& name != "Tutorial38_ReturnToRaft")
			{
				return;
			}
			
			if (name == "Tutorial35_NewIsland" || name == "Tutorial33")
			{
				return;
			}

			// Nothing happens once the player is more than 100 units from the origin.
			if (_movement.GetPosition().magnitude > 100f)
			{
				return;
			}

			// stop starting island
			if (name == "Tutorial38_ReturnToRaft")
			{
				// Tutorial38 removes and saves away the first island, while Tutorial36 and
				// Tutorial37 start its scene instead.
				_statisticsInc.Fire("click.return.raft");

                if (_islandManagers.Count > 0)
				{
					_islandManagers[0].DestroyIsland();
					_islandManagers.RemoveAt(0);
					Save();
				}

				return;
			}


			if (_islandManagers.Count > 0)
			{

				StartIsland(0);
			}
		}

		public void Save()
		{
			var models = new IslandModels();
			string log = "Save Islands Numbers !!!\n";
			foreach (IslandManager manager in _islandManagers)
			{
				log += " " + manager.GetModel().Index.GetUid() + "." + manager.GetModel().TimerId;
				models.Models.Add(manager.GetModel());
			}

			Debug.Log(log + "\n[archipelagoNumber.islandNumber.timerId]");
			// SetObject stages the models, and Save writes them out.
			_dataService.SetObject(ISLANDS_SAVE_KEY, models);
			_dataService.Save();
		}

		private void OnPause(bool isPause)
		{
			// Saves only when the game enters pause, not when it resumes.
			if (isPause)
			{
				Save();
			}
		}

		private void CheckSwimToIsland()
		{
			if (_loadedIds == null)
			{
				return;
			}

			// Only the first loaded id with a saved swim is resumed. Its model distance is
			// replaced by the estimated remaining distance before movement starts.
			for (int i = 0; i < _loadedIds.Count; ++i)
			{
				if (_swimSaver.IsSwim(_loadedIds[i]))
				{
					var id = _loadedIds[i];
					var manager = _islandManagers.Find(m => m.GetModel().id == id);
					manager.GetModel().Distance = _swimSaver.GetRemainingDistance();
					manager.StartMovingToIsland();
					return;
				}
			}
		}

		private void StartIsland(int index)
		{
			// Out-of-range indices are ignored.
			if (index < 0 || index >= _islandManagers.Count)
			{
				return;
			}

			// All island markers are hidden before the chosen island's scene starts.
			ShowMarkers(false);
			_islandManagers[index].StartScene();
		}

		public void ShowMarkers(bool show)
		{
			foreach (var manager in _islandManagers)
			{
				manager.ShowMarker(show);
			}
		}
	}
}
