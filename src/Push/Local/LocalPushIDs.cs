namespace Push.Local
{
    /// <summary>Ids of the game's fixed local pushes (1 to 6); other pushes use ids above them.</summary>
    public enum LocalPushIDs
    {
        First = 1
    }
}
