/*
 * Double-buffered ListView that remembers its sort column and order and can save and reapply a
 * multi-row selection.
 */
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    public class ListViewDoubleBuffered: ListView
    {
        private SortOrder _sortOrder;
        private int _sortColumn = -1;
        private int[] _storage;

        public ListViewDoubleBuffered() {
            DoubleBuffered = true;
        }

        public SortOrder ToggleSortOrderBy(int indexColumn) {
            // Picking the same column again flips the order, while a new column always starts
            // Ascending; for example, column 2 twice gives Ascending, then Descending.
            _sortOrder = _sortColumn == indexColumn ? _sortOrder == SortOrder.Descending ? SortOrder.Ascending: SortOrder.Descending : SortOrder.Ascending;
            _sortColumn = indexColumn;
            return _sortOrder;
        }
        
        public void StoreSelection() {
        _storage = null;
        // An empty or single-row selection is not stored, so RestoreSelection then adds nothing.
        if (SelectedIndices.Count > 1) {
            _storage = new int[SelectedIndices.Count];
            SelectedIndices.CopyTo(_storage, 0);
        }
    }

        public void RestoreSelection() {
            if (_storage != null) {
                foreach (var index in _storage)
                    SelectedIndices.Add(index);
            }
            _storage = null;
        }
    }
}
