// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using UnityEngine;

namespace Zenject
{
    /// <summary>A scene component that adds bindings to the SceneContext's container.</summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();
    }
}
