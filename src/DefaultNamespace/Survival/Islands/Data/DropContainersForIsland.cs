using System;
using System.Text.Json.Serialization;
using Survival.Components;
using Survival.Controllers;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// A drop container an island gets. Only its Uid and Type are saved (a component does not
    /// serialize); after a load Container is a template made from them
    /// (IslandsEnvironmentObjects.CreateDropContainer), which IslandManager copies.
    /// </summary>
    [Serializable]
    public class DropContainersForIsland
    {
        public string Uid;
        public DropContainerManager.Container.ContainerType Type;
        private DropContainerComponent _container;

        [JsonIgnore]
        public DropContainerComponent Container
        {
            get
            {
                if (_container == null && !string.IsNullOrEmpty(Uid))
                {
                    _container = IslandsEnvironmentObjects.CreateDropContainer(Uid, Type);
                }

                return _container;
            }
            set
            {
                _container = value;
                Uid = value.Uid;
                Type = value.Type;
            }
        }
    }
}
