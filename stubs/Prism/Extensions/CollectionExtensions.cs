// Stand-in for the collection extensions of the Prism library (not served by any package registry here).
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    /// <summary>
    /// Adds the items of a sequence to a collection one by one.
    /// </summary>
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
