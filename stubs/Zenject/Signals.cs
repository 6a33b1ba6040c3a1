// Small replacement written for this project for the Zenject DI framework (legacy typed signals; no code copied from it).
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>Base of the typed signals: keeps the listeners in order of Listen.</summary>
    public abstract class SignalBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddListener(Delegate handler)
        {
            if (handler == null)
            {
                throw new ZenjectException("Null handler given to " + GetType().Name + ".Listen");
            }
            if (_listeners.Contains(handler))
            {
                throw new ZenjectException("Handler " + Describe(handler) + " is already listening to signal " + GetType().Name);
            }
            _listeners.Add(handler);
        }

        protected void RemoveListener(Delegate handler)
        {
            if (handler == null || !_listeners.Remove(handler))
            {
                throw new ZenjectException("Tried to unlisten handler " + Describe(handler) + " that is not listening to signal " + GetType().Name);
            }
        }

        /// <summary>A copy of the listeners, so a listener may unlisten while the signal fires.</summary>
        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }

        private static string Describe(Delegate handler)
        {
            return handler == null ? "null" : handler.Method.DeclaringType.Name + "." + handler.Method.Name;
        }
    }

    public abstract class Signal<TDerived> : SignalBase where TDerived : Signal<TDerived>
    {
        public void Listen(Action handler)
        {
            AddListener(handler);
        }

        public void Unlisten(Action handler)
        {
            RemoveListener(handler);
        }

        public void Fire()
        {
            foreach (Delegate d in Snapshot())
            {
                ((Action)d)();
            }
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase where TDerived : Signal<TParam1, TDerived>
    {
        public void Listen(Action<TParam1> handler)
        {
            AddListener(handler);
        }

        public void Unlisten(Action<TParam1> handler)
        {
            RemoveListener(handler);
        }

        public void Fire(TParam1 p1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((Action<TParam1>)d)(p1);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Listen(Action<TParam1, TParam2> handler)
        {
            AddListener(handler);
        }

        public void Unlisten(Action<TParam1, TParam2> handler)
        {
            RemoveListener(handler);
        }

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (Delegate d in Snapshot())
            {
                ((Action<TParam1, TParam2>)d)(p1, p2);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        public void Listen(Action<TParam1, TParam2, TParam3> handler)
        {
            AddListener(handler);
        }

        public void Unlisten(Action<TParam1, TParam2, TParam3> handler)
        {
            RemoveListener(handler);
        }

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (Delegate d in Snapshot())
            {
                ((Action<TParam1, TParam2, TParam3>)d)(p1, p2, p3);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TParam4, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TParam3, TParam4, TDerived>
    {
        public void Listen(Action<TParam1, TParam2, TParam3, TParam4> handler)
        {
            AddListener(handler);
        }

        public void Unlisten(Action<TParam1, TParam2, TParam3, TParam4> handler)
        {
            RemoveListener(handler);
        }

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4)
        {
            foreach (Delegate d in Snapshot())
            {
                ((Action<TParam1, TParam2, TParam3, TParam4>)d)(p1, p2, p3, p4);
            }
        }
    }
}
