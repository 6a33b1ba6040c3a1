using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Controllers
{
    /// <summary>
    /// Keeps the open windows as a stack. A window type is resolved from the container and, when
    /// it is an IWindow, attached under Root and listened (a HUD panel is attached and
    /// late-stepped); OnBack closes the top window. When the last window closes, or all but the
    /// HUD (IHud, opened at the start), the screen state goes back to SURVIVAL.
    /// </summary>
    public class WindowsController : ITickable, ILateTickable
    {
        private class OpenWindow
        {
            public Type Type;
            public IWindow Window;
            public IHud Hud;
        }

        private readonly DiContainer _container;
        private readonly ScreenStateChange _screenState;
        private readonly List<OpenWindow> _open = new List<OpenWindow>();
        private Transform _root;

        public WindowsController(DiContainer container, OnBack onBack, ScreenStateChange screenState)
        {
            _container = container;
            _screenState = screenState;
            onBack.Listen(Back);
        }

        /// <summary>The transform windows are attached under; made on first use.</summary>
        private Transform Root
        {
            get
            {
                if (_root == null)
                {
                    _root = new GameObject("Windows").transform;
                }
                return _root;
            }
        }

        /// <summary>Type name of the window on top, or null when none is open.</summary>
        public string Current
        {
            get { return _open.Count == 0 ? null : _open[_open.Count - 1].Type.Name; }
        }

        /// <summary>The parameter of the last window opened with one.</summary>
        public object LastParam { get; private set; }

        public OpenSignal<T> Window<T>()
        {
            return new OpenSignal<T>(this);
        }

        public OpenSignal<T, TP> Window<T, TP>()
        {
            return new OpenSignal<T, TP>(this);
        }

        public int OpenWindows()
        {
            return _open.Count;
        }

        public void Open<T>()
        {
            UnityEngine.Debug.Log("open window " + typeof(T).Name);
            Push(typeof(T), _container.Resolve<T>());
        }

        public void Open<T, TP>(TP param)
        {
            UnityEngine.Debug.Log("open window " + typeof(T).Name + " (" + param + ")");
            LastParam = param;
            var window = _container.Resolve<T>();
            var withParam = window as IWindow<TP>;
            if (withParam != null)
            {
                withParam.SetParam(param);
            }
            Push(typeof(T), window);
        }

        /// <summary>Closes the window on top: Unlisten, Detach, and pops it.</summary>
        public void Back()
        {
            if (_open.Count == 0)
            {
                return;
            }

            var top = _open[_open.Count - 1];
            _open.RemoveAt(_open.Count - 1);
            UnityEngine.Debug.Log("close window " + top.Type.Name);
            if (top.Window != null)
            {
                top.Window.Unlisten();
                top.Window.Detach();
            }
            if (_open.Count == 0 || Current == nameof(IHud))
            {
                _screenState.Fire(ScreenState.SURVIVAL);
            }
        }

        /// <summary>Steps the open windows that step, unless paused.</summary>
        public void Tick()
        {
            foreach (var open in _open.ToArray())
            {
                var stepable = open.Window as IStepable;
                if (stepable != null && !stepable.IsPaused)
                {
                    stepable.Step();
                }
            }
        }

        /// <summary>Late-steps the open HUD panels that late-step, unless paused.</summary>
        public void LateTick()
        {
            foreach (var open in _open.ToArray())
            {
                var stepable = open.Hud as ILateStepable;
                if (stepable != null && !stepable.IsPaused)
                {
                    stepable.LateStep();
                }
            }
        }

        private void Push(Type type, object resolved)
        {
            var window = resolved as IWindow;
            var hud = resolved as IHud;
            _open.Add(new OpenWindow { Type = type, Window = window, Hud = hud });
            if (hud != null)
            {
                hud.Attach(Root);
            }
            if (window != null)
            {
                window.Attach(Root);
                window.Listen();
            }
        }
    }
}
