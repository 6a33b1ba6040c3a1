namespace Advertising.Enums
{
    /// <summary>Screen edge of the banner; sent to the SDK as its int value.</summary>
    public enum BannerPosition
    {
        Top,
        Bottom
    }
}
