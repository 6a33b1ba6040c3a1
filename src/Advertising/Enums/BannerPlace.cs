namespace Advertising.Enums
{
    /// <summary>The scene that asks for a banner.</summary>
    public enum BannerPlace
    {
        Game,
        Map
    }
}
