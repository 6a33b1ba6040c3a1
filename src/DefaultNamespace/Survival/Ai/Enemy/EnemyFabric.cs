using System.Collections.Generic;
using System.Reflection;
using Acme.Gui.Signals;
using Survival.Ai.Behaviour.Components;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// Makes enemies from their models and keeps them until removed; the Pause signal pauses
    /// their moving and attacking.
    /// </summary>
    public class EnemyFabric
    {
        private readonly DiContainer _di;
        private readonly EnemyModels _models;
        private readonly Dictionary<GameObject, EnemyController> _enemies = new Dictionary<GameObject, EnemyController>();
        private bool _pause;

        public EnemyFabric(DiContainer di, EnemyModels models, Pause pause)
        {
            _di = di;
            _models = models;
            pause.Listen(OnPause);
        }

        /// <summary>
        /// An enemy tagged Enemy on the Enemy layer, its centre at position. The object is built
        /// inactive, so every part is initialized before its OnEnable runs.
        /// </summary>
        public GameObject Create(string uid, Vector3 position, Transform parent)
        {
            var model = _models.Get(uid);
            var go = new GameObject(uid);
            go.SetActive(false);
            go.tag = "Enemy";
            go.layer = LayerMask.NameToLayer("Enemy");
            go.transform.SetParent(parent);
            go.transform.position = position;

            go.AddComponent<CharacterController>();
            go.AddComponent<AudioSource>();
            var animation = new EnemyAnimation(go.AddComponent<Animator>());
            var mover = go.AddComponent<Mover>();
            var persecutor = go.AddComponent<Persecutor>();
            var attacker = go.AddComponent<Attacker>();
            var mortal = go.AddComponent<Mortal>();
            _di.InjectGameObject(go);

            var controller = new EnemyController(mover, persecutor, attacker, mortal, animation, position);
            mover.Initialize(controller, model.Speed);
            persecutor.Initialize(controller, model.Reaction);
            attacker.Initialize(animation, model, model.Reaction);
            // The attack sound a prefab would hold: blank, as the art is.
            typeof(Attacker).GetField("_sound", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(attacker, AudioClip.Create("attack", 44100, 1, 44100, false));
            mortal.Initialize(animation, model.Health);
            mortal.Loot = model.Loot;
            controller.Pause(_pause);

            _enemies.Add(go, controller);
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Removes the enemy, or its body, from the world.
        /// </summary>
        public void Remove(GameObject enemy)
        {
            _enemies.Remove(enemy);
            if (enemy != null)
            {
                enemy.GetComponent<Mortal>().Clear();
            }
        }

        private void OnPause(bool pause)
        {
            _pause = pause;
            foreach (var controller in _enemies.Values)
            {
                controller.Pause(pause);
            }
        }
    }
}
