/*
 * Shows a list of contacts, each with a synchronisation state, and lets the user change what
 * happens to each one before raising NtSynchronize or NtCancel. Initalize must be called first: it
 * stores the contact collection and builds one list row per contact, each tagged with a
 * StateContact. That StateContact holds the contact and its ID flag state, starting from where the
 * contact was found and its current SynchAction. Checkbox clicks, the context menu and the Select
 * all/none buttons change that state through the shared StateMap, and the row's image and checkbox
 * are then redrawn from it. Clicking Synchronize turns each state back into a
 * SynchronisationAction on the contact before the event is raised.
 */
#region Using

using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Melvinor.UI;
using Oblenia.Wording;
using InternalDB;
using static Melvinor.OBLENIA.AdvancedSync;

#endregion

namespace ZALRIRO.UI
{
public partial class ViewContactSynchPro : System.Windows.Forms.UserControl
{
    #region Events

    /// <summary>
    /// Starts with an empty delegate, so raising the event with no subscribers does not throw.
    /// </summary>
    public event EventHandler NtSynchronize = delegate { };
    public event EventHandler NtCancel = delegate { };

    #endregion

    #region State-Image Mapping

/// <summary>
/// Picks the row image for a state. If the masked state matches none of the five keys set in the
/// constructor, it falls back to image 0.
/// </summary>
private int GetImageIndexFromState(ID state)
{
    // Only the bits kept by ID._FF choose the image. Other flags are dropped so that they do not
    // stop a key from matching.
    state &= ID._FF;
    // The Hashtable indexer returns null for a missing key; that null leads to the fallback.
    object o = map_image_to_state[state];
    return
        o != null
        ? (int)o
        : 0;
}

/// <summary>
/// The checkbox is ticked only when every bit of ID.SYN is set in the state.
/// </summary>
private bool GetCheckboxStateFromState(ID state)
{
    return StateContact.TestState(state, ID.SYN);
}

/// <summary>
/// Builds the starting state: ST, plus FHS and/or FPC for where the contact was found. The
/// contact's current action is then applied as one transition. For example, a contact found on both
/// sides with Synchronize becomes GetNextState(ST|FHS|FPC, ASYN).
/// </summary>
private ID MapContactWithMetaDataToAdvancedSyncState(ContactWithMetaData c)
{
    ID state = ID.ST;
    if (c.IsFoundOnHS)
    {
        state |= ID.FHS;
    }
    if (c.IsFoundOnPC)
    {
        state |= ID.FPC;
    }
    switch (c.SynchAction)
    {
        case SynchronisationAction.Synchronize:
            state = _stateMap.GetNextState(state, ID.ASYN);
            break;
        case SynchronisationAction.Delete:
            state = _stateMap.GetNextState(state, ID.ADEL);
            break;
        // Any other action keeps the found-flags state as it is.
        default: //Don't care.
            break;
    }
    return state;
}
/// <summary>
/// SYN is tested before DHS, so a state holding both maps to Synchronize. Any state with neither
/// maps to DoNotSynchronize.
/// </summary>
static SynchronisationAction MapAdvancedSyncStateToContactWithMetaDataAction(ID state)
{
    if (StateContact.TestState(state, ID.SYN))
    {
        return SynchronisationAction.Synchronize;
    }
    if (StateContact.TestState(state, ID.DHS))
    {
        return SynchronisationAction.Delete;
    }
    if((state & ID.SYN)==0)
    {
        return SynchronisationAction.DoNotSynchronize;
    }
    else
    {
        return SynchronisationAction.DoNotSynchronize;
    }
}
    #endregion


    #region Advanced Synchronisation Collection Management

    /// <summary>
    /// A list view that can turn off parts of the ItemCheck handling. It does this for clicks
    /// outside the checkbox column, for right clicks, and while rows are sorted or redrawn.
    /// </summary>
    private class ListViewContacts : ListViewEx
    {
        #region CheckState Handling

        /// <summary>
        /// Keeps a flag mask of which parts of check handling are enabled. Value lets the checkbox
        /// value change; Action lets the handler toggle the contact's sync state.
        /// </summary>
        public class CheckStateHandling
        {
            [Flags]
            public enum Action
            {
                None = 0 << 0,
                Value = 1 << 0,
                Action = 1 << 1,
                All = 0xFF,
            }
            /// <summary>
            /// True only if every bit of a is enabled, so CanHandle(None) is always true.
            /// </summary>
            public bool CanHandle(Action a)
            {
                return (_action & a) == a;
            }
            Action _action = CheckStateHandling.Action.All;
            /// <summary>
            /// The new mask is the complement of actionToHold. For example, LockAction(Action)
            /// stores ~2, so Action is blocked and Value is still allowed. The lock replaces the
            /// previous mask rather than adding to it.
            /// </summary>
            public Locker LockAction(Action actionToHold)
            {
                return new Locker(this, ~actionToHold);
            }
            /// <summary>
            /// Saves the mask when created and puts it back on Dispose. When locks are nested they
            /// must be disposed in reverse order, or an out-of-date mask is restored.
            /// </summary>
            public class Locker : IDisposable
            {
                CheckStateHandling.Action store;
                CheckStateHandling csh;
                public Locker(CheckStateHandling csh, CheckStateHandling.Action actionToPass)
                {
                    this.store = csh._action;
                    this.csh = csh;
                    csh._action = actionToPass;
                }
                public void Dispose()
                {
                    this.csh._action = this.store;
                }
            }
        }

        /// <summary>
        /// One instance is shared by the mouse handling, the sorter hooks and every using block in
        /// the control.
        /// </summary>
        CheckStateHandling _cshItemCheck = new CheckStateHandling();
        public CheckStateHandling CheckboxHandling { get { return this._cshItemCheck; } }
        #endregion

        /// <summary>
        /// Any lock already held is disposed first. This restores the earlier mask before the new
        /// lock saves it, so only one lock is held in _locker at a time.
        /// </summary>
        public void SuspendCheckboxHandling(CheckStateHandling.Action actionToHold)
        {
            if (this._locker != null)
            {
                this._locker.Dispose();
            }
            this._locker = this._cshItemCheck.LockAction(actionToHold);
        }
        /// <summary>
        /// Calling this with no lock held does nothing harmful.
        /// </summary>
        public void ResumeCheckboxHandling()
        {
            if (this._locker != null)
            {
                this._locker.Dispose();
            }
            this._locker = null;
        }
        #region Mouse Events

        /// <summary>
        /// The lock taken by a mouse-down or by the sorter. It stays until the next resume or the
        /// next mouse-down.
        /// </summary>
        CheckStateHandling.Locker _locker;
        /// <summary>
        /// A click right of the first column, or any right click, turns off all check handling.
        /// While it is off, ItemCheck reverts the box and leaves the state alone. A left click
        /// inside the first column turns handling back on. This is done before base.OnMouseDown so
        /// the mask is already set when the base class reacts.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((this.Columns.Count > 0 && e.X > this.Columns[0].Width)
                || e.Button == MouseButtons.Right)
            {
                this.SuspendCheckboxHandling(CheckStateHandling.Action.All);
            }
            else
            {
                this.ResumeCheckboxHandling();
            }
            base.OnMouseDown(e);
        }
        #endregion
    }

    /// <summary>
    /// Pairs a contact with its current ID flag state. It is stored in ListViewItem.Tag and read
    /// back by every handler.
    /// </summary>
    class StateContact
    {
        public StateContact(ContactWithMetaData c, ID st)
        {
            this._contact = c;
            this._state = st;
        }

        /// <summary>
        /// The constructor always replaces this default.
        /// </summary>
        ID _state = ID.SYN;
        ContactWithMetaData _contact;

        public ID State { get { return this._state; } }
        public ContactWithMetaData Contact { get { return this._contact; } }

        /// <summary>
        /// True when every bit of test is set in state.
        /// </summary>
        public static bool TestState(ID state, ID test)
        {
            return (state & test) == test;
        }
        public bool GotState(ID test)
        {
            return (this._state & test) == test;
        }

        /// <summary>
        /// Both toggles move to whatever state the shared map gives for the ADEL or ASYN input. The
        /// result depends on the map, not on a single flipped bit.
        /// </summary>
        public void ToggleDelete()
        {
            this._state = _stateMap.GetNextState(this._state, ID.ADEL);
        }
        public void ToggleSync()
        {
            this._state = _stateMap.GetNextState(this._state, ID.ASYN);
        }
        /// <summary>
        /// Used by the comparer
        /// </summary>
        public int StateValue
        {
            get
            {
                // Sort score: SYN adds 1, FPC adds 1, FHS adds 2, DHS subtracts 1. For example,
                // SYN|FPC|FHS scores 4, and FHS|DHS scores 1.
                int ret = 0;
                ret += this.GotState(ID.SYN) ? 1 : 0;
                ret += this.GotState(ID.FPC) ? 1 : 0;
                ret += this.GotState(ID.FHS) ? 2 : 0;
                ret += this.GotState(ID.DHS) ? -1 : 0;
                return ret;
            }
        }
    }
    /// <summary>
    /// Shared by every instance and by StateContact, so all rows follow the same transition table.
    /// </summary>
    private static StateMap _stateMap = new StateMap();

    /// <summary>
    /// Maps a masked ID state to an image index in _ilSynchInfo. It is filled only in the
    /// constructor.
    /// </summary>
    private Hashtable map_image_to_state = new Hashtable();
    /// <summary>
    /// Orders rows by StateValue, and only for column 0. Other columns, and rows whose Tag is not a
    /// StateContact, compare as equal here.
    /// </summary>
    private static int ListViewItemCompareByAdvSyncState(ListViewItem a, ListViewItem b, int col)
    {
        if (col != 0)
        {
            return 0;
        }
        StateContact sca = a.Tag as StateContact;
        StateContact scb = b.Tag as StateContact;
        if (sca == null || scb == null)
        {
            return 0;
        }
        int vala = sca.StateValue;
        int valb = scb.StateValue;
        if (vala == valb)
        {
            return 0;
        }
        if (vala < valb)
        {
            return -1;
        }
        return 1;
    }
    #endregion


    /// <summary>
    /// The order matters: InitializeComponent creates the controls that updateWording and the image
    /// setup then use.
    /// </summary>
    public ViewContactSynchPro()
    {
        this.InitializeComponent();
        this.updateWording();

        this.DoubleBuffered = true;
        #region Add state images

        // Images are added in a fixed order, and Add returns each new index, numbered 0 to 6.
        // Index 0 is the fallback. Index 2 is added but never mapped to a state.
        this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_eHS_ePC, Color.Transparent);
        this.map_image_to_state[ID.FPC] = this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_eHS_yPC, Color.Transparent);
        this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_eHS_yPC_grey, Color.Transparent);
        this.map_image_to_state[ID.DHS] = this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_xHS_ePC, Color.Transparent);
        this.map_image_to_state[ID.FPC | ID.DHS] = this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_xHS_yPC, Color.Transparent);
        this.map_image_to_state[ID.FHS] = this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_yHS_ePC, Color.Transparent);
        this.map_image_to_state[ID.FPC | ID.FHS] = this._ilSynchInfo.Images.Add(ZALRIRO.UI.Properties.Resources.filter_dlg_yHS_yPC, Color.Transparent);

        #endregion

        #region Initialize _lvContacts

        this._lvContacts.ForeColor = Color.Black;
        this._lvContacts.BackColor = Color.White;

        // The three designer sample rows get images and are then removed, so the list stays empty
        // until Initalize fills it.
        this._lvContacts.Items[0].ImageIndex = 1;
        this._lvContacts.Items[1].ImageIndex = 4;
        this._lvContacts.Items[2].ImageIndex = 6;

        this._lvContacts.ForeColorChanged += new EventHandler(this._lvContacts_ForeColorChanged);

        this._lvContacts.Items.Clear();
        #endregion

        #region Add sorter for contact list
        // Wraps sorting so that only Action is blocked while rows move. Any check events raised by
        // the reordering then cannot toggle sync states. AfterSorting releases the lock.
        ListViewSorter sorter = new ListViewSorter(this._lvContacts);
        sorter.CustomSort["adv-sync-state"] = new ListViewSorter.Comparer(ListViewItemCompareByAdvSyncState);
        sorter.BeforeSorting += delegate(object sender, EventArgs args)
        {
            this.Cursor = Cursors.AppStarting;
            this._lvContacts.SuspendCheckboxHandling(ListViewContacts.CheckStateHandling.Action.Action);
        };
        sorter.AfterSorting += delegate(object sender, EventArgs args)
        {
            this.Cursor = Cursors.Arrow;
            _lvContacts.ResumeCheckboxHandling();
        };
        this._lvContacts.ListViewItemSorter = sorter;
        #endregion

        #region Others
        // A width of -2 makes the column size itself to its header. The result plus 20 pixels is
        // kept in colZeroWidth and applied.
        this._lvContacts.Columns[0].Width = -2;
        this.colZeroWidth = this._lvContacts.Columns[0].Width;
        this.colZeroWidth += 20;
        this._lvContacts.Columns[0].Width = this.colZeroWidth;

        this._cmContacts.Renderer = new MelvinorToolStripRenderer();


        // The three field-set test buttons are hidden at run time.
        this.btnDevRowsNormal.Visible = false;
        this.btnDevRowsExt.Visible = false;
        this.btnDevRowsMulti.Visible = false;
        #endregion

    }

    private void _lvContacts_ForeColorChanged(object sender, EventArgs e)
    {
    }

    #region Designer Properties

    /// <summary>
    /// Stays null until Initalize is called; updateListView returns early while it is null.
    /// </summary>
    ContactWithMetaDataCollection _contacts = null;
    private ContactWithMetaDataCollection Contacts
    {
        get
        {
            return this._contacts;
        }
    }

    /// <summary>
    /// Sets the source labels and rebuilds the list from cs. It then gives both detail panels the
    /// same set of visible fields.
    /// </summary>
    public void Initalize(ContactWithMetaDataCollection cs, string textPcSource, string textHsSource
                            , ViewContact.VisibleFieldsSet visibleFieldsSet
        )
    {
        this.lblPCV.Text = textPcSource;
        this.lblHSV.Text = textHsSource;


        this._contacts = cs;
        this.updateListView();

        this._detailsPc.ShowExtendedContactFields = visibleFieldsSet;
        this._detailsHs.ShowExtendedContactFields = visibleFieldsSet;
    }

    #endregion


    #region Wording

    private void updateWording()
    {
        this.Text = CommonWording.UI_ADVANCED_SYNCHRONIZATION;

        this._btnSynchronize.Text = CommonWording.UI_M_SYNCHRONIZE;
        this._btnCancel.Text = CommonWording.UI_G_CANCEL;

        this._detailsPc.Title = CommonWording.UI_F_CONFRESOLV_PC_DETAILS;
        this._detailsHs.Title = CommonWording.UI_F_CONFRESOLV_HS_DETAILS;

        this._chContact.Text = CommonWording.UI_F_FILTERING_COL_CONTACT;
        this._chSyn.Text = CommonWording.UI_M_SYNCHRONIZE_NO_AMP;

        this._lbDesc.Text = CommonWording.UI_AS_DESC;
        this._lbHint.Text = CommonWording.UI_AS_HINT_AFTER;

        this.lblPC.Text = CommonWording.UI_MW_LBPCSOURCE;
        this.lblHS.Text = CommonWording.UI_MW_LBDEVICE;
        this._btnSelectAll.Text = CommonWording.UI_F_SET_TCON_SEL_ALL;
        this._btnSelectNone.Text = CommonWording.UI_F_SET_TCON_SEL_NONE;

        this._miSynchronize.Text = CommonWording.UI_M_SYNCHRONIZE;
        this._miDeleteFromHs.Text = CommonWording.UI_AS_MI_DELETE;
    }

    #endregion
    #region SelectedItems manag.

    /// <summary>
    /// For each flag, bit 1 records that some selected row has it and bit 2 that some row lacks it.
    /// The bits index the result array: 0 (no selection) gives Unchecked, 1 gives Checked, 2 gives
    /// Unchecked, 3 gives Indeterminate. For example, one selected row with SYN and one without
    /// gives 1|2 = 3, so Indeterminate.
    /// </summary>
    void GetSelectedItemsCheckState(out CheckState syn, out CheckState del)
    {
        CheckState[] result =
            new CheckState[]{
                CheckState.Unchecked
                , CheckState.Checked 
                , CheckState.Unchecked
                , CheckState.Indeterminate 
            };

        int cSyn = 0;
        int cDel = 0;
        foreach (ListViewItem item in this._lvContacts.SelectedItems)
        {
            StateContact scon = item.Tag as StateContact;
            if (scon != null)
            {
                cSyn |= scon.GotState(ID.SYN) ? 1 : 2;
                cDel |= scon.GotState(ID.DHS) ? 1 : 2;
            }
        }
        syn = result[cSyn];
        del = result[cDel];
    }

    #endregion
    #region Updating control

    /// <summary>
    /// Rebuilds all rows from the collection. Each row has a blank first column, which holds the
    /// image and checkbox, and the display name in the second.
    /// </summary>
    private void updateListView()
    {
        this._lvContacts.SuspendLayout();
        #region Update content
        this._lvContacts.Items.Clear();
        if (this._contacts == null)
        {
            return;
        }
        foreach (ContactWithMetaData c in this._contacts)
        {
            ListViewItem item = new ListViewItem(new string[] { "", c.DisplayName });
            StateContact sc = new StateContact(c, this.MapContactWithMetaDataToAdvancedSyncState(c));

            item.Tag = sc;

            this._lvContacts.Items.Add(item);
        }
        #endregion
        // Images and checkboxes are drawn after all rows exist, and then the column widths are
        // adjusted.
        this._lvContacts.ResumeLayout(true);
        this.updateListViewItemsView(false);
        this.fixListViewWidth();
        ((this._lvContacts.ListViewItemSorter as ListViewSorter)).Current = 0;
    }
    #endregion


    #region Updating List View Control Display

    /// <summary>
    /// Redraws images and checkboxes from each row's StateContact. Action is blocked while Checked
    /// is set, so the ItemCheck this raises changes the box without toggling the state a second
    /// time. The lock replaces the mask, so it also overrides a mouse-down lock until it is
    /// disposed.
    /// </summary>
    private void updateListViewItemsView(bool selectedOnly)
    {
        this._lvContacts.SuspendLayout();
        ICollection lvitems;
        if (!selectedOnly)
        {
            lvitems = this._lvContacts.Items;
        }
        else
        {
            lvitems = this._lvContacts.SelectedItems;
        }
        using (this._lvContacts.CheckboxHandling.LockAction(ListViewContacts.CheckStateHandling.Action.Action))
        {
            foreach (ListViewItem item in lvitems)
            {
                StateContact sc = item.Tag as StateContact;
                if (sc != null)
                {
                    item.ImageIndex = this.GetImageIndexFromState(sc.State);
                    item.Checked = this.GetCheckboxStateFromState(sc.State);
                }
            }
        }

        this._lvContacts.ResumeLayout(true);
    }
    #endregion


    #region Page loading event manag.

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        this.fixListViewWidth();
    }
    #endregion


    #region Automatic resizing

    /// <summary>
    /// Sets the list height to end 5 pixels above the Select All button's Y position, then
    /// stretches the name column.
    /// </summary>
    private void fixListViewWidth()
    {
        if (this._lvContacts == null)
        {
            return;
        }

        this._lvContacts.Height = this._btnSelectAll.Location.Y - this._lvContacts.Location.Y - 5;
        this.autoArrange();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        this.fixListViewWidth();
    }

    /// <summary>
    /// The name column is first sized to its header. It is then widened to fill the client width
    /// left after column 0, minus 1 pixel.
    /// </summary>
    private void autoArrange()
    {
        this._lvContacts.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        this._lvContacts.Columns[1].Width = this._lvContacts.ClientSize.Width - this._lvContacts.Columns[0].Width - 1;
    }
    #endregion

    #region ListViewItem events manag.

    /// <summary>
    /// Selection events also fire for deselection, so the last event raised decides what the panels
    /// show. A row without a StateContact clears both panels.
    /// </summary>
    private void _lvContacts_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        ListViewItem item = e.Item;
        StateContact sc = item != null ? item.Tag as StateContact : null;
        ContactWithMetaData c = sc != null ? sc.Contact : null;
        if (c == null)
        {
            this._detailsPc.Contact = null;
            this._detailsHs.Contact = null;
            return;
        }
        this._detailsPc.Contact = c.PCContact;
        this._detailsHs.Contact = c.HandsetContact;
    }

    /// <summary>
    /// Acts only when the value is really changing. If Action is allowed, the sync state is toggled
    /// and the image redrawn. If Value is blocked, NewValue is set back so the box does not change.
    /// After a click outside the checkbox column both parts are blocked, so nothing changes.
    /// </summary>
    private void _lvContacts_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        bool wasChecked = e.NewValue != e.CurrentValue;
        bool shouldHandleAction = this._lvContacts.CheckboxHandling.CanHandle(ListViewContacts.CheckStateHandling.Action.Action);
        bool shouldHandleValue  = this._lvContacts.CheckboxHandling.CanHandle(ListViewContacts.CheckStateHandling.Action.Value);


        if (wasChecked)
        {
            if (shouldHandleAction)
            {
                {
                    ListViewItem item = this._lvContacts.Items[e.Index];
                    StateContact sc = item.Tag as StateContact;
                    sc.ToggleSync();
                    item.ImageIndex = this.GetImageIndexFromState(sc.State);
                }
            }
            if (!shouldHandleValue)
            {
                {
                    e.NewValue = e.CurrentValue;
                }
            }
        }
    }



    #endregion
    #region ContextMenu events manag.

    /// <summary>
    /// If every selected row is already marked for deletion, all of them are unmarked. Otherwise,
    /// whether none or some are marked, the unmarked ones are marked, so a mixed selection ends up
    /// fully marked.
    /// </summary>
    private void UA_DeleteContextItem(object sender, EventArgs e)
    {
        CheckState tSyn, tDel;
        this.GetSelectedItemsCheckState(out tSyn, out tDel);
        foreach (ListViewItem lvi in this._lvContacts.SelectedItems)
        {
            StateContact sc = lvi.Tag as StateContact;
            if (sc != null)
            {
                if (tDel == CheckState.Checked)
                {
                    if (sc.GotState(ID.DHS))
                    {
                        sc.ToggleDelete();
                    }
                }
                else if (!sc.GotState(ID.DHS))
                {
                    sc.ToggleDelete();
                }
            }
        }
        this.updateListViewItemsView(true);
    }

    /// <summary>
    /// Uses the same rule for sync: an all-synced selection is turned off, and a mixed or unsynced
    /// selection is turned fully on. Only the selected rows are redrawn.
    /// </summary>
    private void UA_SyncContextItem(object sender, EventArgs e)
    {
        //Resolve indeterminate states
        CheckState tSyn, tDel;
        this.GetSelectedItemsCheckState(out tSyn, out tDel);
        foreach (ListViewItem lvi in this._lvContacts.SelectedItems)
        {
            StateContact sc = lvi.Tag as StateContact;
            if (sc != null)
            {
                if (tSyn == CheckState.Checked)
                {
                    if (sc.GotState(ID.SYN))
                    {
                        sc.ToggleSync();
                    }
                }
                else if (!sc.GotState(ID.SYN))
                {
                    sc.ToggleSync();
                }
            }
        }
        //then, update
        this.updateListViewItemsView(true);
    }
    #endregion

    #region Select all & Select none & Invert

    /// <summary>
    /// Calls ToggleSync once on every row that lacks SYN, then redraws all rows. The finally block
    /// restores the cursor even if this throws.
    /// </summary>
    private void UA_SelectAll(object sender, EventArgs e)
    {
        try
        {
            this.Cursor = Cursors.WaitCursor;

            using (this._lvContacts.CheckboxHandling.LockAction(ListViewContacts.CheckStateHandling.Action.Action))
            {
                foreach (ListViewItem item in this._lvContacts.Items)
                {
                    StateContact sc = item.Tag as StateContact;
                    if (!sc.GotState(ID.SYN))
                    {
                        sc.ToggleSync();
                    }
                }
            }
            this.updateListViewItemsView(false);
        }
        finally
        {
            this.Cursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// Calls ToggleSync once on every row that has SYN, then redraws all rows.
    /// </summary>
    private void UA_SelectNone(object sender, EventArgs e)
    {
        try
        {
            this.Cursor = Cursors.WaitCursor;

            using (this._lvContacts.CheckboxHandling.LockAction(ListViewContacts.CheckStateHandling.Action.Action))
            {
                foreach (ListViewItem item in this._lvContacts.Items)
                {
                    StateContact sc = item.Tag as StateContact;
                    if (sc.GotState(ID.SYN))
                    {
                        sc.ToggleSync();
                    }
                }
            }
            this.updateListViewItemsView(false);
        }
        finally
        {
            this.Cursor = Cursors.Arrow;
        }
    }
    #endregion

    #region Keyboard handling

    private const int CTRL_A = 'A' - 64;
    private const int CTRL_I = 'I' - 64;
    private void _lvContacts_KeyPressed(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == CTRL_A) // Ctrl+A
        {
            e.Handled = true;
            foreach (ListViewItem item in this._lvContacts.Items)
            {
                item.Selected = true;
            }
        }
        if (e.KeyChar == '\t') // Ctrl+I
        {
            e.Handled = true;
            foreach (ListViewItem item in this._lvContacts.Items)
            {
                item.Selected = !item.Selected;
            }
        }
    }
    #endregion



    int colZeroWidth;
    /// <summary>
    /// Cancels the menu when nothing is selected. Otherwise the menu's check marks show the
    /// combined state of the selection, with Indeterminate for a mixed one.
    /// </summary>
    private void _cmContacts_Opening(object sender, CancelEventArgs e)
    {
        if (this._lvContacts.SelectedItems.Count == 0)
        {
            e.Cancel = true;
            return;
        }

        CheckState tSyn, tDel;
        this.GetSelectedItemsCheckState(out tSyn, out tDel);

        this._miSynchronize.CheckState = tSyn;
        this._miDeleteFromHs.CheckState = tDel;
    }



    #region DevelopementCode
    /// <summary>
    /// Shows the Normal field set in both panels; its button is hidden at run time.
    /// </summary>
    void btnDevAddRows_Click(object sender, EventArgs e)
    {
        this._detailsPc.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.Normal;
        this._detailsHs.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.Normal;
    }
    #endregion

    /// <summary>
    /// Only the PC panel is subscribed, and the handshake panel follows its changes. It reacts only
    /// to layouts of the PC panel itself or of its direct children.
    /// </summary>
    private void _detailsPc_Layout(object sender, LayoutEventArgs e)
    {
        Control ctrl = e.AffectedControl;
        if (ctrl == null || (ctrl != this._detailsPc && ctrl.Parent != this._detailsPc))
        {
            return;
        }
        if (e.AffectedProperty == "PreferredSize")
        {
            // The row of the master table holding both panels grows by the gap between preferred
            // and actual height. For example, a preferred height of 300 against an actual 251 adds
            // 49. A change that would make the row height negative is skipped.
            int PSHeight = ctrl.PreferredSize.Height - ctrl.Height;
            if (PSHeight != 0)
            {
                this.SuspendLayout();
                
                int ctrlRow = this.tlpMasterContainer.GetRow(this.tlpContactsControlContainer);
                float newHeight = this.tlpMasterContainer.RowStyles[ctrlRow].Height + PSHeight;
                if (newHeight >= 0)
                {
                    this.tlpMasterContainer.RowStyles[ctrlRow].Height = newHeight;
                }
                this.ResumeLayout();
            }
        }
        else if (e.AffectedProperty == "Bounds")
        {
            //Yes, this means "width changed".
            int newWidth = ctrl.Bounds.Width - ctrl.PreferredSize.Width;
            // A nonzero gap between the actual and the preferred width is passed to RefreshWidth
            // on both panels.
            if (newWidth != 0)
            {
                this._detailsHs.RefreshWidth(newWidth);
                this._detailsPc.RefreshWidth(newWidth);
            }
        }
    }

    /// <summary>
    /// Only raises the event; no state is written back to the contacts.
    /// </summary>
    private void _btnCancel_Click(object sender, EventArgs e)
    {
        this.NtCancel(this, EventArgs.Empty);
    }

    /// <summary>
    /// Each row's state is written to its contact before the event is raised, so subscribers see
    /// the updated actions. Rows without a StateContact are skipped.
    /// </summary>
    private void _btnSynchronize_Click(object sender, EventArgs e)
    {
        foreach (ListViewItem lvi in this._lvContacts.Items)
        {
            StateContact sc = lvi.Tag as StateContact;
            if (sc != null)
            {
                sc.Contact.SynchAction = ViewContactSynchPro.MapAdvancedSyncStateToContactWithMetaDataAction(sc.State);
            }
        }
        this.NtSynchronize(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shows the extended contact fields in both panels; its button is hidden at run time.
    /// </summary>
    private void btnDevRowsExt_Click(object sender, EventArgs e)
    {
        this._detailsPc.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.ExtendedContactFields;
        this._detailsHs.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.ExtendedContactFields;
    }
    /// <summary>
    /// Shows the multi-value contact fields in both panels; its button is hidden at run time.
    /// </summary>
    private void btnDevRowsMulti_Click(object sender, EventArgs e)
    {
        this._detailsPc.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.ContactMultiFields;
        this._detailsHs.ShowExtendedContactFields = ViewContact.VisibleFieldsSet.ContactMultiFields;
    }
}
}
