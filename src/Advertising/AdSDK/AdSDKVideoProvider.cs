/*
 * Video fullscreen provider over a new EditorBridge; it only routes the listener's video state
 * changes into the base ListenState.
 */
using UnityEngine;
using Extentons;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKVideoProvider : AdSDKFullscreenAdveriseProvider
    {
        public AdSDKVideoProvider(AndroidJavaObject proxy, AdSDKListener sdk,
            bool autopreload) : base(new EditorBridge(), sdk, autopreload)
        {
            sdk.OnVideoStateChange = ListenState;
        }
    }
}
