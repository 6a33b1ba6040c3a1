using System;
using System.Collections.Generic;
using Survival.Components;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Other.Controllers
{
    /// <summary>
    /// The items floating on the sea: every Interval seconds one of Items comes up Distance
    /// upstream of the player; all drift with the current, Settings.Speed a second, and sink
    /// once twice Distance away.
    /// </summary>
    public class FloatingItemsManager : ITickable
    {
        [Serializable]
        public class Settings
        {
            public Vector3 Speed;
            public string[] Items = new string[0];
            public float Interval = 5;
            public float Distance = 15;
        }

        private readonly Settings _settings;
        private readonly MovementController _movement;
        private readonly List<Transform> _items = new List<Transform>();
        private float _timer;

        public FloatingItemsManager(Settings settings, MovementController movement)
        {
            _settings = settings;
            _movement = movement;
        }

        public void Tick()
        {
            // Items destroyed since the last frame (picked up or hooked) are dropped.
            _items.RemoveAll(item => item == null);
            var player = _movement.GetPosition();
            foreach (var item in _items.ToArray())
            {
                item.position += _settings.Speed * Time.deltaTime;
                if (Vector3.Distance(item.position, player) > 2 * _settings.Distance)
                {
                    _items.Remove(item);
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }

            _timer += Time.deltaTime;
            if (_timer < _settings.Interval || _settings.Items.Length == 0 || _movement.IsOnIsland())
            {
                return;
            }
            _timer = 0;
            var uid = _settings.Items[UnityEngine.Random.Range(0, _settings.Items.Length)];
            var go = new GameObject(uid) { layer = LayerMask.NameToLayer("Item") };
            go.transform.position = player - _settings.Speed.normalized * _settings.Distance
                + new Vector3(UnityEngine.Random.Range(-3f, 3f), -player.y, UnityEngine.Random.Range(-3f, 3f));
            go.AddComponent<BoxCollider>();
            go.AddComponent<PickableComponent>().Uid = uid;
            _items.Add(go.transform);
        }
    }
}
