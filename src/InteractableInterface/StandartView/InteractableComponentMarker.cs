using Markers.Models;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// The interactable of a HUD marker; an always-selected marker keeps its highlight.
    /// </summary>
    public class InteractableComponentMarker : InteractableComponent
    {
        public bool IsAlwaysSelect { get; set; }

        public void SetComponentUid(Marker marker)
        {
            Uid = marker.Uid;
        }

        public override void Deselect()
        {
            if (!IsAlwaysSelect)
            {
                base.Deselect();
            }
        }
    }
}
