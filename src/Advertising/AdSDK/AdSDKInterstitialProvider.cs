/*
 * Interstitial fullscreen provider over a new EditorBridge; it only routes the listener's
 * interstitial state changes into the base ListenState.
 */
using UnityEngine;
using Extentons;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKInterstitialProvider : AdSDKFullscreenAdveriseProvider
    {
        public AdSDKInterstitialProvider(AndroidJavaObject proxy, AdSDKListener sdk,
            bool autopreload) : base(new EditorBridge(), sdk, autopreload)
        {
            sdk.OnInterstitalStateChange = ListenState;
        }
    }
}
