/*
 * Forwards banner show, hide and destroy requests as named commands to a bridge created in the
 * constructor, sending the position as its integer value along with the scene.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using Zenject;
using Extentons;
using Extentons.Bridge;
using Extentons.NativeBridge;
using UnityEngine;


namespace Advertising.AdSDK
{
    public class AdSDKBannerProvider : IBannerProvider
    {
        readonly INativeBridge _bridge;

        public AdSDKBannerProvider(AndroidJavaObject proxy)
        {
            _bridge = new EditorBridge();
        }

        public void Show(BannerPosition position, int scene = 0)
        {
            _bridge.Invoke("show", (int) position, scene);
        }

        public void Hide()
        {
            _bridge.Invoke("hide");
        }

        public void Destroy()
        {
            _bridge.Invoke("destroy");
        }

        /// <summary>
        /// Returns a constant 135 whatever the position or banner state, without asking the bridge.
        /// </summary>
        public int GetBannerHeight()
        {
            return 135;
        }
    }
}
