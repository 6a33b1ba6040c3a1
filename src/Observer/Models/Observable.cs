/*
 * Holds a value identified by a Uid and raises Update with it on every SetValue, whether the value
 * changed or not. Listen hooks Dispose to the level-unload signal. Dispose then drops all
 * subscribers, removes the entry through the stored callback and unhooks itself, so Listen must
 * have run first.
 */
using System;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Zenject;

namespace Observer.Models
{
    public class Observable<T> : Interfaces.IObserver<T>
    {
        public delegate void Remove<T1>(string uid);

        public readonly bool DisposeInNewScene;

        private UnloadLevel _unloadLevel;
        private Remove<T> _remove;
        
        /// <summary>
        /// Starts with an empty handler, so Update is never null until Dispose sets it so.
        /// </summary>
        public event Action<T> Update = a => { };

        public Observable(string uid, bool disposeInNewScene = true)
        {
            DisposeInNewScene = disposeInNewScene;
            Uid = uid;
        }

        public string Uid { get; private set; }
        public T Value { get; private set; }

        public void SetValue(T value)
        {
            Value = value;
            
            Update?.Invoke(Value);
        }

        public void Listen(UnloadLevel unloadLevel, Remove<T> remove)
        {
            _remove = remove;
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(Dispose);
        }

        public void Dispose()
        {
            Update = null;
            _remove(Uid);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
