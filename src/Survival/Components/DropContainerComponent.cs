using System;
using Survival.Controllers;
using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// Marks a drop container in the world (a chest, a barrel, a fallen enemy): Uid names its
    /// contents in the drop containers data.
    /// </summary>
    public class DropContainerComponent : MonoBehaviour
    {
        public string Uid;
        public DropContainerManager.Container.ContainerType Type;

        /// <summary>
        /// Raised once when the container goes: its component or object destroyed, or disabled.
        /// The event's name takes the OnDestroy message, so the engine's OnDisable (also sent on
        /// destroy) raises it.
        /// </summary>
        public event Action OnDestroy;

        private void OnDisable()
        {
            var handler = OnDestroy;
            OnDestroy = null;
            handler?.Invoke();
        }
    }
}
