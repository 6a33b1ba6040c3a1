using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Save.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Keeps the player's saved data. The game's record is stored under "Player" (a new player has
    /// none); a copy under "Player.Data" keeps what outlives a game (level, name, dublons, saved
    /// items) and is read back when a new game is created.
    /// </summary>
    public class PlayerManager
    {
        public const string PLAYER_KEY = "Player";
        public const string DATA_KEY = "Player.Data";

        private readonly IDataService _dataService;
        private readonly ContainersFactory _containers;
        private PlayerJson _player;

        public PlayerManager(IDataService dataService, ContainersFactory containers)
        {
            _dataService = dataService;
            _containers = containers;
        }

        public bool IsNewPlayer
        {
            get { return GetPlayerJson() == null; }
        }

        /// <summary>
        /// The current player: the one created or loaded, else the saved one, else null.
        /// </summary>
        public PlayerJson GetPlayerJson()
        {
            return _player ?? (_player = _dataService.GetObject<PlayerJson>(PLAYER_KEY));
        }

        /// <summary>
        /// Starts a fresh player; it is stored at the next Save, so the previous copy can still be
        /// read until then.
        /// </summary>
        public PlayerJson Create()
        {
            _player = new PlayerJson();
            return _player;
        }

        /// <summary>
        /// Stores the player and the player's containers and writes the data service out.
        /// </summary>
        public void Save()
        {
            SaveData();
            _containers.Save();
            _dataService.Save();
        }

        /// <summary>
        /// Stores the player in the data service; it is written out with the next Save.
        /// </summary>
        public void SaveData()
        {
            if (_player == null)
            {
                return;
            }

            _dataService.SetObject(PLAYER_KEY, _player);
            _dataService.SetObject(DATA_KEY, _player);
        }
    }
}
