/*
 * Zenject signal carrying a Marker; HudMarkerManager adds it to the HUD view when the signal is
 * fired.
 */
using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    public class ListenMarker : Signal<Marker, ListenMarker>
    {
    }
}
