using System;
using System.IO;
using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Host;
using InteractableInterface.StandartView;
using Markers;
using Survival.Controllers;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests that run the Game scene as the host builds it, with a save folder of
    /// their own.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "raft-test-" + Guid.NewGuid().ToString("N"));
        protected DiContainer Container;

        protected void StartScene()
        {
            Container = GameScene.Start(SaveFolder).Container;
            Engine.Step();
        }

        protected T Get<T>()
        {
            return Container.Resolve<T>();
        }

        protected Transform Player => Get<Movement>().transform;

        protected Cell[] Belt => Get<ContainersFactory>().Get("Belt").Storage.Cells;

        protected int Dublons => Get<PlayerManager>().GetPlayerJson().Dublon;

        /// <summary>The HUD marker panel of the uid, or null.</summary>
        protected GameObject Marker(string uid)
        {
            return Get<UIHudMarkerView>().GetComponentsInChildren<InteractableComponentMarker>(true).FirstOrDefault(c => c.Uid == uid)?.gameObject;
        }

        /// <summary>A host click line on the object (name or path) or the marker of that uid.</summary>
        protected static void Click(string target)
        {
            Program.Pointer(new[] { "pointer", "click", target, "0", "0" });
        }

        protected static Ingredient Need(Item item, int amount)
        {
            return new Ingredient { Thing = item.Uid, Item = item, Amount = amount };
        }

        public void Dispose()
        {
            Engine.Quit();
            Engine.Reset();
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }
        }
    }
}
