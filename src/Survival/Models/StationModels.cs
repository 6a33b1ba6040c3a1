using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// The stations built on the raft: where each stands, its production slots (none for a
    /// status storage), recipes and upgrades.
    /// </summary>
    public class StationModels
    {
        public class Entry
        {
            public string Uid;
            public string Name;
            public Vector3 Position;
            public int Slots;
            public List<StationRecipe> Recipes = new List<StationRecipe>();
            public StationUpgrade[] Upgrades = new StationUpgrade[0];
        }

        public List<Entry> List = new List<Entry>();
    }
}
