/*
 * Lets the user pick how each conflicting contact pair is resolved and writes the choices back to
 * the records. Setting Conflicts fills the list with one row per record, keeping the record in the
 * row's Tag and the chosen direction as the row's image index. Keys, context-menu items and left
 * clicks on the direction cell only change those image indices; nothing touches the records until
 * Synchronize runs ApplySolution. Selecting a row shows both sides of its record in the two
 * contact views, and layout handlers keep those views and the columns sized together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    public partial class ViewContactConflictResolving : UserControl
    {
        /// <summary>
        /// Only first column has width configurable
        /// </summary>
        private const int SolutionWidth = 24;//Image column

        /// <summary>
        /// Backing store for Conflicts; may be null, which fixSize treats as empty.
        /// </summary>
        private InternalDB.ContactWithMetaDataCollection _conflicts;
        /// <summary>
        /// Row currently drawn bold by onItemHover, or null; it is compared by reference to skip
        /// repeated hovers over the same row.
        /// </summary>
        private ListViewItem _lastHoverItem;

        public ViewContactConflictResolving()
        {
            InitializeComponent();

            // Order matters: indices 0, 1, 2 here must match LVI.None, HS_TO_PC and PC_TO_HS,
            // because a row's ImageIndex is both its icon and its stored choice.
            imagesResolving.Images.Add(Properties.Resources.ConflictResolving_Nowhere);
            imagesResolving.Images.Add(Properties.Resources.ConflictResolving_ToLeft);
            imagesResolving.Images.Add(Properties.Resources.ConflictResolving_ToRight);
            // the arrow keys come as key codes (KEYS.LEFT, KEYS.RIGHT), not as characters
            _lvContacts.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right) listView_KeyPress(sender, new KeyPressEventArgs((char)e.KeyCode)); };
        }

        /// <summary>
        /// Assigning Conflicts first fills the list and selects row 0, which already shows that
        /// row's details. The unlink menu item is hidden, so the menu offers three choices.
        /// </summary>
        public void Initialize(InternalDB.ContactWithMetaDataCollection conflicts, ViewContact.VisibleFieldsSet visibleFieldsSet)
        {
            Conflicts = conflicts;
            tsmiUnlinkAndDuplicate.Visible = false;
            contactHS.ShowExtendedContactFields = visibleFieldsSet;
            contactPC.ShowExtendedContactFields = visibleFieldsSet;  
        }

        public InternalDB.ContactWithMetaDataCollection Conflicts
        {
            set
            {
                _conflicts = value;

                // Layout is suspended so that clearing, adding rows and renaming columns do not
                // relayout after every single change.
                this.SuspendLayout();
                fillWithConflicts(_conflicts);
                updateWording();
                this.ResumeLayout();

                // Selecting row 0 raises ItemSelectionChanged, which fills the two detail views;
                // an empty list leaves them as they were.
                if (_lvContacts.Items.Count != 0)
                {
                    _lvContacts.Items[0].Selected = true;
                }
            }
            get { return _conflicts; }
        }

        public string InfoPC
        {
            // Null or empty values are ignored, so the label keeps its previous text.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    lblPCV.Text = value;
                }
            }
        }

        public string InfoHS
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    lblHSV.Text = value;
                }
            }
        }

        /// <summary>
        /// Keeps the details row and both contact views in step with the PC view. When its
        /// preferred height changes, the master row holding both views grows or shrinks by the same
        /// amount: preferred 340 with current height 315 gives diff 25, so the row height rises by
        /// 25.
        /// </summary>
        private void contactPC_Layout(object sender, LayoutEventArgs e)
        {
            var affectedControl = e.AffectedControl;

            if (affectedControl != null && (affectedControl == contactPC || affectedControl.Parent == contactPC))
            {
                if ("PreferredSize".Equals(e.AffectedProperty))
                {
                    var prefSize = affectedControl.PreferredSize;
                    var diff = prefSize.Height - affectedControl.Height;
                    if (diff!=0)
                    {
                        this.SuspendLayout();
                        var idxRow = tlpMasterContainer.GetRow(tlpContactsControlContainer);
                        var newRowHeight = tlpMasterContainer.RowStyles[idxRow].Height + diff;
                        tlpMasterContainer.RowStyles[idxRow].Height = newRowHeight;
                        this.ResumeLayout();
                    }
                }else if ("Bounds".Equals(e.AffectedProperty)) 
                {
                    // A width change is handed to both views with the same difference, so the PC
                    // and HS panels stay equally wide.
                    var diffWidth = affectedControl.Bounds.Width - affectedControl.PreferredSize.Width;
                    if (diffWidth!=0)
                    {
                        contactPC.RefreshWidth(diffWidth);
                        contactHS.RefreshWidth(diffWidth);
                    }
                }
            }
        } 

        /// <summary>
        /// Logical column indices in Columns. The designer shows PC first and the solution column
        /// second, so on-screen order differs from these values.
        /// </summary>
        private enum LVC
        {
            Solution = 0,
            PC = 1,
            HS = 2
        }

        private void updateWording()
        {
            this.Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_CAPTION;
            label1.Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_TOP;
            _lvContacts.Columns[(int) LVC.HS].Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_COL_HS;
            _lvContacts.Columns[(int) LVC.PC].Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_COL_PC;
            contactPC.Title = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_PC_DETAILS;
            contactHS.Title = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_HS_DETAILS;
            _btnSynchronize.Text = Oblenia.Wording.CommonWording.UI_M_SYNCHRONIZE;
            _btnCancel.Text = Oblenia.Wording.CommonWording.UI_G_CANCEL;
            tsmiLeaveIt.Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_CTX_LEAVE;
            tsmiFromHS.Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_CTX_FHS;
            tsmiFromPC.Text = Oblenia.Wording.CommonWording.UI_F_CONFRESOLV_CTX_FPC;
            lblPC.Text = Oblenia.Wording.CommonWording.UI_MW_LBPCSOURCE;
            lblHS.Text = Oblenia.Wording.CommonWording.UI_MW_LBDEVICE;
        }

        /// <summary>
        /// Values double as indices into imagesResolving; UNLINK is 3, past the three images added
        /// in the constructor.
        /// </summary>
        private enum LVI
        {
            None = 0,
            HS_TO_PC = 1,
            PC_TO_HS = 2,
            UNLINK = 3
        }

        /// <summary>
        /// Any type not listed, including UseDevice, maps to None, so a new row starts as "leave
        /// it".
        /// </summary>
        private int getIndexFromSolution(InternalDB.ConflictResolveType type)
        {
            switch (type)
            {
                case InternalDB.ConflictResolveType.UseDevice:
                    return (int) LVI.None;
                case InternalDB.ConflictResolveType.UsePC:
                    return (int) LVI.PC_TO_HS;
                case InternalDB.ConflictResolveType.UseHS:
                    return (int) LVI.HS_TO_PC;
                case InternalDB.ConflictResolveType.UnlinkContacts:
                    return (int) LVI.UNLINK;
            }

            return (int) LVI.None;
        }

        /// <summary>
        /// Inverse of getIndexFromSolution; any index outside 0 to 3 falls back to UseDevice.
        /// </summary>
        private InternalDB.ConflictResolveType getSolutionFromIndex(int index)
        {
            switch ((LVI) index)
            {
                case LVI.None:
                    return InternalDB.ConflictResolveType.UseDevice;
                case LVI.HS_TO_PC:
                    return InternalDB.ConflictResolveType.UseHS;
                case LVI.PC_TO_HS:
                    return InternalDB.ConflictResolveType.UsePC;
                case LVI.UNLINK:
                    return InternalDB.ConflictResolveType.UnlinkContacts;
                default:
                    return InternalDB.ConflictResolveType.UseDevice;
            }
        }

        /// <summary>
        /// Gives the solution column a fixed 24 pixels and splits the rest, less 50, between PC and
        /// HS. With a 616-pixel list: r = 566 and each name column gets (566 - 24) / 2 = 271.
        /// </summary>
        private void fixSize()
        {
            var r = _lvContacts.Width - 50;
            var dif = (r - SolutionWidth)/2;
            // Scrolling is turned off when there is nothing to show.
            _lvContacts.Scrollable = _conflicts!=null && _conflicts.Count!=0;
            _lvContacts.Columns[(int)LVC.Solution].Width = SolutionWidth;
            _lvContacts.Columns[(int)LVC.PC].Width = dif;
            _lvContacts.Columns[(int)LVC.HS].Width = dif;
        }

        /// <summary>
        /// Rebuilds every row from scratch, so calling it again drops earlier choices that
        /// ApplySolution has not written back. A null collection just leaves the list empty.
        /// </summary>
        private void fillWithConflicts(InternalDB.ContactWithMetaDataCollection conflicts)
        {
            _lvContacts.Items.Clear();
            for (var i = 0; i < _lvContacts.Columns.Count; i++)
            {
                _lvContacts.Columns[i].ImageIndex = -1; //clear columns' image
            }

            if (conflicts != null)
            {
                foreach (var c in conflicts)
                {
                    var item = new ListViewItem();
                    item.ImageIndex = getIndexFromSolution(c.ConflictResolvePreference);
                    item.Tag = c;
                    // Column 0 keeps empty text and shows only the direction icon; the names go to
                    // subitems 1 and 2 to match LVC.
                    item.SubItems.AddRange(new[] {c.PCContact.DisplayName, c.HandsetContact.DisplayName});
                    _lvContacts.Items.Add(item);
                }
            }

            fixSize();
        }

        private void showDetails(InternalDB.ContactWithMetaData c)
        {
            contactPC.Contact = c.PCContact;
            contactPC.DifferentialEx = c;
            contactHS.Contact = c.HandsetContact;
            contactHS.DifferentialEx = c;
        }

        /// <summary>
        /// Bolds the hovered row and returns the previous one to regular weight, showing the
        /// hovered record's details. Remembering null as well means leaving the list and coming
        /// back to the same row runs the update again.
        /// </summary>
        private void onItemHover(ListViewItem lvi)
        {
            if (lvi != _lastHoverItem)
            {
                if (lvi != null)
                {
                    this.SuspendLayout();
                    showDetails((InternalDB.ContactWithMetaData) lvi.Tag);
                    var fontRegular = new Font(lvi.Font, FontStyle.Regular);
                    var fontBold = new Font(lvi.Font, FontStyle.Bold);
                    if (_lastHoverItem != null)
                    {
                        _lastHoverItem.Font = fontRegular;
                    }
                    lvi.Font = fontBold;
                    this.ResumeLayout();
                }
            }
            _lastHoverItem = lvi;
        }

        private enum KEYS
        {
            CTRL_A = 0x01,
            CTRL_I = 0x09,
            ENTER = 0x0D,
            SPACE = 0x20,
            LEFT = 0x25,
            RIGHT = 0x27
        }

        /// <summary>
        /// Hit test for the icon in the solution column, which is displayed right after the PC
        /// column. With PC 271 wide the zone is x from 273 to 295, exclusive, whatever the row.
        /// </summary>
        private bool isInsideSolution(MouseEventArgs e)
        {
            var left = _lvContacts.Columns[1].Width + 2;
            var right = (left + 10 + 12);

            return e.X > left && e.X < right;
        }

        /// <summary>
        /// Only a plain left click changes anything; with Ctrl or Shift held the click is left to
        /// normal selection handling.
        /// </summary>
        private void toggleDirection(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (ModifierKeys != Keys.None)
            {
                return;
            }

            if (isInsideSolution(e))
            {
                var item = _lvContacts.GetItemAt(e.X, e.Y);

                this.SuspendLayout();
                if (item != null
                    && item.Selected)
                {
                    // The next value comes from the clicked row and is applied to every selected
                    // row, so mixed rows are aligned. A clicked row at 2 gives (2 + 1) % 3 = 0,
                    // and all selected rows become None.
                    var newIdx = (item.ImageIndex + 1)%imagesResolving.Images.Count;
                    foreach (ListViewItem i in _lvContacts.SelectedItems)
                    {
                        i.ImageIndex = newIdx;
                    }
                }
                this.ResumeLayout();
            }
        }

        #region ListView

        /// <summary>
        /// Only the solution column is locked at SolutionWidth; the other two can be dragged.
        /// </summary>
        private void listView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                e.Cancel = true;
                e.NewWidth = SolutionWidth;
            }
        }

        private void listView_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                showDetails((InternalDB.ContactWithMetaData) e.Item.Tag);
            }
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Setting ListViewItemSorter sorts the rows at once using the new comparer.
            var so = _lvContacts.ToggleSortOrderBy(e.Column);
            _lvContacts.ListViewItemSorter = new ConflictsComparer(e.Column, so);
        }

        private void listView_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.SuspendLayout();

            // Set by default and cleared only for characters not handled below.
            e.Handled = true;
            switch (e.KeyChar)
            {
                case (Char) KEYS.CTRL_A:
                    foreach (ListViewItem i in _lvContacts.Items)
                    {
                        i.Selected = true;
                    }
                    break;
                case (Char) KEYS.CTRL_I:
                    foreach (ListViewItem i in _lvContacts.Items)
                    {
                        i.Selected = !i.Selected;
                    }
                    break;
                case (Char) KEYS.ENTER:
                    // Unlike a mouse toggle, each selected row advances from its own value: 0 to
                    // 1, 1 to 2, 2 back to 0.
                    foreach (ListViewItem i in _lvContacts.SelectedItems)
                    {
                        i.ImageIndex = (i.ImageIndex + 1)%imagesResolving.Images.Count;
                    }
                    break;
                case (Char) KEYS.SPACE:
                    foreach (ListViewItem i in _lvContacts.SelectedItems)
                    {
                        i.ImageIndex = (int) LVI.None;
                    }
                    break;
                case (Char) KEYS.LEFT:
                    foreach (ListViewItem i in _lvContacts.SelectedItems)
                    {
                        i.ImageIndex = (int) LVI.HS_TO_PC;
                    }
                    break;
                case (Char) KEYS.RIGHT:
                    foreach (ListViewItem i in _lvContacts.SelectedItems)
                    {
                        i.ImageIndex = (int) LVI.PC_TO_HS;
                    }
                    break;
                default:
                    e.Handled = false;
                    break;
            }

            this.ResumeLayout();
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            //NOT USED
        }

        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //NOT USED
        }

        /// <summary>
        /// The selection is saved when the icon zone is pressed, so a click there can act on the
        /// whole earlier selection and not only on the row under the cursor.
        /// </summary>
        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            if (isInsideSolution(e))
            {
                _lvContacts.StoreSelection();
            }
        }

        private void listView_MouseUp(object sender, MouseEventArgs e)
        {
            if (isInsideSolution(e))
            {
                // Restoring comes before toggling because toggleDirection requires the clicked row
                // to be selected and applies to SelectedItems.
                _lvContacts.RestoreSelection();
                toggleDirection(e);
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Detaching the menu when nothing is selected stops right-click from offering actions
            // with no target.
            _lvContacts.ContextMenuStrip = _lvContacts.SelectedItems.Count != 0 ? contextMenuStrip : null;
        }

        #endregion

        #region ContextMenu

        private void tsmiLeaveIt_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in _lvContacts.SelectedItems)
            {
                i.ImageIndex = (int) LVI.None;
            }
        }

        private void tsmiFromHS_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in _lvContacts.SelectedItems)
            {
                i.ImageIndex = (int) LVI.HS_TO_PC;
            }
        }

        private void tsmiFromPC_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in _lvContacts.SelectedItems)
            {
                i.ImageIndex = (int) LVI.PC_TO_HS;
            }
        }

        private void tsmiUnlinkAndDuplicate_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in _lvContacts.SelectedItems)
            {
                i.ImageIndex = (int) LVI.UNLINK;
            }
        }

        #endregion

        /// <summary>
        /// Writes back for every row, selected or not, mapping each image index to a resolve type
        /// on the record in its Tag.
        /// </summary>
        private void ApplySolution()
        {
            foreach (ListViewItem i in _lvContacts.Items)
            {
                var d = (InternalDB.ContactWithMetaData) i.Tag;
                d.ConflictResolvePreference = getSolutionFromIndex(i.ImageIndex);
            }
        }

        private void ConflictResolvingForm_Resize(object sender, EventArgs e)
        {
            fixSize();
        }

        #region Events

        /// <summary>
        /// Starting with an empty delegate lets both events be raised without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler NtSynchronize = delegate { };
        public event EventHandler NtCancel = delegate { };

        #endregion

        private void _btnSynchronize_Click(object sender, EventArgs e)
        {
            // Choices are written to the records before listeners are told, so NtSynchronize
            // handlers see the updated preferences.
            ApplySolution();
            NtSynchronize(this, EventArgs.Empty);
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is applied, so the records keep the preferences they had when they were
            // loaded.
            NtCancel(this, EventArgs.Empty);
        }
    }
}
