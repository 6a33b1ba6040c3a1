namespace Statistics.Models
{
    /// <summary>
    /// One statistic: how many times it was reported and the sum of what was reported.
    /// </summary>
    public class StatisticsEntry
    {
        public int Count;
        public double Total;
    }
}
