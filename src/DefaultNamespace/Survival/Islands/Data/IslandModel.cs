using System;
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// An island as saved: where it is, what it holds, whether it can be sailed to (or the timer
    /// that unlocks it) and the distance of the trip there.
    /// </summary>
    [Serializable]
    public class IslandModel
    {
        public string id;
        public Index Index;
        public IslandTypes IslandType;
        public List<DropContainersForIsland> Containers;
        public List<Enemy> Enemies;
        public List<TrashForIsland> Trash;
        public bool Available;
        public int TimerId;
        public float Distance;
        public Vector3 position;

        public IslandModel()
        {
        }

        public IslandModel(IslandTypes islandType, Index index, int distance, Vector3 position)
        {
            id = Guid.NewGuid().ToString("N");
            IslandType = islandType;
            Index = index;
            Distance = distance;
            this.position = position;
        }
    }
}
