using Acme.Cloud.DataService.Interfaces;

namespace Survival.MapEvents
{
    /// <summary>
    /// The events of the sea map, stored under "MapEvents"; a new game clears them.
    /// </summary>
    public class MapEventsManager
    {
        private const string KEY = "MapEvents";

        private readonly IDataService _dataService;

        public MapEventsManager(IDataService dataService)
        {
            _dataService = dataService;
        }

        public void Clear()
        {
            _dataService.Delete(KEY);
        }
    }
}
