namespace Survival.Models
{
    /// <summary>
    /// A named long value of a station's saved data ("Level", "Cell0", "Timestamp0", ...).
    /// </summary>
    public class LongEntry
    {
        public LongEntry(string key, long value = 0)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public long Value { get; set; }
    }
}
