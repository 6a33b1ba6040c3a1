/*
 * Enemy melee component. Once enabled, it waits _reaction seconds and then checks every _timeCheck
 * seconds whether the player is in range and the enemy is not paused. The Attacking setter starts
 * or cancels a repeating Attack at _timeForAttack intervals. Each Attack plays the animation and,
 * after _attackDelay, deals damage if the enemy is still attacking. OnEnable squares the range
 * that Initialize sets, so Initialize must run before enabling for the model's range to apply.
 */
using System.Collections;
using DamageSystem;
using Survival.Ai.Behaviour.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Behaviour.Components
{
    public class Attacker : MonoBehaviour
    {
        [SerializeField]private AudioClip _sound;
        private System.Random _random;
        [Inject]private Damage _damage;
        [Inject]private DamageWithPosition _damageWithPosition;
        [SerializeField] private float _timeForAttack = 1.0f;
        [SerializeField] private float _timeCheck = 0.05f;
        [SerializeField] private float _minDistance = 2.0f;
        private float _sqrDistance;
        [SerializeField] private float _damageMin = 1.0f;
        [SerializeField] private float _damageMax = 1.0f;
        [SerializeField] private float _attackDelay = 0.3f;
        private DefaultNamespace.Survival.Ai.Enemy.EnemyModel _model;
        private float _reaction;
        private Transform _player;
        private IAttackAnimation _animation;

        private AudioSource _audioSource;

        private bool _attacking = false;
        
        public bool Pause { private get; set; }

        private bool Attacking
        {
            set
            {
                // Acting only on changes keeps InvokeRepeating from restarting on every range
                // check, which would reset the attack rhythm.
                if (_attacking != value)
                {
                    _attacking = value;

                    if (_attacking)
                    {
                        InvokeRepeating("Attack", 0, _timeForAttack);
                    }
                    else
                    {
                        CancelInvoke("Attack");
                    }
                }
            }
        }

        public void Initialize(IAttackAnimation animation, DefaultNamespace.Survival.Ai.Enemy.EnemyModel model, float reaction)
        {
            // Seeded from the real time since startup, so enemies initialised at different moments
            // roll different damage sequences.
            this._random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16387));
            this._reaction = reaction;
            this._animation = animation;
            this._model = model;
            // An AttackSpeed of 2 gives one attack every 0.5 seconds.
            _timeForAttack = 1.0f / model.AttackSpeed;
            _damageMin = _model.MinDamage;
            _damageMax = _model.MaxDamage;
            _minDistance = _model.AttackRange;

            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
        }

        private void OnEnable()
        {
            _sqrDistance = _minDistance * _minDistance;
            InvokeRepeating("CanAttack", _reaction, _timeCheck);
        }

        private void OnDisable()
        {
            CancelInvoke();
            // The field is set directly because CancelInvoke has already stopped Attack, so the
            // next range check after re-enabling starts attacks again.
            _attacking = false;
        }

        private void CanAttack()
        {
            if (_player != null && !Pause)
            {
                var d = (_player.position - transform.position).sqrMagnitude;
                // Compares squared distances. With range 2, for example, the player must be closer
                // than 2 units (squared distance under 4).
                Attacking = _sqrDistance > d;
            }
            else
            {
                Attacking = false;
            }
        }

        private void Attack()
        {
            _animation.Attack();
            StartCoroutine(Hit());
        }

        private IEnumerator Hit()
        {
            yield return new WaitForSeconds(_attackDelay);

            // Rechecked after the wind-up, so a player who leaves range during the delay takes no
            // damage.
            if (_attacking)
            {
                // The casts truncate and Next excludes its upper bound, hence the +1. For example,
                // 2.7 and 5.9 become Next(2, 6), which yields 2 to 5.
                var damageCurrent = _random.Next((int)_damageMin, (int)_damageMax+1);
                _audioSource.PlayOneShot(_sound);
                _damage.Fire(_model.Uid, damageCurrent);   
                _damageWithPosition.Fire(_model.Uid, damageCurrent, transform.position);
            }
        }
    }
}
