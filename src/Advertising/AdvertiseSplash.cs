namespace Advertising
{
    /// <summary>Settings of the ad shown at start, handed to the ad service.</summary>
    public class AdvertiseSplash
    {
    }
}
