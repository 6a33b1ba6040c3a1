/*
 * Melee spear activity. IsActual checks that the selected container cell holds a spear, and on a
 * newly selected cell it records a statistic and caches range, damage and attack time from a
 * weapon model fetched through Weapon.GetWeapon. Press starts an attack only when no attack timer
 * is running; the timer's end signal clears the id so the next press can attack. Check raycasts
 * from the screen centre, and Hit, handed to the arms, damages the enemy that the last Check
 * found.
 */
using Containers.Controllers;
using Containers.Models;
using DamageSystem;
using Installers;
using Other;
using Setting.Models;
using Statistics.Signals;
using Survival.Models;
using Survival.ScriptableObjects;
using Survival.Weapon.Models;
using Survival.Windows;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    /// <summary>
    /// Spear activity
    /// </summary>
    public class Spear : Weapon, IActivityLerp
    {
        private readonly StackContainer _container;
        private Cell _selected;
        private readonly Arms _arms;
        private readonly GameSettings _settings;

        private readonly StatisticsAdd _statisticsAdd;
        private readonly DamageManager _damageManager;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;

        /// <summary>
        /// Id of the running attack timer, 0 when none.
        /// </summary>
        private int _timerId;

        private float _timeForAttack;
        private float _range;
        private float _damageMin;
        private float _damageMax;
        private int _layerMask;
        /// <summary>
        /// Collider and result of the last Check, which Hit relies on.
        /// </summary>
        private Collider _coll;
        private bool _isCheck;

        private WeaponModel _model;
        private bool _isUse;
        /// <summary>
        /// The last cell whose stats were loaded. It lets IsActual skip the reload and the
        /// statistic while the same cell stays selected.
        /// </summary>
        private Cell _alreadySelected;

        public Spear(
            StackContainer container,
            Arms arms,
            ArmsData armsData,
            AudioPlayer audioPlayer,
            GameSettings settings,
            DamageManager damageManager,
            StatisticsAdd statisticsAdd,
            GameTimer gameTimer,
            EndGameTimer endGameTimer) : base(armsData, audioPlayer)
        {
            _container = container;
            _arms = arms;
            _settings = settings;

            _statisticsAdd = statisticsAdd;
            _damageManager = damageManager;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _endGameTimer.Listen(EndAttack);

            // The Default layer is included so that scenery blocks the ray. Raycast reports the
            // nearest hit, and a collider without the Enemy tag makes Check fail.
            _layerMask = LayerMask.GetMask("Enemy", "Default");
        }

        public string Icon
        {
            get { return "function_icon_04"; }
        }

        public int Priority
        {
            get { return 600; }
        }

        public bool IsActual(ScreenState state)
        {
            // Drops the selection when leaving the survival screen.
            if (state != ScreenState.SURVIVAL)
            {
                // Both branches return false; the second one also forgets the selection.
                if (_selected == null)
                    return false;
                _selected = null;
                return false;
            }

            _selected = _container.Selected();
            bool actual = _selected != null && _selected.Thing != null && _selected.Thing.Use == ThingUse.Spear;
            if (!actual)
            {
                return false;
            }

            _arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
            // This is a reference comparison. Reselecting the same cell object, even after leaving
            // and returning to survival, fires no new statistic.
            if (_alreadySelected == _selected)
            {
                return true;
            }

            _alreadySelected = _selected;
            _statisticsAdd.Fire("player.get.spear", 1);
            UpdateAudioData(_selected.Thing.Uid.Uid);
            _model = GetWeapon(_selected.Thing.Uid.Uid);
            _range = _model.Range;
            _damageMin = _model.MinDamage;
            _damageMax = _model.MaxDamage;
            _timeForAttack = _model.TimeForAttack;
            return true;
        }

        public void Act()
        {
            Press();
        }

        public bool Check()
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
            if (Physics.Raycast(ray, out var hit, _range, _layerMask))
            {
                _coll = hit.collider;
                if (_coll != null && _coll.CompareTag("Enemy"))
                {
                    _isCheck = true;
                    return true;
                }
            }

            _isCheck = false;
            return false;
        }

        private void Hit()
        {
            if (_isCheck)
            {
                // Float Range includes both ends, so any value from _damageMin to _damageMax can
                // be rolled.
                var damage = Random.Range(_damageMin, _damageMax);
                if (_coll != null)
                {
                    _damageManager.DoDamage(_coll.gameObject, damage);
                    PlayRandomActionAudio();
                    _settings.HandleVibration();
                }
            }
        }

        public bool IsUse()
        {
            return _isUse;
        }

        private void EndAttack(int id)
        {
            if (id == _timerId)
            {
                _timerId = 0;
            }
        }

        public float Press()
        {
            _isUse = true;

            // A press while the previous attack's timer is still running only sets _isUse and
            // starts no new attack.
            if (_timerId == 0)
            {
                _timerId = _gameTimer.StartWithoutSave(_timeForAttack);
                // Hit applies damage to whatever the most recent Check found.
                _arms.UseWeapon(Hit, PlayRandomInAudio);
            }

            return 0f;
        }

        public void Release()
        {
            _isUse = false;
        }

        public void NotActual()
        {
            _isUse = false;
        }
    }
}
