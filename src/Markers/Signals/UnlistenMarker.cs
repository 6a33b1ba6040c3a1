/*
 * Zenject signal carrying a Marker; HudMarkerManager removes it from the HUD view.
 */
using Zenject;

namespace Markers.Signals
{
    public class UnlistenMarker : Signal<Models.Marker,UnlistenMarker>
    {
    }
}
