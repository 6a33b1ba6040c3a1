namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// The kinds of island; values run 0..N-1 without gaps (IslandsFabric draws one at random).
    /// </summary>
    public enum IslandTypes
    {
        Sandbank1,
        Sandbank2,
        Sandbank3,
        Rock
    }
}
