using Dublons.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Window that offers a station upgrade for dublons, opened with the price: paying takes the
    /// dublons and raises the current station a level, then its screen below is opened again to
    /// show it; with too few dublons the dublons' own popup opens.
    /// </summary>
    public class UpgradeForDublonsManager : Popup<int>
    {
        [Inject] private DublonSignals _dublons;
        [Inject] private StationManager _stations;
        [Inject] private OpenStation _openStation;

        protected override string Text()
        {
            return string.Format(Localization.Get("UpgradeForDublons"), Param);
        }

        protected override void Ok()
        {
            _dublons.DublonSubtract.Fire(Param, () =>
            {
                _stations.Current.LevelUp();
                Back.Fire();
                _openStation.Fire(GameObject.Find(_stations.Current.Name).GetComponent<UIStationComponent>());
            }, null);
        }
    }
}
