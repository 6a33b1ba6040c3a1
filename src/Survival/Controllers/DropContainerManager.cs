/*
 * Tracks loot containers attached to scene objects and opens a window for one when the player
 * picks it up. CreateContainer builds a Container from the DropContainers model for a component's
 * Uid and maps its GameObject to it. The pickup signal calls Open, which checks the player's
 * distance, optionally plays an opening animation, then sets Current, switches the screen to the
 * backpack and fires a window chosen by container type. The Destroy methods drop mappings and
 * Unity objects, and a level unload clears every mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Models;
using LoadLevelManager.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Installers;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Zenject;
using Other;

namespace Survival.Controllers
{
    public class DropContainerManager
    {
        /// <summary>
        /// Holds two storages: ItemsToDrop from the opened model's entries and ItemsToBreak from
        /// the closed model's ingredients.
        /// </summary>
        public class Container
        {
            public Storage ItemsToDrop;
            public Storage ItemsToBreak;
            public string Uid;

            public string Icon;
            public string Name;
            public ContainerType Type;

            public bool IsDoubled;
            public bool IsOpenAnimation;
		
            private readonly Items _items;            
            public Container(List<ItemEntry> itemsToDrop, List<DropContainerModel.ContainerClosed.Ingredient> itemsToBreak, Items items, string uid, string icon, string name, ContainerType type, bool isOpenAnimation)
            {
                _items = items;
                Icon = icon;
                Uid = uid;
                Name = name;
                ItemsToDrop = SetStorage(itemsToDrop);
                ItemsToBreak = SetStorage(itemsToBreak);
                Type = type;
                IsDoubled = false;
                IsOpenAnimation = isOpenAnimation;
            }

            /// <summary>
            /// Sizes the storage to exactly one cell per entry and fills cell i from entry i, so
            /// three entries give a full three-cell storage and an empty list gives a zero-size
            /// storage.
            /// </summary>
            private Storage SetStorage(List<ItemEntry> items)
            {
                Storage.Settings storageSetting = new Storage.Settings {Size = items.Count};
                Storage storage = new Storage(storageSetting);
				
                for (var i = 0; i < items.Count; i++)
                {
                    storage.Cells[i].Put(_items.Get(items[i].Uid), items[i].Count);
                }

                return storage;
            }
		
            /// <summary>
            /// Same filling as the overload above, but each item is looked up by the ingredient's
            /// Name instead of a Uid.
            /// </summary>
            private Storage SetStorage(List<DropContainerModel.ContainerClosed.Ingredient> items)
            {
                Storage.Settings storageSetting = new Storage.Settings {Size = items.Count};
                Storage storage = new Storage(storageSetting);
				
                for (var i = 0; i < items.Count; i++)
                {
                    storage.Cells[i].Put(_items.Get(items[i].Name), items[i].Count);
                }

                return storage;
            }

            public enum ContainerType
            {
                Enemy,
                StorageOpen,
                StorageClose,
                Dublon,
            }
        }
        /// <summary>
        /// The backpack signal carries a string mode that selects how the backpack shows the
        /// container; the Dublon chest window takes no argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<DublonChestOpenManager> DublonChest;
			
            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                DublonChest = windows.Window<DublonChestOpenManager>();
            }        
        }
        
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        private readonly DropContainers _dropContainers;
        private readonly Items _items;
        private readonly UnloadLevel _unloadLevel;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;
        private readonly Opening _opening;
        /// <summary>
        /// Keyed by scene GameObject; Dictionary.Add throws if the same object is registered twice.
        /// </summary>
        private Dictionary<GameObject, Container> _containers = new Dictionary<GameObject, Container>();

        /// <summary>
        /// Set by Open and read again by ShowOpening and OpenContainer, so an animation callback
        /// opens whichever object was set last.
        /// </summary>
        private GameObject _forOpen;
        private Container _current;

        public Container Current => _current;

        public DropContainerManager(Transitions transitions,
            Items items,
            DropContainers dropContainers,
            UnloadLevel unloadLevel,
            ScreenStateChange stateChange,
            OnPickupDropContainer onPickupDropContainer,
            Movement movement,
            AutoMove autoMove,
            Opening opening)
        {
            _transitions = transitions;
            _stateChange = stateChange;
            _items = items;
            _dropContainers = dropContainers;
            _unloadLevel = unloadLevel;
            _onPickupDropContainer = onPickupDropContainer;
            _movement = movement;
            _autoMove = autoMove;
            _opening = opening;
            // The pickup signal routes straight into Open; the unload listener is removed after
            // its first call.
            _unloadLevel.Listen(OnUnloadLevel);
            _onPickupDropContainer.Listen(Open);
        }

        public void Open(DropContainerComponent container)
        {
            // Unity's overloaded bool check also treats destroyed objects as missing.
            if (!container || !container.gameObject)
            {
                Debug.LogError($"[DropContainerManager] can't open container == null. Container uid = {container?.Uid}");
                return;
            }

            _forOpen = container.gameObject;
            float distance;
            // Without Movement the fallback 1.5 is compared against the squared limit and passes,
            // so the container still opens.
            if (!_movement)
            {
                distance = 1.5f;
                Debug.LogError($"[DropContainerManager] Movement == null !!! Container uid = {container?.Uid}");
            }
            else distance = (_forOpen.transform.position - _movement.transform.position).sqrMagnitude;

            // Squared distances are compared, so 2.25 means a range of 1.5 units: an offset of
            // (1,1,0) gives 2 and opens, (1.2,1,0) gives 2.44 and returns.
            if (distance > 2.25f)
            {
                return;
            }
            ShowOpening();
        }

        private void ShowOpening()
        {
            Container container;
            // Objects never passed to CreateContainer are ignored without a log.
            if (!_containers.TryGetValue(_forOpen, out container)) return;
				
            if(container.IsOpenAnimation)
			    _opening.Run(OpenContainer);
            else OpenContainer();
        }

        private void OpenContainer()
        {
            Container container;
            if (!_containers.TryGetValue(_forOpen, out container)) return;
            
            _current = container;
            // The screen state is switched before the window transition fires.
            _stateChange.Fire(ScreenState.Backpack);
            
            // Enemy and StorageOpen share the "DropContainer" mode; StorageClose uses
            // "DropContainerClosed".
            switch (_current.Type)
            {
                case Container.ContainerType.Enemy:
                case Container.ContainerType.StorageOpen:
                    _transitions.Backpack.Fire("DropContainer");
                    break;
                case Container.ContainerType.StorageClose:
                    _transitions.Backpack.Fire("DropContainerClosed");
                    break;
                case Container.ContainerType.Dublon:
                    _transitions.DublonChest.Fire();
                    break;
            }
        }

        public void FullDestroy(DropContainerComponent dcc)
        {
            if (dcc == null || dcc.gameObject == null)
            {
                return;
            }
            // Unlike Destroy, this removes the whole GameObject whatever its tag.
            _containers.Remove(dcc.gameObject);
            UnityEngine.Object.Destroy(dcc.gameObject);
        }

        public void Destroy(Container container)
        {
            // Linear search by reference; if no entry matches, the default key is null and nothing
            // happens.
            var key = _containers.FirstOrDefault(kvp => kvp.Value == container).Key;
            if (key == null) return;
            _containers.Remove(key);
            // Only the component is removed, so a storage object stays in the scene; enemy-tagged
            // objects are destroyed entirely.
            UnityEngine.Object.Destroy(key.GetComponent<DropContainerComponent>());
            if (key.CompareTag("Enemy"))
                UnityEngine.Object.Destroy(key);
        }
        
        public void DestroyCurrent()
        {
            // Current keeps pointing at the destroyed container afterwards.
            Destroy(_current);
        }

        public void Break(Container container)
        {
            // Only the type changes, so the next open uses the "DropContainer" mode; both storages
            // stay as they were.
            container.Type = Container.ContainerType.StorageOpen;
        }

        public void CreateContainer(GameObject go)
        {
            DropContainerComponent component = go.GetComponent<DropContainerComponent>();
            // Without the component the object is logged and not registered.
            if (component == null)
            {
                Debug.LogError("Нет компонента на объекте!");
                return;
            }
            CreateContainer(component);
        }

        public void CreateContainer(DropContainerComponent cont)
        {
            // The model is fetched by the component's Uid; the type comes from the component,
            // while icon, name and animation flag come from the model.
            DropContainerModel dropContainer = _dropContainers.Get(cont.Uid);
            List<ItemEntry> opened = dropContainer.OpenedContainer.GetEntries();
            List<DropContainerModel.ContainerClosed.Ingredient> closed = dropContainer.ClosedContainer.Items;
            
            Container container = new Container(opened, closed, _items, cont.Uid, dropContainer.OpenedContainer.Icon, dropContainer.Name, cont.Type, dropContainer.IsAnimation);
            _containers.Add(cont.gameObject, container);
        }

        private void OnUnloadLevel()
        {
            _containers.Clear();            
            // Listening stops here, so later unloads no longer clear the map.
            _unloadLevel.Unlisten(OnUnloadLevel);
        }
    }
}
