using Other.Controllers;
using UnityEngine;
using Zenject;

namespace Other
{
    /// <summary>
    /// The sea surface: drifts with the current at the floating items' speed, carrying what
    /// hangs under it (the markers' world arrows).
    /// </summary>
    public class WaterMove : MonoBehaviour
    {
        [Inject] private FloatingItemsManager.Settings _settings;

        private void Update()
        {
            transform.position += _settings.Speed * Time.deltaTime;
        }
    }
}
