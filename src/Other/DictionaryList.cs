/*
 * Maps each key to a list of values. The list is created on the first Add, and Remove deletes the
 * key once its last value is gone. Enumerating yields key and list pairs.
 */
using System.Collections.Generic;

namespace Other
{
   public class DictionaryList<T, U>
   {
      private Dictionary<T,List<U>> _dictionary;
      public DictionaryList()
      {
         _dictionary = new Dictionary<T, List<U>>(); 
      }

      public List<U> this[T key]
      {
         // The getter throws KeyNotFoundException for a missing key, and the setter replaces the
         // whole list.
         get => _dictionary[key];
         set => _dictionary[key] = value;
      }

      public Dictionary<T, List<U>>.KeyCollection Key => _dictionary.Keys;
      public Dictionary<T, List<U>>.ValueCollection Values => _dictionary.Values;

      public void Add(T key, U value)
      {
         if (_dictionary.ContainsKey(key))
         {
            _dictionary[key].Add(value);
         }
         else
         {
            _dictionary.Add(key, new List<U>
            {
               value
            });
         }
      }
      
      /// <summary>
      /// The key must exist, or the dictionary indexer throws KeyNotFoundException. Add allows
      /// duplicates, and only the first equal value is removed.
      /// </summary>
      public void Remove(T key, U value)
      {
         List<U> list = _dictionary[key];
         list.Remove(value);

         if (list.Count == 0)
         {
            _dictionary.Remove(key);
         }
      }

      public Dictionary<T, List<U>>.Enumerator GetEnumerator() => _dictionary.GetEnumerator();

      public bool ContainsKey(T key) => _dictionary.ContainsKey(key);
   }
}
