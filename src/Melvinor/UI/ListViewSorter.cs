/*
 * Serves as the comparer of a ListView. The constructor hooks ColumnClick, which sets the order,
 * records the column and calls Sort between BeforeSorting and AfterSorting. Sort uses this
 * comparer only when the instance is the list view's ListViewItemSorter. Compare takes the
 * comparer in CustomSort that matches the column's Tag kind. Otherwise it compares sub-item text,
 * ignoring case, in the current culture. The result is negated for descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Sorts a list view by the clicked column; a second click on it turns the order round. A column's Tag
    /// ":kind" names how it compares: a comparer in CustomSort under that kind, else as text.
    /// </summary>
    public class ListViewSorter : IComparer
    {
        /// <summary>
        /// Returns negative, zero or positive like IComparer; column is the index being sorted.
        /// </summary>
        public delegate int Comparer(ListViewItem a, ListViewItem b, int column);

        #region fields

        private readonly ListView _listView;
        private readonly Dictionary<string, Comparer> _customSort = new Dictionary<string, Comparer>();
        private SortOrder _order = SortOrder.Ascending;

        #endregion

        public ListViewSorter(ListView listView)
        {
            _listView = listView;
            _listView.ColumnClick += _listView_ColumnClick;
        }

        public event EventHandler BeforeSorting = delegate { };
        public event EventHandler AfterSorting = delegate { };

        /// <summary>Comparers by the kind a column's Tag names.</summary>
        public Dictionary<string, Comparer> CustomSort
        {
            get { return _customSort; }
        }

        /// <summary>The column sorted by.</summary>
        public int Current { get; set; }

        private void _listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on the same ascending column turns it descending. Any other click
            // gives ascending, so a new column always starts ascending and a third click turns it
            // back.
            _order = (e.Column == Current && _order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            Current = e.Column;
            BeforeSorting(this, EventArgs.Empty);
            try
            {
                _listView.Sort();
            }
            finally
            {
                // In finally, so AfterSorting still runs when Sort throws, for instance from a
                // custom comparer.
                AfterSorting(this, EventArgs.Empty);
            }
        }

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x, b = (ListViewItem)y;
            int result;
            Comparer custom;
            if (_customSort.TryGetValue(ColumnKind(Current), out custom))
                result = custom(a, b, Current);
            else
                result = string.Compare(Text(a), Text(b), StringComparison.CurrentCultureIgnoreCase);
            // Descending only flips the sign: a result of 1 becomes -1.
            return _order == SortOrder.Descending ? -result : result;
        }

        private string ColumnKind(int column)
        {
            // A column outside the list gives the empty kind, the same as an untagged column.
            if (column < 0 || column >= _listView.Columns.Count)
                return "";
            string tag = _listView.Columns[column].Tag as string;
            // Tag ":date" gives kind "date"; a Tag without the leading colon, or one that is not a
            // string, gives "".
            return tag != null && tag.StartsWith(":") ? tag.Substring(1) : "";
        }

        private string Text(ListViewItem item)
        {
            // Items with fewer sub-items compare as empty text, so they come first when ascending.
            return Current < item.SubItems.Count ? item.SubItems[Current].Text : "";
        }
    }
}
