using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// The clickable part of a built station: Uid is the station's uid in the StationManager.
    /// </summary>
    public class UIStationComponent : MonoBehaviour
    {
        public string Uid;
    }
}
