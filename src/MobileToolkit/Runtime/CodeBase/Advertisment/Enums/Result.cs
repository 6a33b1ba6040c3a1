namespace MobileToolkit.Runtime.CodeBase.Advertisment.Enums
{
    /// <summary>Outcome of an ad request.</summary>
    public enum Result
    {
        Success,
        NoInternet,
        NoAdvertise
    }
}
