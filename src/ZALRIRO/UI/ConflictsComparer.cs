/*
 * Orders ListViewItem rows for a list view sort: column 0 by image index, any other column by that
 * subitem's text, with Descending done by swapping the operands.
 */
using System.Windows.Forms;
using System.Collections;

namespace ZALRIRO.UI
{
    class ConflictsComparer:IComparer
    {
        int _column;
        SortOrder _order = SortOrder.Ascending;

        public ConflictsComparer(int column, SortOrder order) {
            _column = column;
            _order = order;
        }

        /// <summary>
        /// Both arguments are cast to ListViewItem, so this comparer works only on list view rows.
        /// </summary>
        public int Compare(object x, object y) {
            if (_column == 0)
                return CompareImgs((ListViewItem) x, (ListViewItem) y);
            return CompareText((ListViewItem) x, (ListViewItem) y);
        }

        /// <summary>
        /// Returns -1, 0 or 1 instead of subtracting; for example, 2 against 5 gives -1.
        /// </summary>
        private int Compare(int x, int y) {
            if (x == y)
                return 0;
            if (x > y)
                return 1;
            return -1;
        }

        private int CompareImgs(ListViewItem x, ListViewItem y) {
            switch (_order) {
                case SortOrder.Ascending:
                    return Compare(x.ImageIndex, y.ImageIndex);
                case SortOrder.Descending:
                    return Compare(y.ImageIndex, x.ImageIndex);
                default:
                    return Compare(x.ImageIndex, y.ImageIndex);
            }
        }

        /// <summary>
        /// Uses culture-sensitive string.Compare; SortOrder.None falls to the default branch and
        /// sorts the same as Ascending.
        /// </summary>
        private int CompareText(ListViewItem x, ListViewItem y) {
            switch (_order) {
            case SortOrder.Ascending:
                return string.Compare(x.SubItems[_column].Text, y.SubItems[_column].Text);
            case SortOrder.Descending:
                return string.Compare(y.SubItems[_column].Text, x.SubItems[_column].Text);
            default:
                return string.Compare(x.SubItems[_column].Text, y.SubItems[_column].Text);
            }
        }
    }
}
