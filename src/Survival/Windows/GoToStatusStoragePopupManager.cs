using Survival.Components;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Popup that sends the player to upgrade a status storage, opened with its name; its OK
    /// opens that storage's screen, as a click on the storage does.
    /// </summary>
    public class GoToStatusStoragePopupManager : Popup<string>
    {
        [Inject] private OpenStation _openStation;

        protected override string Text()
        {
            return Localization.Get("GoToStatusStorage", Param);
        }

        protected override void Ok()
        {
            _openStation.Fire(GameObject.Find(Param).GetComponent<UIStationComponent>());
        }
    }
}
