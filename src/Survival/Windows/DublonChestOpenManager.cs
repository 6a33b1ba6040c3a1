using Dublons.Signals;
using Survival.Controllers;
using Survival.Models;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Window of an opened dublon chest: its OK takes the chest's dublons and the chest goes.
    /// </summary>
    public class DublonChestOpenManager : Popup<object>
    {
        [Inject] private DropContainerManager _containers;
        [Inject] private DropContainers _models;
        [Inject] private DublonSignals _dublons;

        private int Dublons => _models.Get(_containers.Current.Uid).Dublons;

        protected override string Text()
        {
            return string.Format(Localization.Get("DublonChest"), Dublons);
        }

        protected override void Ok()
        {
            _dublons.DublonAdd.Fire(Dublons);
            _containers.DestroyCurrent();
        }
    }
}
