using UnityEngine;

namespace Acme.Helpers
{
    /// <summary>Shows and hides game objects, or the object of a component.</summary>
    public static class GameObjectHelpers
    {
        public static void Activate(this Component component)
        {
            component.gameObject.SetActive(true);
        }

        public static void Deactivate(this Component component)
        {
            component.gameObject.SetActive(false);
        }

        public static void Deactivate(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }
    }
}
