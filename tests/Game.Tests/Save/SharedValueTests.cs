/*
 * Checks ObserverManager's sharing of observables. It keeps one observable per value type and uid,
 * and registering another with the same key by ref replaces the caller's reference with the
 * existing one. The unload signal drops the shared observable and stops its notifications. An
 * observable built with false as its second argument outlives an unload even after a duplicate of
 * it is registered.
 */
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Xunit;

namespace Game.Tests.Save
{
    public class SharedValueTests
    {
        [Fact]
        public void OneObservablePerTypeAndUidToldOfValuesAndGoneAfterUnload()
        {
            var unload = new UnloadLevel();
            var manager = new ObserverManager(unload);
            var time = (Observable<float>)manager.GetObserver<float>("Time");
            Assert.Same(time, manager.GetObserver<float>("Time"));
            // The same uid with another value type gives a separate observable.
            Assert.NotSame(time, manager.GetObserver<int>("Time"));
            var other = new Observable<float>("Time");
            manager.RegisterObservable(ref other);
            Assert.Same(time, other);

            var told = new List<float>();
            time.Update += told.Add;
            time.SetValue(2);
            time.SetValue(3);
            Assert.Equal(new[] { 2f, 3f }, told);

            unload.Fire();
            // After unload the old observable no longer reaches its listener, and the manager
            // hands out a fresh one that starts at 0.
            time.SetValue(4);
            Assert.Equal(2, told.Count);
            Assert.NotSame(time, manager.GetObserver<float>("Time"));
            Assert.Equal(0, manager.GetObserver<float>("Time").Value);

            // A duplicate of a kept observable does not take it away at unload.
            var kept = new Observable<int>("Kept", false);
            manager.RegisterObservable(ref kept);
            var duplicate = new Observable<int>("Kept");
            manager.RegisterObservable(ref duplicate);
            unload.Fire();
            Assert.Same(kept, manager.GetObserver<int>("Kept"));
        }
    }
}
