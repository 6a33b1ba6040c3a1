namespace Things.Models
{
    /// <summary>
    /// A count of items named by uid.
    /// </summary>
    public class ItemEntry
    {
        public string Uid;
        public int Count;
    }
}
