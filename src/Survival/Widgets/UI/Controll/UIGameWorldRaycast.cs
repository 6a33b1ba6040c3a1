/*
 * Turns mouse clicks on the game view into world interactions by raycasting from the main camera.
 * The primary button looks for an enemy, then either uses the belt weapon through the action
 * button or turns the player toward the enemy. The secondary keys try, in this order, a pickable
 * item, a nearby station and a drop container. Key bindings go through a UIButtons on the same
 * object: they are registered in Awake and removed in OnDestroy. A shark-attack signal keeps a
 * flag that changes how attacks are made, and the belt and controls panels are looked up in Start.
 */
using System;
using System.Collections;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Controllers;
using Other.Controllers;
using Survival.Drawers;
using Quests;

namespace Survival.Widgets.UI.Controll
{
    public class UIGameWorldRaycast : MonoBehaviour
    {
        [Inject] private OpenStation _openStation;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private AutoMove _autoMove;
        [Inject] private DoPickup _doPickup;
        [Inject] private Installers.OnPickupDropContainer _onPickupDropContainer;
        [Inject] private FloatingItemsManager.Settings _settings;
        [Inject] private HookDrawer _hook;
        [Inject] private DropContainerManager _dropContainer;
        [Inject] private TutorialManager _tutorialManager;
        [Inject] private MovementController _movementController;
        [Inject] private Acme.Gui.Signals.SharkAttacked _sharkAttacked;

        /// <summary>
        /// QUICK_TURN_SPEED is used both as the turn time passed to _lookAt and as an extra wait in
        /// DoAction.
        /// </summary>
        private const float QUICK_TURN_SPEED = 0.1f;
        private const float COMMON_TURN_SPEED = 0.8f;

        private Camera _cam;
        private int _layerMaskStation;
        private int _layerMaskItem;
        private int _layerMaskDropContainer;
        private int _layerMaskEnemy;
        private RaycastHit _hit;

        private Views.Panels.UIHudBeltPanel _belt;
        private Views.UIView.UIHudControlsPanel _controls;

        private bool _sharkAttak;
        
        private UIButtons _buttons;

        private void Awake()
        {
            _cam = Camera.main;
            // Each mask is computed once, and every ray below uses exactly one of them.
            _layerMaskStation = LayerMask.GetMask("Station");
            _layerMaskItem = LayerMask.GetMask("Item");
            _layerMaskDropContainer = LayerMask.GetMask("DropContainer");
            _layerMaskEnemy = LayerMask.GetMask("Enemy");

            _buttons = GetComponent<UIButtons>();
            // Without a UIButtons on this object, no keys are bound; OnClick and HookPickable stay
            // public and can still be called directly.
            if (_buttons)
            {
                _buttons.Listen(new KeyAction(AssignedButtons.AddActionButton, ClickAddAction));
            }

            if (_buttons)
            {
                _buttons.Listen(new KeyAction(AssignedButtons.AddActionButton2, ClickAddAction));
            }
            
            if (_buttons)
            {
                _buttons.Listen(new KeyAction(AssignedButtons.ActionButton, OnClick));
            }

            _sharkAttacked.Listen(Attaked);
        }

        private void OnDestroy()
        {
            if (_buttons)
            {
                // Unlisten by key removes every binding on these keys, not only the ones this
                // component added.
                _buttons.Unlisten(AssignedButtons.AddActionButton);
            }
            
            if (_buttons)
            {
                _buttons.Unlisten(AssignedButtons.AddActionButton2);
            }
            
            if (_buttons)
            {
                _buttons.Unlisten(AssignedButtons.ActionButton);
            }  

            _sharkAttacked.Unlisten(Attaked);
        }

        private void Attaked(bool attacked)
        {
            // Mirrors the latest value of the shark-attack signal; AttackEnemy reads it.
            _sharkAttak = attacked;
        }

        private void Start()
        {
            _belt = FindObjectOfType<Views.Panels.UIHudBeltPanel>();
            _controls = FindObjectOfType<Views.UIView.UIHudControlsPanel>();
        }

        private void StartHit()
        {
            StartCoroutine(DoHit());
        }

        private IEnumerator DoHit()
        {
            // Waits one frame before pressing the action button, so the press comes a frame after
            // the belt weapon was pressed.
            yield return null;
            _controls.PressActionButton();
        }

        public void AttackEnemy(DamageSystem.Interfaces.IDamageView enemy)
        {
            // When the belt yields a weapon and the player is on an island or under shark attack,
            // the action button is pressed next frame and the player does not turn. In every other
            // case, including no weapon, the player turns toward the enemy's damage point.
            var weapon = _belt.PressCellWeapon();
            if (weapon != null)
            {
                if (_movementController.IsOnIsland() || _sharkAttak)
                {
                    StartHit();
                    return;
                }
            }
           _lookAt.Fire(enemy.ViewDamage.position, QUICK_TURN_SPEED);
        }
       
        public void OnClick()
        {
            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            // Casts up to 40 units on the enemy layer. RaycastAll returns hits in no guaranteed
            // order, so the first hit carrying an IDamageView wins.
            var hits = Physics.RaycastAll(ray, 40, _layerMaskEnemy);
            foreach (var hit in hits)
            {
                var enemy = hit.transform.GetComponent<DamageSystem.Interfaces.IDamageView>();
                if (enemy != null)
                {
                    Debug.Log("hit enemy");
                    AttackEnemy(enemy);
                    return;
                }
            }
        }

        private void ClickAddAction()
        {
            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);

            // Items are checked first, within 40 units. On an island any hit item is picked up. At
            // sea, only items closer than 18 units are hooked, and a farther item falls through to
            // the station and container checks.
            if (Physics.Raycast(ray, out _hit, 40, _layerMaskItem))
            {
                var pickable = _hit.transform.GetComponent<Survival.Components.PickableComponent>();
                if (pickable)
                {
                    if (_movementController.IsOnIsland())
                    {
                        _doPickup.Fire(pickable);
                        return;
                    }

                    if (_hit.distance < 18)
                    {
                        HookPickable(pickable);
                        return;
                    }
                }
            }

            // Stations react only within 3 units, far closer than the 40 used for items and
            // containers.
            if (Physics.Raycast(ray, out _hit, 3, _layerMaskStation))
            {
                var station = _hit.transform.GetComponent<Survival.Components.UIStationComponent>();
                if (station)
                {
                    _openStation.Fire(station);
                    return;
                }
            }

            // Drop containers are skipped while the tutorial named here is the current one.
            if (_tutorialManager.CurrentTutorialName() != "Tutorial36_IslandZombie")
            {
                var dropContainers = Physics.RaycastAll(ray, 40, _layerMaskDropContainer);
                foreach (var hit in dropContainers)
                {
                    var dropContainer = hit.transform.GetComponent<Survival.Components.DropContainerComponent>();
                    if (dropContainer)
                    {
                        _onPickupDropContainer.Fire(dropContainer);
                        return;
                    }
                }
            }
        }

        public void HookPickable(Survival.Components.PickableComponent item)
        {
            var position = item.transform.position;
            // The two tutorial items are aimed at their current position. Any other item gets
            // lead: the hook drop speed is set to 1.7 and the aim point is moved back by 1.6 times
            // the floating speed vector. A speed of (0, 0, 1) aims 1.6 units behind the item along
            // z.
            if (item.Uid.Equals("TutorialBox") || (item && item.Uid == "TutorialThatch"))
            { }
            else
            {
                // DropSpeed stays set on _hook after this call; hooking a tutorial item does not
                // reset it.
                _hook.DropSpeed = 1.7f;
                position -= _settings.Speed * 1.6f;
            }
            // MetalHook is pressed only when pressing Hook returns false. If neither returns true,
            // nothing happens.
            if (_belt.PressCellButton("Hook") || _belt.PressCellButton("MetalHook"))
            {
                StartCoroutine(DoAction(position, COMMON_TURN_SPEED));
            }
        }

        private IEnumerator DoAction(Vector3 position, float pauseTime)
        {
            _lookAt.Fire(position, pauseTime);
            // Waits the turn time plus QUICK_TURN_SPEED before pressing the action button. For
            // hooks this is 0.8 + 0.1 = 0.9 seconds.
            yield return new WaitForSeconds(pauseTime + QUICK_TURN_SPEED);
            _controls.PressActionButton();
        }
    }
}
