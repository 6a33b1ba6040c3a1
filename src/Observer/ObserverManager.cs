/*
 * Keeps one shared Observable for each value type and Uid. RegisterObservable stores a new
 * observable or hands back the one already stored under that key, and GetObserver creates a
 * default one on the first request. Observables that dispose in a new scene remove their own entry
 * when UnloadLevel fires, so a later request gets a fresh instance.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Observer.Models;

namespace Observer
{
   public class ObserverManager
   {
      private readonly UnloadLevel _unLoadLevel;
      private readonly Dictionary<Type, Dictionary<string, object>> _typesObservable;
      private Action _remove;

      public ObserverManager(UnloadLevel unLoadLevel)
      {
         _unLoadLevel = unLoadLevel;
         _typesObservable = new Dictionary<Type, Dictionary<string, object>>();
      }

      /// <summary>
      /// The ref parameter lets a duplicate be swapped for the stored instance. Two callers
      /// registering "hp" for int therefore end up holding the same object.
      /// </summary>
      public void RegisterObservable<T>(ref Observable<T> observable)
      {
         // A discarded duplicate does not listen, so it cannot remove the stored entry on unload.
         if (observable.DisposeInNewScene && !(_typesObservable.ContainsKey(typeof(T)) && _typesObservable[typeof(T)].ContainsKey(observable.Uid)))
         {
            observable.Listen(_unLoadLevel, Remove<T>);
         }
         
         if (_typesObservable.ContainsKey(typeof(T)))
         {
            Dictionary<string, object> objects = _typesObservable[typeof(T)];
            if (objects.ContainsKey(observable.Uid))
            {
               D.Warning($"[ObserverManager] Dublicate key added: {observable.Uid}");
               observable = (Observable<T>) objects[observable.Uid];
            }
            else
            {
               objects.Add(observable.Uid, observable);
            }
         }
         else
         {
            Dictionary<string, object> objects = new Dictionary<string, object>
            {
               {observable.Uid, observable}
            };

            _typesObservable.Add(typeof(T), objects);
         }
      }

      /// <summary>
      /// A missing type or a missing Uid both lead to a new observable with disposeInNewScene true.
      /// Entries created this way are cleared on each level unload.
      /// </summary>
      public Interfaces.IObserver<T> GetObserver<T>(string uid)
      {
         if (!_typesObservable.ContainsKey(typeof(T)))
         {
            Observable<T> observable = new Observable<T>(uid);
            RegisterObservable(ref observable);
         }
         else if (!_typesObservable[typeof(T)].ContainsKey(uid))
         {
            Observable<T> observable = new Observable<T>(uid);
            RegisterObservable(ref observable);
         }

         return (Interfaces.IObserver<T>) _typesObservable[typeof(T)][uid];
      }

      /// <summary>
      /// Called from Observable.Dispose with the disposed observable's Uid.
      /// </summary>
      private void Remove<T>(string uid)
      {
         _typesObservable[typeof(T)].Remove(uid);
      }
   }
}
