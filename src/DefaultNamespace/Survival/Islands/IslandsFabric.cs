/*
 * Builds IslandManager instances from IslandModel data in three ways: randomized, restored from a
 * save, or the fixed tutorial layout. Each path creates a manager, injects it through the DI
 * container, fills a model and calls CreateIsland with one shared "Islands" root transform that is
 * created on first use. A random island gets a random type and a position on a ring of radius 400
 * around the origin. It also gets drop containers, enemies taken from the EnemyOnIslands entry for
 * its index, and trash spread over distinct slots. Position picking queries physics colliders, so
 * results depend on the scene currently loaded.
 */
#region

using System;
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands.Data;
using UnityEngine;
using Survival.Components;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Linq;

using Zenject;
using Survival;
using Survival.Controllers;

using Acme.Cloud.DataService;
using Acme.Utils;
using Survival.Signals;
using Statistics.Signals;

using Quests;
using Quests.Signals;

using Installers;

using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.Survival.Islands.View;

#endregion

namespace DefaultNamespace.Survival.Islands
{
	public class IslandsFabric
	{
		private const float RADIUS_EARTH = 400f; // du
		private readonly DiContainer _di;
		private readonly IslandsEnvironmentObjects _environmentObjects;
		private readonly EnemyOnIslands _enemyOnIslands;

		private float _lastAngle;
		private Transform _parent;

		public IslandsFabric(
			DiContainer di, IslandsEnvironmentObjects environmentObjects
			, EnemyOnIslands enemyOnIslands
		)
		{
			_di = di;
			_environmentObjects = environmentObjects;
			_enemyOnIslands = enemyOnIslands;
		}

		private Transform GetParent()
		{
			// The root is created lazily and reused, so every island built by this instance is
			// parented under the same object.
			if (_parent == null)
			{
				_parent = new GameObject("Islands").transform;
			}

			return _parent;
		}

		// Создаёт случайный остров со случайными объектами
		public IslandManager CreateIsland(Index index, bool available)
		{
			var manager = new IslandManager();
			// Injection happens before CreateIsland so that the manager's injected members are set
			// when it builds the island.
			_di.Inject(manager);
			IslandTypes islandTypes = GetRandomType();
			var model = new IslandModel(islandTypes, index,
				GetRandomDistance(islandTypes), GetRandomPosition(index.Arcipelago));
			model.Containers = CreateRandomContainers(islandTypes);
			model.Enemies = CreateEnemies(index, islandTypes);
			model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
				_environmentObjects.GetMaxTrashPlacesForIsland(islandTypes));
			model.Available = available;

			manager.CreateIsland(model, GetParent());
			return manager;
		}

		// Создаёт врагов для острова
		private List<Enemy> CreateEnemies(Index index, IslandTypes type)
		{
			int maxPlaces = _environmentObjects.GetMaxEnemiesPlacesForIsland(type);
			EnemyOnIsland enemyOI = _enemyOnIslands.Get(index);
			var enemy = _environmentObjects.GetAvailableEnemies()
				.Find(e => e.Uid == enemyOI.EnemyUid);
			var list = new List<Enemy>();

			int amount = enemyOI.EnemyCount;
			// The count is clamped to the available places. For example, 5 enemies with 3 places
			// log an error and add 3 entries, all the same Enemy reference.
			if (amount > maxPlaces)
			{
				Debug.LogErrorFormat("Врагов больше чем мест для них !!! " +
					"Для острова '{0}', и индекса = {1}\n Врагов - {2}, мест - {3}",
					type.ToString(), index.GetUid(), amount, maxPlaces);
				amount = maxPlaces;
			}

			for (int i = 0; i < amount; i++)
			{
				list.Add(enemy);
			}

			Debug.LogFormat("[IslandFabric] Create {0} enemies\n for island {1}", list.Count, index.GetUid());
			return list;
		}

		// Создаёт контейнера с сундуками
		public List<DropContainersForIsland> CreateRandomContainers(IslandTypes type)
		{
			var availableContainers = _environmentObjects.GetAvailableDropContainers(type);
			var max = _environmentObjects.GetMaxDropPlacesForIsland(type);
			var exceptionText = "Can't CreateRandomContainers(..) ";
			var drops = new List<DropContainersForIsland>();

			try
			{
				if (availableContainers == null)
				{
					throw new Exception(exceptionText + "availableDropContainers == null");
				}

				// Random.Range with ints excludes the upper bound, so max 4 yields 2, 3 or 4
				// containers; a max below 2 always yields 1.
				int amount = max >= 2 ? Random.Range(2, max + 1) : 1;
				Debug.Log("create drop containers, amount=" + amount);
				int storageClose = 0;
				// Non-StorageClose containers, used as replacements when too many StorageClose
				// picks occur.
				var others = availableContainers.FindAll(c => c.Type != DropContainerManager.Container.ContainerType.StorageClose);

				for (int i = 0; i < amount; i++)
				{
					int randomThing = Random.Range(0, availableContainers.Count);

					// Считаем выпавшие StorageClose
					if (availableContainers[randomThing].Type == DropContainerManager.Container.ContainerType.StorageClose)
					{
						++storageClose;
					}

					// Выбираем новый, если их выпало больше 2
					if (storageClose > 2 && others.Count > 0)
					{
						--storageClose;
						randomThing = availableContainers.IndexOf(others[Random.Range(0, others.Count)]);
					}

					var dropsIsland = new DropContainersForIsland();
					dropsIsland.Container = availableContainers[randomThing];
					if (dropsIsland.Container == null)
					{
						throw new Exception(exceptionText + "null container randomThing = " + randomThing);
					}

					drops.Add(dropsIsland);
				}

				if (drops.Count == 0)
				{
					throw new Exception(exceptionText + "drops.Count == 0");
				}
			}
			catch (Exception e)
			{
				// Any exception is only logged, and the list built so far is returned, which may
				// be empty.
				if (availableContainers == null)
				{
					Debug.LogError("[IslandsFabric] availableCont == null");
				}
				else
				{
					Debug.LogErrorFormat("[IslandsFabric] availableCont.={0} max={1}\n{2}",
						availableContainers.Count, max, e);
				}
			}

			return drops;
		}

		private IslandTypes GetRandomType()
		{
			// The index is cast straight to IslandTypes, so this picks among values 0 to the
			// number of names minus one.
			int indexType = Random.Range(0, Enum.GetNames(typeof(IslandTypes)).Length);
			return (IslandTypes)indexType;
		}

		private int GetRandomDistance(IslandTypes type)
		{
			// Returns 90 whatever the type.
			return 90;
		}

		private Vector3 GetRandomPosition(int archipelago)
		{
			Vector3 pos;
			// Converts degrees to radians; 60 is the clearance radius checked around a candidate
			// position.
			float grad2Rad = 0.01745329f;
			float radius = 2 * 3 * 10;

			int min = 120;
			int max = 360;
			// Archipelago 2 uses angles 0 to 119 degrees, and every other archipelago uses 120 to
			// 359, since the int upper bound is exclusive.
			if (archipelago == 2)
			{
				min = 0;
				max = 120;
			}

			// Up to 200 whole-degree angles are tried. For example, 90 degrees gives roughly (0,
			// 0, 400), which is accepted when at most 2 colliders lie within 60 units. Otherwise
			// the method throws.
			for (int i = 0; i < 200; i++)
			{
				float angle = Random.Range(min, max);
				pos = new Vector3(RADIUS_EARTH * Mathf.Cos(angle * grad2Rad), 0f,
					RADIUS_EARTH * Mathf.Sin(angle * grad2Rad));
				var colliders = Physics.OverlapSphere(pos, radius);
				if (colliders.Length <= 2)
				{
					return pos;
				}
			}

			throw new Exception("Cant't GetRandomPosition() for island.");
		}

		// Создаёт остров по данным из сохранения
		public IslandManager CreateFromModel(IslandModel model)
		{
			var manager = new IslandManager();
			_di.Inject(manager);

			manager.CreateIsland(model, GetParent());
			return manager;
		}

		// Создаёт остров обучения (не будет удаляться, как остальные острова)
		public IslandManager CreateTutorialIsland()
		{
			var manager = new IslandManager();
			_di.Inject(manager);
			IslandTypes type = IslandTypes.Sandbank2;
			// Position argument 0 means the tutorial island falls in the 120 to 359 degree range.
			var model = new IslandModel(type, Index.GetTutorial(), 90, GetRandomPosition(0));
			model.Containers = CreateTutorialContainers(type);
			model.Enemies = CreateTutorialEnemyForIsland(_environmentObjects.GetAvailableEnemies());
			model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
				_environmentObjects.GetMaxTrashPlacesForIsland(type));
			model.Available = true;

			manager.CreateIsland(model, GetParent());
			return manager;
		}

		// Создаёт мусор
		private List<TrashForIsland> CreateTrash(List<IslandsEnvironmentObjects.Trashes> trashes, int maxTrash)
		{
			var trashList = new List<string>();

			// Генерирует list в котором uid объктов мусора в пропорции (повтор раз в probability)
			foreach (var t in trashes)
			{
				for (int i = 0; i < t.Probability; i++)
				{
					trashList.Add(t.Uid);
				}
			}

			// Список возможного мусора для остова
			var list = new List<TrashForIsland>();

			// Заполяем список
			for (int list_count = 0, count = 0; (list_count < maxTrash) && (count < maxTrash * 3); count++)
			{
				// Выбираем случайный мусор из trashList
				int randomIndex = Random.Range(0, trashList.Count);
				// Выбираем случайное место из maxTrash
				int randomPlace = Random.Range(0, maxTrash);

				if (list.FindIndex(x => x.Place == randomPlace) == -1)
				{
					list.Add(new TrashForIsland(trashList[randomIndex], randomPlace));
					list_count++;
				}
			}

			return list;
		}

		public List<DropContainersForIsland> CreateTutorialContainers(IslandTypes type)
		{
			List<DropContainerComponent> availableContainers =
				_environmentObjects.GetAvailableDropContainers(type);
			var list = new List<DropContainersForIsland>();
			int max = 3;

			// Takes the first three available containers in this fixed order, so at least three
			// must exist for the type.
			int[] tutorialContainers = new[] {0, 1, 2}; // порядок важен
			for (int i = 0; i < max; i++)
			{
				var container = new DropContainersForIsland();
				container.Container = availableContainers[tutorialContainers[i]];
				list.Add(container);
			}

			return list;
		}

		private List<Enemy> CreateTutorialEnemyForIsland(List<Enemy> availableEnemies)
		{
			var list = new List<Enemy>();
			// The tutorial island always gets exactly one enemy, the second entry of the available
			// list.
			list.Add(availableEnemies[1]);
			return list;
		}
	}
}
