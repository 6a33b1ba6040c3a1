namespace Plugins.Extensions.Acme.Utils
{
    /// <summary>Dublon prices.</summary>
    public static class Cost
    {
        /// <summary>
        /// Price to finish a wait at once: one dublon per started minute, at least one
        /// (e.g. 61 s cost 2).
        /// </summary>
        public static int GetInt(int seconds)
        {
            return System.Math.Max(1, (seconds + 59) / 60);
        }
    }
}
