using System.Collections.Generic;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Islands.Data;
using DefaultNamespace.Survival.Islands.View;
using Acme.Gui.Signals;
using Installers;
using Markers.Models;
using Markers.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Islands
{
    /// <summary>
    /// One island in the scene, built from its model: a round of ground with its drop containers,
    /// enemies and trash on rings, a boat at the shore facing the raft, and a marker whose click
    /// starts the trip there. Made with new and injected, so its services are [Inject] fields.
    /// </summary>
    public class IslandManager
    {
        private const float RADIUS = 15f;
        private const float HEIGHT = 2f; // the ground's top is HEIGHT / 2 above the model's position

        [Inject] private DropContainerManager _dropContainerManager;
        [Inject] private MarkerInstaller _markerInstaller;
        [Inject] private EnemyFabric _enemyFabric;
        [Inject] private IslandsEnvironmentObjects _environment;
        [Inject] private ListenMarker _listenMarker;
        [Inject] private UnlistenMarker _unlistenMarker;
        [Inject] private IslandSwimSaver _swimSaver;
        [Inject] private Boat _boat;
        [Inject] private Movement _movement;
        [Inject] private MovementController _movementController;
        [Inject] private Pause _pause;
        [Inject] private TutorialStepDone _stepDone;

        private IslandModel _model;
        private GameObject _root;
        private BoatView _boatView;
        private Marker _marker;
        private Marker _boatMarker;
        private bool _sailing;
        private ExitFromScene _exit;
        private readonly List<DropContainerComponent> _containers = new List<DropContainerComponent>();
        private readonly List<GameObject> _enemies = new List<GameObject>();

        public void CreateIsland(IslandModel model, Transform parent)
        {
            _model = model;
            _root = new GameObject("Island " + model.Index.GetUid());
            _root.transform.SetParent(parent);
            _root.transform.position = model.position;
            _root.AddComponent<BoxCollider>().size = new Vector3(RADIUS * 2, HEIGHT, RADIUS * 2);

            CreateContainers();
            CreateEnemies();
            CreateTrash();

            _boatView = new GameObject("Boat").AddComponent<BoatView>();
            _boatView.gameObject.AddComponent<BoxCollider>();
            _boatView.transform.SetParent(_root.transform);
            _boatView.transform.position = Shore(RADIUS + 1f) + Vector3.up * 0.5f;
            _boatView.CreateSmallCollider();

            _marker = CreateIslandMarker();
            _listenMarker.Fire(_marker);
            _pause.Listen(OnPause);
        }

        public IslandModel GetModel()
        {
            return _model;
        }

        public void SetAvailable(bool available)
        {
            _model.Available = available;

            // A marker's look is fixed when it is shown, so it is replaced.
            var old = _marker;
            _marker = CreateIslandMarker();
            _marker.Hide = old.Hide;
            _unlistenMarker.Fire(old);
            _listenMarker.Fire(_marker);
        }

        public void ShowMarker(bool show)
        {
            _marker.Hide = !show;
        }

        /// <summary>
        /// Points the player to the island's boat, the way back to the raft.
        /// </summary>
        public void CreateBoatMarker()
        {
            if (_boatMarker != null)
            {
                return;
            }

            _boatMarker = new Marker("boat." + _model.id, "icon_boat", _boatView.transform.position + Vector3.up,
                1f, isAlwaysVisible: true);
            _boatMarker.WithArrow = true;
            _listenMarker.Fire(_boatMarker);
        }

        /// <summary>
        /// Sails to an available island over what is left of its distance; the distance left is
        /// saved now, on pause and on quit, so the trip goes on after a restart.
        /// </summary>
        public void StartMovingToIsland()
        {
            if (!_model.Available)
            {
                Debug.Log("[IslandManager] island " + _model.Index.GetUid() + " is not available yet");
                return;
            }

            _sailing = true;
            _swimSaver.Save(_model.id, _model.Distance);
            SurvivalInstaller.OnQuit -= SaveSwim;
            SurvivalInstaller.OnQuit += SaveSwim;
            _boat.Sail(_model.Distance, OnArrive);
        }

        /// <summary>
        /// Puts the player on the island by its boat, which becomes the way back.
        /// </summary>
        public void StartScene()
        {
            _movementController.SetOnIsland(true);
            _movement.transform.position = Shore(RADIUS - 2f) + Vector3.up;

            _boatView.CreateBigCollider();
            _exit = Object.FindObjectOfType<ExitFromScene>();
            _exit.SetBoat(_boatView);
            _exit.Enabled(true);
        }

        public void DestroyIsland()
        {
            if (_sailing && _boat.IsSailing)
            {
                _boat.Stop();
                _swimSaver.Delete();
            }

            _sailing = false;
            _pause.Unlisten(OnPause);

            foreach (var container in _containers)
            {
                if (container != null)
                {
                    _dropContainerManager.FullDestroy(container);
                }
            }

            foreach (var enemy in _enemies)
            {
                _enemyFabric.Remove(enemy);
            }

            _containers.Clear();
            _enemies.Clear();

            _unlistenMarker.Fire(_marker);
            if (_boatMarker != null)
            {
                _unlistenMarker.Fire(_boatMarker);
                _boatMarker = null;
            }

            if (_exit != null)
            {
                _exit.Enabled(false);
                _movementController.SetOnIsland(false);
                _exit = null;
            }

            Object.Destroy(_root);
        }

        private void OnPause(bool pause)
        {
            if (pause)
            {
                SaveSwim();
            }
        }

        private void SaveSwim()
        {
            if (_sailing && _boat.IsSailing)
            {
                _swimSaver.Save(_model.id, _boat.Remaining);
            }
        }

        private void OnArrive()
        {
            _sailing = false;
            _swimSaver.Delete();
            StartScene();
            _stepDone.Fire("IslandReached");
        }

        private Marker CreateIslandMarker()
        {
            var marker = new Marker("island." + _model.id, _model.Available ? "icon_island" : "icon_island_locked",
                _model.position + Vector3.up * 5f, 0f, isAlwaysVisible: true, onClick: StartMovingToIsland);
            // UIHudMarkerView treats a marker whose romb names "island" as an island marker.
            marker.NewRomb = "romb_island";
            return marker;
        }

        private void CreateContainers()
        {
            var list = _model.Containers;
            for (int i = 0; i < list.Count; i++)
            {
                var template = list[i].Container;
                if (template == null)
                {
                    continue;
                }

                var container = Object.Instantiate(template, _root.transform, false);
                container.transform.position = Place(i, list.Count, RADIUS * 0.5f) + Vector3.up * 0.5f;
                container.gameObject.SetActive(true);
                _dropContainerManager.CreateContainer(container);
                _containers.Add(container);
            }

            _markerInstaller.CreateMarkers(new List<DropContainerComponent>(_containers), _model.Index.IsTutorial());
        }

        private void CreateEnemies()
        {
            var list = _model.Enemies;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null)
                {
                    continue;
                }

                _enemies.Add(_enemyFabric.Create(list[i].Uid, Place(i, list.Count, RADIUS * 0.7f) + Vector3.up, _root.transform));
            }
        }

        private void CreateTrash()
        {
            int places = _environment.GetMaxTrashPlacesForIsland(_model.IslandType);
            foreach (var trash in _model.Trash)
            {
                var go = new GameObject(trash.Uid);
                go.layer = LayerMask.NameToLayer("Item");
                go.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
                go.AddComponent<PickableComponent>().Uid = trash.Uid;
                go.transform.SetParent(_root.transform);
                go.transform.position = Place(trash.Place, places, RADIUS * 0.85f) + Vector3.up * 0.25f;
            }
        }

        /// <summary>
        /// Place i of count, evenly round a ring of the given radius, on the ground.
        /// </summary>
        private Vector3 Place(int i, int count, float radius)
        {
            float angle = 2f * Mathf.PI * i / count;
            return _model.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius
                + Vector3.up * (HEIGHT / 2);
        }

        /// <summary>
        /// A point on the ground level on the side facing the raft (the origin), distance from
        /// the island's centre.
        /// </summary>
        private Vector3 Shore(float distance)
        {
            var toRaft = new Vector3(-_model.position.x, 0f, -_model.position.z).normalized;
            return _model.position + toRaft * distance + Vector3.up * (HEIGHT / 2);
        }
    }
}
