using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;

namespace Game.Tests.Stations
{
    /// <summary>
    /// The scene with helpers to open the built stations and press the buttons of their screens,
    /// and to fill their cells.
    /// </summary>
    public abstract class StationTest : SceneTest
    {
        protected void Open(string uid)
        {
            Get<OpenStation>().Fire(GameObject.Find(uid).GetComponent<UIStationComponent>());
        }

        protected void Back()
        {
            Get<Acme.Gui.Signals.OnBack>().Fire();
        }

        protected UISimpleButton Button(string path)
        {
            return Get<UIStationUpgradablePanel>().transform.Find(path).GetComponent<UISimpleButton>();
        }

        /// <summary>Clicks as a player does: a hidden button takes no click.</summary>
        protected void Press(string path)
        {
            Button(path).OnPointerClick(null);
        }

        /// <summary>Opens the slot by the video while it is offered, else for dublons.</summary>
        protected void Unlock(int slot)
        {
            var first = Button("slots/Slot" + slot + "/firstBuy");
            Press(first.gameObject.activeSelf ? "slots/Slot" + slot + "/firstBuy" : "slots/Slot" + slot + "/buy");
        }

        /// <summary>Opens the station, its first slot and cooks its first recipe there.</summary>
        protected void Cook(string uid)
        {
            Open(uid);
            Unlock(0);
            PickRecipe();
            Press("recipe/cook");
        }

        protected void PickRecipe()
        {
            Get<UIStationUpgradablePanel>().transform.Find("recipeList").GetChild(0).GetComponent<UISimpleButton>().OnPointerClick(null);
        }

        protected void Give(string uid, int count)
        {
            Get<AddItem>().Fire(uid, count);
        }

        protected static Cell Holding(Item item, int quantity)
        {
            var cell = new Cell();
            cell.Put(item, quantity);
            return cell;
        }

        protected int Count(string uid)
        {
            return Get<StackContainer>().Count(new ThingType(uid));
        }

        protected LongEntry Entry(string station, string key)
        {
            return Get<StationManager>().Find(station).Data.First(d => d.Key == key);
        }
    }
}
