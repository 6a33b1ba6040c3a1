/*
 * Runs the hook item in one of two modes chosen by Check. While a shark attack is signalled or the
 * player is on an island, it acts as a melee weapon that raycasts from the screen centre and deals
 * random damage. Otherwise Press starts the DoAction coroutine, which casts the hook and reels it
 * in; the cast is a state machine advanced by DoAction, Release and the HookDrawer's collide and
 * miss callbacks. Reeled-in items go to the pickables manager. Misses, leaving the survival screen
 * and starting to swim reset the state and stop the coroutine through DisableHook.
 */
using System.Collections;
using Acme;
using Acme.Gui.Signals;
using Acme.Utils;
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using Installers;
using Other;
using Setting.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Models;
using Survival.ScriptableObjects;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Things.Enums;
using Tutorial;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Hook : AudioActivity, IActivityLerp
    {
        private enum State
        {
            None, //empty
            Drop, //user drop hook [press DOWN]
            DropDone, //hook1 land on ground
            Collide, //hook1 collide with object
            Pull, //[press UP]
            DoPull, //hook2 in Up position
            PullDone //hook2 down on ground
        };

        /// <summary>
        /// Only DoAction, Release, OnCollide, OnMiss and OnSwimming change this. None means no cast
        /// is under way, and DoAction's first loop moves None to Drop.
        /// </summary>
        private State _state = State.None;

        private readonly HookDrawer _hook;
        private readonly PickablesManager _pickables;
        private readonly StackContainer _container;
        /// <summary>
        /// The selected container cell, cached by IsActual and cleared by Disable. OnMiss, Release
        /// and the reel-in step read its Thing, so IsActual has to have run first.
        /// </summary>
        private Cell _selected;
        private readonly Arms _arms;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Signals.Swimming _onSwimming;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly TutorialStepDone _tutorialStepDone;
        private readonly UnityHelper _unityHelper;

        private readonly AudioPlayer _audioPlayer;


        private readonly WeaponModels _weaponModels;
        private readonly DamageManager _damageManager;
        private readonly GameSettings _settings;

        private readonly MovementController _movementController;
        private readonly SharkAttacked _sharkAttacked;

        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;


        /// <summary>
        /// Each handler below removes itself on its first call, which leaves the delegate null.
        /// Each of these therefore fires at most once per Hook instance, and the ?. calls allow for
        /// the null.
        /// </summary>
        private System.Action _hookDrop;
        private System.Action _hookPull;
        /// <summary>
        /// The last progress value from HookDrawer.Press. DoAction waits for it to reach 0.99
        /// during the drop and to fall to 0.1 during the reel-in, and Release reads it to pick a
        /// branch.
        /// </summary>
        private float _percent;
        private bool _isSwim = false;
        private bool _use = false;
        private bool _isMiss = false;
        private Coroutine _routine;

        /// <summary>
        /// Id of the running attack timer, 0 when none. Press starts an attack only while it is 0,
        /// and EndAttack clears it when that timer ends, so attacks come at most once per
        /// _timeForAttack.
        /// </summary>
        private int _timerId;

        private float _timeForAttack;
        private float _range;
        private float _damageMin;
        private float _damageMax;
        private int _layerMask;
        /// <summary>
        /// Set by every Check. When true, it switches Press, Release, Hit and Icon to weapon mode.
        /// </summary>
        private bool _asWeapon;
        private bool _defence;
        /// <summary>
        /// Result and hit collider of the last Check raycast. Hit deals damage only when that check
        /// passed.
        /// </summary>
        private bool _isCheck;
        private Collider _enemyCollaider;


        public Hook(
            HookDrawer hook,
            PickablesManager pickables,
            StackContainer container,
            Arms arms,
            HideBeltBar onHideBeltBar,
            Signals.Swimming onSwimming,
            ArmsData armsData,
            AudioPlayer audioPlayer,
            StatisticsAdd statisticsAdd,
            TutorialStepDone tutorialStepDone,
            UnityHelper unityHelper,
            WeaponModels weaponModels,
            DamageManager damageManager,
            GameSettings settings,
            MovementController movementController,
            SharkAttacked sharkAttacked,
            GameTimer gameTimer,
            EndGameTimer endGameTimer) : base(armsData, audioPlayer)
        {
            _hook = hook;
            _pickables = pickables;
            _container = container;
            _arms = arms;
            _onHideBeltBar = onHideBeltBar;
            _onSwimming = onSwimming;
            _statisticsAdd = statisticsAdd;
            _tutorialStepDone = tutorialStepDone;
            _unityHelper = unityHelper;
            _weaponModels = weaponModels;
            _damageManager = damageManager;
            _settings = settings;

            _movementController = movementController;
            _sharkAttacked = sharkAttacked;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            // Subscribes to attack-timer ends, the drawer's collide and miss callbacks, swimming
            // changes and shark attacks, so state can change outside Press and DoAction.
            _endGameTimer.Listen(EndAttack);

            _hook.Listen(OnCollide, OnMissEvent);
            _onSwimming.Listen(OnSwimming);

            _hookDrop += OnDropHook;
            _hookPull += OnPullHook;

            // Check's raycast only sees colliders on the Enemy layer.
            _layerMask = LayerMask.GetMask("Enemy");
            _sharkAttacked.Listen(OnDefence);
        }

        public string Icon
        {
            // Follows the mode picked by the most recent Check.
            get { return _asWeapon ? "function_icon_04" : "function_icon_05"; }
        }

        public int Priority
        {
            get { return 200; }
        }

        private void OnDefence(bool attacked)
        {
            _defence = attacked;
        }

        private void OnMissEvent()
        {
            OnMiss();
        }

        public bool IsActual(ScreenState state)
        {
            // Disable always returns false, and it also cancels a cast in progress when a hook
            // item is selected.
            if (state != ScreenState.SURVIVAL)
                return Disable();

            _selected = _container.Selected();

            // Both Hook and MetalHook items drive this activity.
            bool actual = _selected != null && _selected.Thing != null &&
                          (_selected.Thing.Use == ThingUse.Hook || _selected.Thing.Use == ThingUse.MetalHook);

            if (actual)
            {
                _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
                UpdateAudioData(_selected.Thing.Uid.Uid);
                // The stats are reloaded on every actual call. They feed Check's range, Hit's
                // damage roll and Press's attack timer.
                var model = _weaponModels.Get(_selected.Thing.Uid.Uid);
                _range = model.Range;
                _damageMin = model.MinDamage;
                _damageMax = model.MaxDamage;
                _timeForAttack = model.TimeForAttack;
            }

            return actual;
        }

        public void Act()
        {
            Press();
        }

        public float Press()
        {
            // _use is set even when the press is ignored below.
            _use = true;

            // A running cast blocks new presses, so only one DoAction runs at a time. _routine is
            // cleared when DoAction finishes or when DisableHook stops it.
            if (_routine != null)
            {
                return 0f;
            }

            if (_asWeapon)
            {
                if (_timerId == 0)
                {
                    // The timer id returned here is what EndAttack later matches to allow the next
                    // attack.
                    _timerId = _gameTimer.StartWithoutSave(_timeForAttack);
                    _arms.UseWeapon(Hit, PlayRandomInAudio);
                }

                return 0f;
            }

            // Starts a cast. The first DoAction frame moves the state from None to Drop.
            _hookDrop?.Invoke();
            _routine = _unityHelper.StartRoutine(DoAction());
            return 0f;
        }

        private void EndAttack(int id)
        {
            // Other timers also end through this signal; only the one Press started resets
            // _timerId.
            if (id == _timerId)
            {
                _timerId = 0;
            }
        }

        private void Hit()
        {
            // Damage needs weapon mode and a passing last Check, because Hit is handed to the arms
            // and runs separately from Press.
            if (_asWeapon && _isCheck)
            {
                // UnityEngine.Random.Range with floats includes both ends. For example, 10 and 15
                // give any value from 10 to 15.
                var damage = Random.Range(_damageMin, _damageMax);
                // Unity's bool test also treats a destroyed enemy as missing.
                if (_enemyCollaider)
                {
                    _damageManager.DoDamage(_enemyCollaider.gameObject, damage);
                    PlayRandomAttack();
                    _settings.HandleVibration();
                }
                // The arms are disabled after any checked hit, even when the collider is gone.
                _arms.Disable();
            }
        }

        public bool Check()
        {
            // Weapon mode is recomputed on every Check, so Icon and Press follow the latest shark
            // and island state.
            _asWeapon = _defence || _movementController.IsOnIsland();
            if (_asWeapon)
            {
                // The ray goes through the centre of the main camera's view and is limited to the
                // weapon model's range.
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
                if (Physics.Raycast(ray, out var hit, _range, _layerMask))
                {
                    _enemyCollaider = hit.collider;
                    // The collider must carry the Enemy tag as well as sit on the Enemy layer.
                    if (_enemyCollaider != null && _enemyCollaider.CompareTag("Enemy"))
                    {
                        _isCheck = true;
                        return true;
                    }
                }
            }

            _isCheck = false;
            return false;
        }

        private void OnDropHook()
        {
            _hookDrop -= OnDropHook;
        }

        private void OnPullHook()
        {
            _hookPull -= OnPullHook;
        }

        public void OnCollide(double distance)
        {
            // Collide is what lets DoAction's second loop move the cast on to Pull.
            _state = State.Collide;

            PlayRandomActionAudio();

            _statisticsAdd.Fire("hook.dropDistance", distance);

            if (UITutorialView.IsStart)
            {
                _tutorialStepDone.Fire("HookDrop");
            }
        }

        private void Take()
        {
            // Hooked items are handed to the pickables manager one uid at a time. An empty result
            // does nothing.
            string[] items = _hook.Take();

            if (items.Length == 0)
            {
                return;
            }

            foreach (string uid in items)
            {
                _pickables.Take(uid, true);
            }
        }

        public void OnMiss()
        {
            // Resets the cast as if it had ended. DisableHook stops DoAction, the arms are redrawn
            // for the selected item, and the drawer's items are taken and dropped instead of going
            // to the pickables manager.
            _state = State.None;
            _use = false;
            DisableHook();
            _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
            _hook.Take();
            _isMiss = true;
        }

        private bool Disable()
        {
            // _use is cleared for any item, but only a hook item also gets the miss reset.
            _use = false;
            if (_selected == null)
            {
                return false;
            }

            if (_selected.Thing != null)
            {
                if (_selected.Thing.Use == ThingUse.Hook ||
                    _selected.Thing.Use == ThingUse.MetalHook)
                {
                    OnMiss();
                }
            }

            _selected = null;
            return false;
        }

        private void OnSwimming(bool isSwim)
        {
            _isSwim = isSwim;
            // Starting to swim empties the hook and returns the drawer to its default state.
            // _isSwim also keeps DisableHook from firing HideBeltBar(false) while swimming.
            if (_isSwim)
            {
                this._hook.Take();
                _state = State.None;
                _hook.HookDefaulState();
                DisableHook();
            }
        }

        private void DisableHook()
        {
            // Clearing _routine lets the next Press start a fresh cast.
            if (_routine != null)
            {
                _unityHelper.StopRoutine(_routine);
                _routine = null;
            }

            _arms.Disable();

            // Pairs with the HideBeltBar(true) fired when a drop begins, except while swimming.
            if (!this._isSwim)
            {
                _onHideBeltBar.Fire(false);
            }
        }

        public bool IsUse()
        {
            return _use;
        }

        public IEnumerator DoAction()
        {
            // Phase one is the drop. Each frame advances the drawer until progress reaches 0.99;
            // on the first frame, None becomes Drop, the press starts and HideBeltBar(true) fires.
            _percent = 0f;

            while (_percent < 0.99f)
            {
                if (this._state == State.None)
                {
                    _state = State.Drop;
                    this._hook.PressStart();
                    _onHideBeltBar.Fire(true);
                }

                _percent = _hook.Press();
                yield return 0;
            }

            // Here Release turns Drop into DropDone, plays the in-sound and has the arms perform
            // the throw with the drawer's Drop as the callback.
            Release();

            // Phase two waits for OnCollide. Collide becomes Pull on one frame and DoPull on the
            // next, and each step restarts the drawer's press. A miss ends the routine instead,
            // through OnMiss and DisableHook.
            while (this._state != State.DoPull)
            {
                if (this._state == State.Collide)
                {
                    this._state = State.Pull;
                    this._hook.PressStart();
                }
                else if (this._state == State.Pull)
                {
                    _hookPull?.Invoke();
                    this._state = State.DoPull;
                    this._hook.PressStart();
                }

                yield return 0;
            }

            // With the state at DoPull and progress still near 0.99, Release stops the press and
            // sets the state back to Pull, ready for the reel-in.
            Release();

            yield return 0;

            // Phase three is the reel-in. Pull becomes DoPull again, and progress falls frame by
            // frame, for example 0.99, 0.6, 0.3, 0.08. On the frame it reaches 0.1 or less, the
            // hooked items are taken, the arms are redrawn and Release finishes the cast.
            while (_percent > 0.1f)
            {
                if (this._state == State.Pull)
                {
                    _hookPull?.Invoke();
                    this._state = State.DoPull;
                    this._hook.PressStart();
                }
                
                _percent = _hook.Press();

                if (this._state == State.DoPull && _percent <= 0.1f)
                {
                    // DisableHook below clears _routine, so the next Press can start a new cast.
                    this.Take();
                    this.PlayRandomOutAudio();
                    DisableHook();
                    _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
                    this._state = State.PullDone;
                    this.Release();
                }

                yield return 0;
            }
             
            this._routine = null;
        }

        public void Release()
        {
            // In weapon mode a release only ends the use; the cast state is left untouched.
            if (_asWeapon)
            {
                _use = false;
                return;
            }
            
            try
            {
                if (this._state != State.None)
                {
                    if (this._state == State.Drop)
                    {
                        this._state = State.DropDone;
                        this.PlayRandomInAudio();
                        _arms.Use(_selected.Thing.Use, _hook.Drop);
                    }
                    else if (this._state == State.DoPull && this._percent > 0f)
                    {
                        this._hook.StopPress();
                        this._state = State.Pull;
                        return;
                    }
                    else if (this._state == State.PullDone && this._percent <= 0.1f)
                    {
                        this._state = State.None;
                        this._use = false;
                        this._hook.StopPress();
                        if (UITutorialView.IsStart)
                        {
                            this._tutorialStepDone.Fire("HookPull");
                        }
                    }
                }
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogError("[Hook.Release] " + e.Message);
            }
        }

        public void NotActual()
        {
            // Only the use flag is cleared; a cast in progress keeps running.
            _use = false;
        }
    }
}
