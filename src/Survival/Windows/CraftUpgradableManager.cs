using System.Linq;
using Acme.Gui.Controllers;
using Containers.Controllers;
using Survival.Controllers;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Crafting window of a station upgrade, opened with the craft's name: it shows the
    /// ingredients of the current station's upgrade, and crafting takes them from the player's
    /// containers and raises the station a level; missing ones give the NotEnoughProducts alert.
    /// </summary>
    public class CraftUpgradableManager : Popup<string>
    {
        [Inject] private StationManager _stations;
        [Inject] private StackContainer _container;
        [Inject] private WindowsController _windows;

        protected override string Text()
        {
            var ingredients = _stations.Current.NextUpgrade.Ingredients.Select(i => i.Amount + " " + i.Thing.Uid);
            return Localization.Get(Param) + ": " + string.Join(", ", ingredients);
        }

        protected override void Ok()
        {
            var ingredients = _stations.Current.NextUpgrade.Ingredients;
            if (ingredients.Any(i => _container.Count(i.Thing) < i.Amount))
            {
                _windows.Window<AlertPopupManager, string>().Fire("NotEnoughProducts");
                return;
            }
            foreach (var ingredient in ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
            _stations.Current.LevelUp();
        }
    }
}
