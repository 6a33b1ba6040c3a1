// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System.Collections.Generic;
using System.Linq;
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
            if (Container != null)
            {
                throw new ZenjectException("SceneContext.Run called twice");
            }
            Container = new DiContainer();
            Container.BindInstance(this);
            foreach (MonoInstaller installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            Container.ResolveRoots();
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                if (behaviour != this && !(behaviour is MonoInstaller && Installers.Contains((MonoInstaller)behaviour)))
                {
                    Container.InjectOnce(behaviour);
                }
            }
            _tickables = Distinct(Container.ResolveAll<ITickable>());
            _lateTickables = Distinct(Container.ResolveAll<ILateTickable>());
            _initializables = Distinct(Container.ResolveAll<IInitializable>());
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

        private static List<T> Distinct<T>(List<T> items)
        {
            return items.Cast<object>().Distinct(ReferenceEqualityComparer.Instance).Cast<T>().ToList();
        }
    }
}
