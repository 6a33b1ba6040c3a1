namespace Construct.Model
{
    /// <summary>
    /// Where a section sits on its grid spot: the floor or the middle of a floor.
    /// </summary>
    public enum Air
    {
        Ground,
        Center
    }
}
