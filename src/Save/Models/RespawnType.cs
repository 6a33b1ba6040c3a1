namespace Save.Models
{
    /// <summary>
    /// How a dead player comes back: not yet chosen, with a new game, or after a video.
    /// </summary>
    public enum RespawnType
    {
        None,
        NewGame,
        Video
    }
}
