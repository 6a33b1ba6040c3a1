using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Other.Controllers
{
    /// <summary>Moves the items floating on the sea with the current, Settings.Speed a second.</summary>
    public class FloatingItemsManager : ITickable
    {
        [Serializable]
        public class Settings
        {
            public Vector3 Speed;
        }

        private readonly Settings _settings;
        private readonly List<Transform> _items = new List<Transform>();

        public FloatingItemsManager(Settings settings)
        {
            _settings = settings;
        }

        public void Add(Transform item)
        {
            _items.Add(item);
        }

        public void Remove(Transform item)
        {
            _items.Remove(item);
        }

        public void Tick()
        {
            // Items destroyed since the last frame (picked up or hooked) are dropped.
            _items.RemoveAll(item => item == null);
            foreach (var item in _items)
            {
                item.position += _settings.Speed * Time.deltaTime;
            }
        }
    }
}
