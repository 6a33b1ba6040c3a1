using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Counts one more of a statistic.
    /// </summary>
    public class StatisticsInc : Signal<string, StatisticsInc>
    {
    }

    /// <summary>
    /// Adds an amount to a statistic.
    /// </summary>
    public class StatisticsAdd : Signal<string, double, StatisticsAdd>
    {
    }
}
