using System;

namespace Advertising.AdSDK
{
    /// <summary>
    /// Receives the ad SDK's state changes and passes them to the handlers the providers set.
    /// </summary>
    public class AdSDKListener
    {
        public Action<int> OnInterstitalStateChange;
        public Action<int> OnVideoStateChange;

        /// <summary>Called by the SDK when the interstitial ad changes state.</summary>
        public void InterstitialStateChanged(int state)
        {
            OnInterstitalStateChange?.Invoke(state);
        }

        /// <summary>Called by the SDK when the video ad changes state.</summary>
        public void VideoStateChanged(int state)
        {
            OnVideoStateChange?.Invoke(state);
        }
    }
}
