namespace Containers.Models.Storage
{
    /// <summary>
    /// Name and size of a player container ("Belt", "Backpack").
    /// </summary>
    public class Settings
    {
        public string Uid;
        public int Size;
    }
}
