// Small replacement written for this project for the ModestTree helpers of the Zenject DI framework (no code copied from it).
using System.Collections.Generic;

namespace ModestTree
{
    /// <summary>Enumerable helpers.</summary>
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                return !e.MoveNext();
            }
        }
    }
}
