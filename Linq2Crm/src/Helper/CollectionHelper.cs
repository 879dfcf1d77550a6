using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Linq2Crm.Helper
{
    /// <summary>
    /// Adds several items at once to the service's collections, which have no AddRange of their own.
    /// </summary>
    public static class CollectionHelper
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
