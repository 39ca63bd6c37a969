/*
 * Sorts an ObservableCollection in place, moving items one at a time with RemoveAt and Insert so
 * the collection raises move-style change events rather than being cleared. The type parameter is
 * named NamedObject but is only a generic placeholder that hides the class of that name, so any
 * element type works with its default comparer.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Radiatori
{
    public static class CollectionSorting
    {

        public static void Sort <NamedObject>(this ObservableCollection<NamedObject> observable)
        {
            // The sorted copy is the target order; items are compared against it by position.
            var sorted = observable.OrderBy(x => x).ToList();
            int ptr = 0;
            while (ptr < sorted.Count)
            {
                // The pointer does not advance after a move, because the item now at this slot has
                // not been checked yet. Example: [C, A, B] becomes [A, B, C] after C is moved to
                // index 2, and then three plain steps end the loop.
                if (!observable[ptr].Equals(sorted[ptr]))
                {
                    var t = observable[ptr];
                    observable.RemoveAt(ptr);
                    observable.Insert(sorted.IndexOf(t), t);
                }
                else
                {
                    ptr++;
                }
            }
        }

    }
}
