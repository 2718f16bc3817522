/*
 * Shows the files of one handset folder in a detail list and turns user actions into
 * CommandRequested events instead of acting on the handset itself. Update reads the folder's XML
 * from the handset's file system and parses it into entries. It then rebuilds the list through
 * ThreadUtils.InvokeContextSync, keeping each Entry in its row's Tag, and SelectedEntries and
 * FocusedEntry read those tags back. Context menu items, a finished name edit and a file drop each
 * build a CommandEventArgs and raise the event. The handler's Cancel flag is read back only for
 * renames, where it undoes the edit, and read-only entries are greyed and cannot be renamed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melvinor.Devices;
using Melvinor.Protocols.Obex.Druid;
using Melvinor.Threading;
using Melvinor.UI;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    /// <summary>
    /// One media folder of the handset in the file explorer: its files (name, type, size), a note line for a message
    /// from outside, and the commands on them (refresh, download, upload, paste, rename, delete, files dropped on it),
    /// which the explorer carries out when it gets them through CommandRequested.
    /// </summary>
    public class ViewFolder : UserControl, IHandsetContentView
    {
        #region commands

        public enum Command
        {
            Refresh,
            Download,
            Delete,
            Rename,
            Put,
            PutFromClipboard,
            PutFromDragDrop
        }

        public class CommandEventArgs : EventArgs
        {
            public CommandEventArgs(Command command, object parameter)
            {
                Command = command;
                CommandParameter = parameter;
            }

            public Command Command { get; private set; }

            /// <summary>Rename: the new name without extension; PutFromDragDrop: the dropped files.</summary>
            public object CommandParameter { get; private set; }

            /// <summary>Set by the handler when the command did not take place.</summary>
            public bool Cancel { get; set; }
        }

        /// <summary>
        /// The empty delegate lets Request raise the event without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler<CommandEventArgs> CommandRequested = delegate { };

        #endregion

        #region fields

        private readonly string _path;
        private readonly string _description;
        /// <summary>
        /// int.MaxValue means a new name of any length passes the check in AfterLabelEdit until the
        /// owner sets MaxFilenameLength.
        /// </summary>
        private int _maxFilenameLength = int.MaxValue;

        private Label _lblMessage;
        private ListView _lv;
        private ColumnHeader _colName;
        private ColumnHeader _colType;
        private ColumnHeader _colSize;
        private ContextMenuStrip _menu;

        #endregion

        public ViewFolder(string path, string description)
        {
            _path = path;
            _description = description;
            InitializeComponent();

            _colName.Text = CommonWording.UI_HE_NAME;
            _colType.Text = CommonWording.UI_HE_TYPE;
            _colSize.Text = CommonWording.UI_HE_SIZE;
            AddMenuItem(CommonWording.UI_G_REFRESH, Command.Refresh);
            AddMenuItem(CommonWording.UI_HE_DOWNLOAD, Command.Download);
            AddMenuItem(CommonWording.UI_HE_UPLOAD_FROM_HS, Command.Put);
            AddMenuItem(CommonWording.UI_HE_PASTE, Command.PutFromClipboard);
            _menu.Items.Add(CommonWording.UI_HE_RENAME, null, delegate { RenameSelectedFile(); });
            AddMenuItem(CommonWording.UI_G_DELETE, Command.Delete);
        }

        #region properties

        /// <summary>The folder on the handset, e.g. FolderPath.Ringtones.</summary>
        public string Path
        {
            get { return _path; }
        }

        public ViewFolderContent Content { get; set; }

        /// <summary>Set where the handset keeps its contacts' pictures in step with this folder.</summary>
        public bool FeatureClipSync { get; set; }

        /// <summary>The longest name (without extension) the handset takes for a file of this folder.</summary>
        public int MaxFilenameLength
        {
            get { return _maxFilenameLength; }
            set { _maxFilenameLength = value; }
        }

        public List<Entry> SelectedEntries
        {
            get
            {
                List<Entry> l = new List<Entry>();
                foreach (ListViewItem item in _lv.SelectedItems)
                    l.Add((Entry)item.Tag);
                return l;
            }
        }

        public Entry FocusedEntry
        {
            get
            {
                // Uses the focused row first, then the first selected row, and gives null when
                // there is neither; RenameSelectedFile picks its row the same way.
                ListViewItem item = _lv.FocusedItem ?? (_lv.SelectedItems.Count > 0 ? _lv.SelectedItems[0] : null);
                return item == null ? null : (Entry)item.Tag;
            }
        }

        #endregion

        #region actions

        public void SetCustomMessage(string text)
        {
            _lblMessage.Text = text;
            // The note strip takes space above the list only while it has text; null or empty
            // hides it.
            _lblMessage.Visible = !string.IsNullOrEmpty(text);
        }

        public void SelectAllFiles()
        {
            foreach (ListViewItem item in _lv.Items)
                item.Selected = true;
        }

        /// <summary>Starts editing the name of the focused file; the new name goes out as Command.Rename.</summary>
        public void RenameSelectedFile()
        {
            ListViewItem item = _lv.FocusedItem ?? (_lv.SelectedItems.Count > 0 ? _lv.SelectedItems[0] : null);
            if (item != null)
                item.BeginEdit();
        }

        #endregion

        #region IHandsetContentView

        public void Update(Handset h, bool live)
        {
            // Both the handset read and the XML parsing run before the delegate below, so only the
            // list rebuild goes through ThreadUtils.InvokeContextSync.
            EntryCollection entries = EntryCollection.FromXml(h.FileSystem.GetFolderXml(_path));
            ThreadUtils.InvokeContextSync(delegate
            {
                // BeginUpdate and EndUpdate keep the list from redrawing once per added row.
                _lv.BeginUpdate();
                _lv.Items.Clear();
                foreach (Entry e in entries)
                {
                    // The first column has the name without extension, which is also what a rename
                    // edits. The type is the upper-cased extension, empty when there is none. The
                    // size rounds up to whole kilobytes, at least 1: 0 bytes gives 1 kB, 1024
                    // gives 1 kB, and 1025 gives (1025+1023)/1024 = 2 kB.
                    ListViewItem item = new ListViewItem(new string[] {
                        System.IO.Path.GetFileNameWithoutExtension(e.Name),
                        System.IO.Path.GetExtension(e.Name).TrimStart('.').ToUpper(),
                        Math.Max(1, (e.Size + 1023) / 1024) + " kB" });
                    // SelectedEntries, FocusedEntry and BeforeLabelEdit cast this Tag back to the
                    // Entry.
                    item.Tag = e;
                    if (e.IsReadOnly)
                        item.ForeColor = SystemColors.GrayText;
                    _lv.Items.Add(item);
                }
                _lv.EndUpdate();
            });
        }

        public string Description
        {
            get { return _description; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Each plain menu item raises its command with no parameter; Rename is wired instead to
        /// start the in-place edit, so its name goes out through AfterLabelEdit.
        /// </summary>
        private void AddMenuItem(string text, Command command)
        {
            _menu.Items.Add(text, null, delegate { Request(command, null); });
        }

        /// <summary>
        /// Handlers run before this returns, so the caller sees any Cancel they set on the returned
        /// arguments.
        /// </summary>
        private CommandEventArgs Request(Command command, object parameter)
        {
            CommandEventArgs e = new CommandEventArgs(command, parameter);
            CommandRequested(this, e);
            return e;
        }

        private void _lv_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // A read-only entry's name cannot be edited at all, so no Rename command is raised for
            // it.
            e.CancelEdit = ((Entry)_lv.Items[e.Item].Tag).IsReadOnly;
        }

        private void _lv_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // e.Label is null when the edit ended without a change. An empty name, one longer than
            // MaxFilenameLength, or a rename the handler cancels restores the old label. The
            // length is checked before the command is raised, so the handler never sees an
            // over-long name.
            if (string.IsNullOrEmpty(e.Label) || e.Label.Length > _maxFilenameLength
                || Request(Command.Rename, e.Label).Cancel)
                e.CancelEdit = true;
        }

        private void _lv_KeyDown(object sender, KeyEventArgs e)
        {
            // Passes keys pressed in the list on to this control's own KeyDown, so its subscribers
            // get them too.
            OnKeyDown(e);
        }

        private void _lv_DragEnter(object sender, DragEventArgs e)
        {
            // Only file lists, such as files dragged from the shell, get the copy cursor; any
            // other data cannot be dropped.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void _lv_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // A drop without a file list, or with an empty one, raises nothing.
            if (files != null && files.Length > 0)
                Request(Command.PutFromDragDrop, files);
        }

        #endregion

        /// <summary>
        /// The list is added before the note label. WinForms docks the later-added label first, so
        /// it takes the top strip and the list fills the rest. HideSelection false keeps the
        /// selection visible while the context menu is open.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblMessage = new Label();
            this._lv = new ListView();
            this._colName = new ColumnHeader();
            this._colType = new ColumnHeader();
            this._colSize = new ColumnHeader();
            this._menu = new ContextMenuStrip();
            this.SuspendLayout();
            // 
            // _lblMessage
            // 
            this._lblMessage.AutoSize = false;
            this._lblMessage.BackColor = SystemColors.Info;
            this._lblMessage.Dock = DockStyle.Top;
            this._lblMessage.Name = "_lblMessage";
            this._lblMessage.Padding = new Padding(4);
            this._lblMessage.Size = new Size(400, 40);
            this._lblMessage.Visible = false;
            // 
            // _lv
            // 
            this._lv.AllowDrop = true;
            this._lv.Columns.AddRange(new ColumnHeader[] { this._colName, this._colType, this._colSize });
            this._lv.ContextMenuStrip = this._menu;
            this._lv.Dock = DockStyle.Fill;
            this._lv.FullRowSelect = true;
            this._lv.HideSelection = false;
            this._lv.LabelEdit = true;
            this._lv.Name = "_lv";
            this._lv.View = View.Details;
            this._lv.BeforeLabelEdit += new LabelEditEventHandler(this._lv_BeforeLabelEdit);
            this._lv.AfterLabelEdit += new LabelEditEventHandler(this._lv_AfterLabelEdit);
            this._lv.KeyDown += new KeyEventHandler(this._lv_KeyDown);
            this._lv.DragEnter += new DragEventHandler(this._lv_DragEnter);
            this._lv.DragDrop += new DragEventHandler(this._lv_DragDrop);
            // 
            // columns
            // 
            this._colName.Width = 220;
            this._colType.Width = 60;
            this._colSize.Width = 80;
            this._colSize.TextAlign = HorizontalAlignment.Right;
            // 
            // _menu
            // 
            this._menu.Name = "_menu";
            this._menu.Renderer = new MelvinorToolStripRenderer();
            // 
            // ViewFolder
            // 
            this.BackColor = Color.White;
            this.Controls.Add(this._lv);
            this.Controls.Add(this._lblMessage);
            this.Name = "ViewFolder";
            this.Size = new Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}
