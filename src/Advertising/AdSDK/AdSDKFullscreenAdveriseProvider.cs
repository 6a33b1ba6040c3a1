using Extentons.NativeBridge;

namespace Advertising.AdSDK
{
    /// <summary>
    /// Base of the fullscreen ad providers: keeps the state its AdSDKListener reports and, with
    /// autopreload, asks the bridge to load the next ad at start and when an ad closes or fails.
    /// </summary>
    public abstract class AdSDKFullscreenAdveriseProvider
    {
        public const int STATE_LOADING = 1;
        public const int STATE_LOADED = 2;
        public const int STATE_CLOSED = 4;
        public const int STATE_FAILED = 5;

        private readonly INativeBridge _bridge;
        private readonly bool _autopreload;

        protected AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
            _autopreload = autopreload;
            if (_autopreload)
            {
                Load();
            }
        }

        public int State { get; private set; }

        public void Load()
        {
            State = STATE_LOADING;
            _bridge.Invoke("load");
        }

        protected void ListenState(int state)
        {
            State = state;
            if (_autopreload && (state == STATE_CLOSED || state == STATE_FAILED))
            {
                Load();
            }
        }
    }
}
