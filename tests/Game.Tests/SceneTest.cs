using System;
using System.IO;
using Host;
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
