namespace Advertising
{
    /// <summary>The ad SDK's manager, handed to the ad service; the SDK is not rebuilt.</summary>
    public class AdvertiseManager
    {
    }
}
