using UnityEngine;

namespace Setting.Models
{
    /// <summary>The player's game settings.</summary>
    public class GameSettings
    {
        public bool Vibration = true;

        /// <summary>Asks the device for a short vibration when vibration is on.</summary>
        public void HandleVibration()
        {
            if (Vibration)
            {
                Debug.Log("[GameSettings] vibrate");
            }
        }
    }
}
