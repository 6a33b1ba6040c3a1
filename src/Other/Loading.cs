namespace Other
{
    /// <summary>The loading screen, handed to the ad service.</summary>
    public class Loading
    {
    }
}
