// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>Builds the scene's container from its installers, injects the scene, then initializes and ticks.</summary>
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        // Off by default: the host builds the scene with its root inactive, calls Run() itself,
        // then activates the root so Awake/Start of the game objects run after the injection.
        public bool AutoRun;

        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();
        private List<IInitializable> _initializables = new List<IInitializable>();
        private bool _disposed;

        public DiContainer Container { get; private set; }

        public bool HasRun
        {
            get { return Container != null; }
        }

        private void Awake()
        {
            if (AutoRun && !HasRun)
            {
                Run();
            }
        }

        public void Run()
        {
            if (HasRun)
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
            _disposables = Distinct(Container.ResolveAll<IDisposable>());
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

        private void OnApplicationQuit()
        {
            DisposeAll();
        }

        private void OnDestroy()
        {
            DisposeAll();
        }

        private void DisposeAll()
        {
            if (_disposed || !HasRun)
            {
                return;
            }
            _disposed = true;
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }
        }

        private static List<T> Distinct<T>(List<T> items)
        {
            return items.Cast<object>().Distinct(ReferenceEqualityComparer.Instance).Cast<T>().ToList();
        }
    }
}
