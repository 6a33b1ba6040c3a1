/*
 * Stores one in-progress swim toward an island under a single data-service key and estimates how
 * much of that swim is left. The constructor loads the stored entry once, and IsSwim and
 * GetRemainingDistance answer from that snapshot. Save and Delete change only the stored key, not
 * the loaded entry. The remaining distance is the saved distance minus the boat's speed times the
 * whole seconds since the save.
 */
#region

using System;
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace.Survival.Islands.View;
using Survival.Controllers;
using UnityEngine;

#endregion

namespace DefaultNamespace.Survival.Islands
{
	public class IslandSwimSaver
	{
		[Serializable]
		public class SaveSwimEntry
		{
			public string IslandId;
			/// <summary>
			/// Local wall-clock ticks taken when the entry was saved.
			/// </summary>
			public long ExitFromGameTime; // DateTime Ticks
			public float DistanceRemaining;

			public SaveSwimEntry(string islandId, long exitFromGameTime, float distanceRemaining)
			{
				this.IslandId = islandId;
				this.ExitFromGameTime = exitFromGameTime;
				this.DistanceRemaining = distanceRemaining;
			}
		}

		private readonly IDataService _dataService;
		private readonly Boat _boat;

		private const string SAVE_KEY = "swim.to.island";
		private SaveSwimEntry _entry;

		public IslandSwimSaver(IDataService dataService, Boat boat)
		{
			_dataService = dataService;
			_boat = boat;
			Load();
		}

		public void Save(string islandId, float distance)
		{
			var entry =
				new SaveSwimEntry(islandId, DateTime.Now.Ticks, distance);

			// SetObject stages the entry, and the following Save call writes it out.
			_dataService.SetObject(SAVE_KEY, entry);
			_dataService.Save();
			Debug.Log("Save swim " + islandId + ", " + distance);
		}

		private void Load()
		{
			// Cleared first so that a missing key leaves no entry, which makes IsSwim false and
			// GetRemainingDistance return -1.
			_entry = null;

			if (_dataService.Has(SAVE_KEY))
			{
				_entry = _dataService.GetObject<SaveSwimEntry>(SAVE_KEY);
			}
		}

		public void Delete()
		{
			if (_dataService.Has(SAVE_KEY))
			{
				_dataService.Delete(SAVE_KEY);
			}
		}

		public bool IsSwim(string id)
		{
			return _entry != null && _entry.IslandId == id;
		}

		public float GetRemainingDistance()
		{
			if (_entry == null)
			{
				// -1 means no swim was saved, which keeps it apart from 0, meaning the island has
				// been reached.
				return -1;
			}

			long pastTics = DateTime.Now.Ticks - _entry.ExitFromGameTime;

			// If the clock now reads earlier than the saved ticks, the swim is treated as
			// finished.
			if (pastTics < 0)
			{
				return 0;
			}

			// Integer division truncates elapsed time to whole seconds before scaling. For
			// example, 100 remaining, 12.5 s elapsed and speed 5 give 12 s, so 100 - 60 = 40; the
			// result is then clamped at 0.
			float distance = _entry.DistanceRemaining - (pastTics / TimeSpan.TicksPerSecond) * _boat.Speed;

			return distance < 0 ? 0 : distance;
		}
	}
}
