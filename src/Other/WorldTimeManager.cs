using Observer;
using Observer.Models;
using Save.Models;
using UnityEngine;
using Zenject;

namespace Other
{
    /// <summary>
    /// The world clock: advances the "WorldTime" and "TotalPlayerTime" observables each frame
    /// and sets them from a saved player.
    /// </summary>
    public class WorldTimeManager : ITickable
    {
        public const string WORLD_TIME = "WorldTime";
        public const string TOTAL_PLAYER_TIME = "TotalPlayerTime";

        private readonly ObserverManager _observerManager;

        public WorldTimeManager(ObserverManager observerManager)
        {
            _observerManager = observerManager;
        }

        public void SetTime(PlayerJson player)
        {
            Get(WORLD_TIME).SetValue(player.CurrentWorldTime);
            Get(TOTAL_PLAYER_TIME).SetValue(player.TotalPlayerTime);
        }

        public void Tick()
        {
            var worldTime = Get(WORLD_TIME);
            worldTime.SetValue(worldTime.Value + Time.deltaTime);
            var totalTime = Get(TOTAL_PLAYER_TIME);
            totalTime.SetValue(totalTime.Value + Time.deltaTime);
        }

        /// <summary>
        /// Asked each time, since the observables are made again after a level unload.
        /// </summary>
        private Observable<float> Get(string uid)
        {
            return (Observable<float>)_observerManager.GetObserver<float>(uid);
        }
    }
}
