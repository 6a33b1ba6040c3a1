// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>Builds the scene's container from its installers, injects the scene, then initializes and ticks.</summary>
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IInitializable> _initializables = new List<IInitializable>();

        public DiContainer Container { get; private set; }

        // The host calls Run() while the scene's root is inactive, then activates it: Awake/Start run after the injection.
        public void Run()
        {
            Container = new DiContainer();
            foreach (MonoInstaller installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            Container.ResolveRoots();
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                Container.InjectOnce(behaviour);
            }
            _tickables = Container.ResolveAll<ITickable>();
            _lateTickables = Container.ResolveAll<ILateTickable>();
            _initializables = Container.ResolveAll<IInitializable>();
        }

        // As Zenject's kernel does: initialized once the scene has started, in binding order.
        private void Start()
        {
            foreach (IInitializable initializable in _initializables)
            {
                initializable.Initialize();
            }
        }

        private void Update()
        {
            foreach (ITickable tickable in _tickables)
            {
                tickable.Tick();
            }
        }

        private void LateUpdate()
        {
            foreach (ILateTickable tickable in _lateTickables)
            {
                tickable.LateTick();
            }
        }
    }
}
