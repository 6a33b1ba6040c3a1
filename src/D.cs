using Acme.Debug;

/// <summary>
/// Short logging calls of the game over the engine log.
/// </summary>
public static class D
{
    public static void Log(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Warning(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    /// <summary>
    /// A message to colour before it is logged: D.Plain("text").Green.Log().
    /// </summary>
    public static Message Plain(string text)
    {
        return new Message(text);
    }
}
