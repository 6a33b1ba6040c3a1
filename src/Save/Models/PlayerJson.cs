using System.Collections.Generic;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Save.Models
{
    /// <summary>
    /// The saved player: dublons, level, name, death and respawn, position, statuses, the items
    /// kept over a death and the clocks.
    /// </summary>
    public class PlayerJson
    {
        public int Dublon { get; set; }
        public int Level { get; set; }
        public string Name { get; set; }
        public bool IsDie { get; set; }
        public Vector3 Position { get; set; }
        public Status Health { get; set; } = new Status();
        public Status Hunger { get; set; } = new Status();
        public Status Thirst { get; set; } = new Status();
        public RespawnType RespawnType { get; set; }
        public List<Ingredient> SavedItems { get; set; } = new List<Ingredient>();
        public float CurrentWorldTime { get; set; }
        public float TotalPlayerTime { get; set; }
    }
}
