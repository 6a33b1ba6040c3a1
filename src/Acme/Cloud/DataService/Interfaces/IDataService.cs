namespace Acme.Cloud.DataService.Interfaces
{
    /// <summary>The game's key-value store of saved data.</summary>
    public interface IDataService
    {
        bool Has(string key);

        bool GetBool(string key);

        void SetBool(string key, bool value);

        void SetString(string key, string value);

        /// <summary>The stored object, or default when the key is missing.</summary>
        T GetObject<T>(string key);

        void SetObject<T>(string key, T value);

        void Delete(string key);

        /// <summary>Writes the store to its file.</summary>
        void Save();
    }
}
