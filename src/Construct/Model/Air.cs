namespace Construct.Model
{
    /// <summary>
    /// Where a section sits on its grid spot: the floor, the middle of a floor, or an edge.
    /// </summary>
    public enum Air
    {
        Ground,
        Center,
        North,
        East,
        South,
        West
    }
}
