using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// The interactable of a belt cell: a click, or its number key, flashes the highlight briefly.
    /// </summary>
    public class InteractableComponentBelt : InteractableComponent, IPointerClickHandler
    {
        private const float PRESS_TIME = 0.1f;

        public void OnPointerClick(PointerEventData eventData)
        {
            Select();
            CancelInvoke(nameof(Deselect));
            Invoke(nameof(Deselect), PRESS_TIME);
        }
    }
}
