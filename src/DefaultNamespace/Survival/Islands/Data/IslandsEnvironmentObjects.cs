using System;
using System.Collections.Generic;
using Survival.Components;
using Survival.Controllers;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// What islands can hold: per island type its places and the drop containers it may get,
    /// and for all islands the enemies and the trash (with its weights).
    /// </summary>
    public class IslandsEnvironmentObjects
    {
        [Serializable]
        public class Trashes
        {
            public string Uid;
            public int Probability;
        }

        public class IslandPlaces
        {
            public IslandTypes Type;
            public int DropPlaces;
            public int TrashPlaces;
            public int EnemiesPlaces;
            public List<DropContainersForIsland> DropContainers = new List<DropContainersForIsland>();
        }

        public List<IslandPlaces> Islands = new List<IslandPlaces>();
        public List<Enemy> Enemies = new List<Enemy>();
        public List<Trashes> Trash = new List<Trashes>();

        /// <summary>
        /// A drop container to copy onto islands: an inactive object on the DropContainer layer
        /// with a collider and the container's uid and type.
        /// </summary>
        public static DropContainerComponent CreateDropContainer(string uid, DropContainerManager.Container.ContainerType type)
        {
            var go = new GameObject(uid);
            go.SetActive(false);
            go.layer = LayerMask.NameToLayer("DropContainer");
            go.AddComponent<BoxCollider>();
            var container = go.AddComponent<DropContainerComponent>();
            container.Uid = uid;
            container.Type = type;
            return container;
        }

        public List<DropContainerComponent> GetAvailableDropContainers(IslandTypes type)
        {
            return Find(type).DropContainers.ConvertAll(c => c.Container);
        }

        public int GetMaxDropPlacesForIsland(IslandTypes type)
        {
            return Find(type).DropPlaces;
        }

        public int GetMaxTrashPlacesForIsland(IslandTypes type)
        {
            return Find(type).TrashPlaces;
        }

        public int GetMaxEnemiesPlacesForIsland(IslandTypes type)
        {
            return Find(type).EnemiesPlaces;
        }

        public List<Enemy> GetAvailableEnemies()
        {
            return Enemies;
        }

        public List<Trashes> GetAvailableTrash()
        {
            return Trash;
        }

        private IslandPlaces Find(IslandTypes type)
        {
            return Islands.Find(i => i.Type == type);
        }
    }
}
