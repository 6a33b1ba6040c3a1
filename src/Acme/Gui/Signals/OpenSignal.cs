using Acme.Gui.Controllers;

namespace Acme.Gui.Signals
{
    /// <summary>Asks the WindowsController to open the window TWindow.</summary>
    public class OpenSignal<TWindow>
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire()
        {
            _windows.Open<TWindow>();
        }
    }

    /// <summary>Asks the WindowsController to open the window TWindow with a parameter.</summary>
    public class OpenSignal<TWindow, TParam>
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire(TParam param)
        {
            _windows.Open<TWindow, TParam>(param);
        }
    }
}
