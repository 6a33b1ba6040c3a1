using Zenject;

namespace Installers
{
    /// <summary>
    /// Zenject signal raised by GameTimer with the id of a timer that has ended.
    /// </summary>
    public class EndGameTimer : Signal<int, EndGameTimer>
    {
    }
}
