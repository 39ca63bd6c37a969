/*
 * A group for grouped list views: an ObservableCollection of items with a Key and a display text
 * for that key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Radiatori
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        public string KeyDesc
        {
            get
            {
                string tmp = Key.ToString();
                // A key that prints as "#" is shown with the shared recent-items title.
                if (tmp.Equals("#")) tmp = UIConstants.recentItemsTitle;
                return tmp;
            }
        }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // The items are added to the inner Items list, so no change events fire while the
            // group is built.
            foreach (var item in items)
                this.Items.Add(item);
        }

    }
}
