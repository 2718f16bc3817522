/*
 * Browses a handset's file system as a tree and lets the user download, delete or upload files
 * through a context menu, double-click and drag-and-drop. Handlers first store the target path,
 * the file kind and the upload list in shared fields, then pass an action method to HandsetAction,
 * which runs it against the device with a progress view. FetchTree builds the nodes recursively
 * from folder XML and tags each node with its XML element, whose attributes are listed when the
 * node is selected. Downloads are written under c:\ with each slash replaced by an underscore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Melvinor;
using Melvinor.Devices;
using Melvinor.UI;
using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
    public class ViewFileSystem : UserControl, IHandsetContentView
    {
        public Structs.Device Device;

        private IContainer components;
        private TreeView _tree;
        private SplitContainer _split;
        private ListView _details;
        private ColumnHeader _colLabel;
        private ColumnHeader _colValue;
        private ContextMenuStrip _menu;
        private ToolStripMenuItem _miRefresh;
        private ToolStripMenuItem _miDownload;
        private ToolStripMenuItem _miDelete;

        /// <summary>
        /// The action is named "$" plus the method name of hah. After hah returns, the progress
        /// view is set to 100% and shows "$Done" as a success message and as its status.
        /// </summary>
        void HandsetAction(HandsetActionHandle hah)
        {
            ViewDeviceActions.DeviceAction(
                    this.FindForm(),
                    this.Device,
                    "$" + hah.Method.Name,
                    delegate(Handset h, IProgressView pv)
                    {
                        hah(h, pv.Progress);
                        pv.Progress.OnProgress(100);
                        pv.Progress.OnMessage("$Done", MessageType.Success, UserHelpContext.Empty);
                        pv.SetStatus("$Done");
                        return null;
                    }
                );
        }

        public ViewFileSystem()
        {
            InitializeComponent();
            _menu.Renderer = new MelvinorToolStripRenderer();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs mi inline on the UI thread. From another thread it is queued with BeginInvoke, so
        /// the caller does not wait for it to run.
        /// </summary>
        private void InvokeWithinUI(MethodInvoker mi)
        {
            if (InvokeRequired)
            {
                BeginInvoke(mi);
            }
            else
            {
                mi();
            }
        }

        /// <summary>
        /// Reads the whole tree from the root path "" before touching the control, then swaps it
        /// into _tree on the UI thread. The swap may be queued, so OnFinish can be reported before
        /// the tree appears.
        /// </summary>
        public void FetchTree(Handset hs,
                              IProgressNotification progress)
        {
            progress.OnProgress(0);
            TreeNode root = FetchTree(hs, "", progress);
            InvokeWithinUI(delegate
                               {
                                   _tree.Nodes.Clear();
                                   _tree.Nodes.Add(root);
                                   root.Expand();
                               });
            progress.OnFinish();
        }
        void ApplyForeColor(TreeNode nd, Color c)
        {
            nd.ForeColor = c;
            foreach (TreeNode n in nd.Nodes)
                ApplyForeColor(n, c);
        }

        /// <summary>
        /// The node label is the last '/'-separated segment of path, so "/a/b" gives "b" and ""
        /// gives "&lt;root&gt;". Each "folder" child recurses with path + "/" + name, so the whole
        /// subtree is read up front with one GetFolderXml call per folder. Other children become
        /// leaf nodes.
        /// </summary>
        public TreeNode FetchTree(Handset hs,
                                  String path,
                                  IProgressNotification progress)
        {
            progress.OnProgress(0);
            progress.OnMessage("$FetchTree[" + path + "]");
            var segs = path.Split('/');
            String label = segs.Length > 0 ? segs[segs.Length - 1] : "";
            if (String.IsNullOrEmpty(label))
                label = "<root>";
            var tn = new TreeNode(label);
            XmlDocument doc = hs.FileSystem.GetFolderXml(path);
            XmlElement root = doc.DocumentElement;
            foreach (XmlElement el in root.ChildNodes)
            {
                var eln = (el.Name == "folder") ?
                            FetchTree(hs, path + "/" + el.Attributes["name"].Value, progress) :
                            new TreeNode(el.Attributes["name"].Value);
                // RecognizeFileType reads the element kept in Tag, and _tree_AfterSelect lists its
                // attributes.
                eln.Tag = el;
                tn.Nodes.Add(eln);
            }
            return tn;
        }

        /// <summary>
        /// The first row is the node's FullPath with '\\' turned into '/', for example
        /// "&lt;root&gt;/a/b". One row follows for each attribute of the node's XML element. The
        /// root node has no Tag, so it shows only the path row.
        /// </summary>
        private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _details.Items.Clear();
            var li = new ListViewItem(
                        new[] { "{Path}", e.Node.FullPath.Replace('\\', '/') });
            _details.Items.Add(li);
            var el = e.Node.Tag as XmlElement;
            if(el!=null)
                foreach (XmlAttribute atr in el.Attributes)
                {
                    li = new ListViewItem(
                        new[] { atr.Name, (atr.Value != null ? atr.Value : "{null}") });
                    _details.Items.Add(li);
                }
        }

        enum GetFileContentType
        {
            File,
            Folder,
        }

        /// <summary>
        /// An untagged node, which is the root, or a "folder" element counts as Folder. Any other
        /// element counts as File.
        /// </summary>
        GetFileContentType RecognizeFileType(Object tag)
        {
            var el = tag as XmlElement;
            if(el == null || el.Name=="folder")
                return GetFileContentType.Folder;
            return GetFileContentType.File;
        }

        private void _tree_DoubleClick(object sender, EventArgs e)
        {
            var nd = _tree.SelectedNode;
            if (nd == null)
                return;
            // Drops the leading "<root>", so "<root>\a\b" becomes "/a/b" and the root itself
            // becomes "".
            _path = nd.FullPath.Replace('\\', '/').Substring("<root>".Length);
            _path_fileType = RecognizeFileType(nd.Tag);
            // GetFileContent takes its path and file kind from the fields, so both fields must be
            // set before this call.
            HandsetAction(GetFileContent);
        }

        public void GetFileContent(Handset hs,
                                    IProgressNotification progress)
        {
            GetFileContentByPath(hs, _path, progress);
        }

        public void PutFileContent(Handset hs,
                                    IProgressNotification progress)
        {
            // Uses the _path and _files_to_put that _tree_DragDrop stored.
            PutFileContentByPath(hs, _path, _files_to_put, progress);
        }

        /// <summary>
        /// Deletes whatever path is in _path; _miDelete_Click sets that field before calling.
        /// </summary>
        public void DeleteFile(Handset hs,
                                    IProgressNotification progress)
        {
            progress.OnProgress(0);
            progress.OnMessage("$Delete file:" + _path);
            hs.FileSystem.DelFile(_path);
            progress.OnFinish();
        }

        public void GetFileContentByPath(Handset hs,
                                    String path,
                                    IProgressNotification progress)
        {
            progress.OnProgress(0);
            progress.OnMessage("$Download file: " + path);

            Byte[] content=null;
            // The fetch is chosen by _path_fileType, not by path: files use GetFile with an empty
            // per-chunk callback, and folders use GetFolderRaw.
            switch (_path_fileType)
            {
                case GetFileContentType.File:
                    content = hs.FileSystem.GetFile(path,
                        delegate(int currentCount, int expectedTotal, byte[] data, object param)
                        {
                        }, null);
                    break;
                case GetFileContentType.Folder:
                    content = hs.FileSystem.GetFolderRaw(path);
                    break;
            }
            // For example, "/a/b.txt" becomes c:\_a_b.txt. Any existing file there is replaced,
            // and the new file stays empty when content is null.
            var fi = new FileInfo(@"c:\" + path.Replace('/', '_'));
            if (fi.Exists)
                fi.Delete();
            using (var os = fi.Create())
            {
                if(content!=null)
                    os.Write(content,0,content.Length);
            }
            progress.OnFinish();
        }

        public void PutFileContentByPath(Handset hs,
                                    String path,
                                    string[] files,
                                    IProgressNotification progress)
        {
            progress.OnProgress(0);
            foreach (var file_to_put in files)
            {
                var fi = new FileInfo(file_to_put);
                // Each local file keeps its own name inside the target folder: C:\x\photo.jpg
                // dropped on "/a" goes to "/a/photo.jpg".
                var path_to_put = path + "/" + fi.Name;
                progress.OnMessage("$Upload file: " + path_to_put);
                var b = File.ReadAllBytes(fi.FullName);
                var sw = Stopwatch.StartNew();
                hs.FileSystem.PutFile(path_to_put, b,
                        delegate(int currentCount, int expectedTotal, byte[] data, object param)
                        {
                        }, null);
                sw.Stop();
                // The rate is bytes*1000/(ms*1024), with ms raised to at least 1. For example,
                // 2048000 bytes in 1000 ms gives 2000 kB/s.
                progress.OnMessage(string.Format("$Stats: {0}, {1}kB/s", 
                        sw.Elapsed,b.Length*1000/(Math.Max(1L, sw.ElapsedMilliseconds)*1024)));
            }
            progress.OnFinish();
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resolves to the two-argument FetchTree, which matches HandsetActionHandle.
            HandsetAction(FetchTree);
        }

        private void _miDownload_Click(object sender, EventArgs e)
        {
            // Download shares the double-click path, so both use the same path and file-kind
            // logic.
            _tree_DoubleClick(sender, e);
        }

        private void _miDelete_Click(object sender, EventArgs e)
        {
            var nd = _tree.SelectedNode;
            if (nd == null)
                return;
            // Only _path is set here; _path_fileType keeps its earlier value.
            _path = nd.FullPath.Replace('\\', '/').Substring("<root>".Length);
            HandsetAction(DeleteFile);
        }

        private void _tree_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any drag on entry; _tree_DragDrop then ignores data that carries no file
            // list.
            e.Effect = DragDropEffects.All;
        }

        private void _tree_DragOver(object sender, DragEventArgs e)
        {
            // The drag position is in screen coordinates and is converted to tree coordinates
            // before the hit test. The node under the cursor becomes selected, and _tree_DragDrop
            // uses that selection as the drop target.
            var pt = _tree.PointToClient(new Point(e.X, e.Y));
            var hit = _tree.HitTest(pt);
            var nd = hit.Node;
            if (nd != null)
            {
                _tree.SelectedNode = nd;
                nd.Expand();
            }
        }

        public delegate void HandsetActionHandle(Handset hs, IProgressNotification progress);

        /// <summary>
        /// State shared between the UI handlers and the action methods that HandsetAction runs;
        /// each handler sets it just before starting an action.
        /// </summary>
        private GetFileContentType _path_fileType;
        private String _path = "";
        private string[] _files_to_put = new string[]{};

        private void _tree_DragDrop(object sender, DragEventArgs e)
        {
            var files = e.Data.GetData(DataFormats.FileDrop) as String[];
            if(files==null || files.Length==0)
                return;
            var tn = _tree.SelectedNode;
            var type = RecognizeFileType(tn.Tag);
            // Drops onto a file node do nothing; only folders, including the root, receive
            // uploads.
            if(type==GetFileContentType.Folder)
            {
                _path = tn.FullPath.Replace('\\', '/').Substring("<root>".Length);
                _files_to_put = files;
                HandsetAction(PutFileContent);
            }
        }

        /// <summary>
        /// Reloads the tree directly with a DummyProgress instead of going through HandsetAction
        /// and its progress view.
        /// </summary>
        public void Update(Handset h, bool live)
        {
            FetchTree(h, new DummyProgress());
        }

        public string Description
        {
            get { return "$FileSystem"; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this._tree = new TreeView();
            this._menu = new ContextMenuStrip(this.components);
            this._miRefresh = new ToolStripMenuItem();
            this._miDownload = new ToolStripMenuItem();
            this._miDelete = new ToolStripMenuItem();
            this._split = new SplitContainer();
            this._details = new ListView();
            this._colLabel = new ColumnHeader();
            this._colValue = new ColumnHeader();
            ToolStripSeparator toolStripMenuItem1 = new ToolStripSeparator();
            this._menu.SuspendLayout();
            this._split.Panel1.SuspendLayout();
            this._split.Panel2.SuspendLayout();
            this._split.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(229, 6);
            // 
            // _tree
            // 
            this._tree.AllowDrop = true;
            this._tree.ContextMenuStrip = this._menu;
            this._tree.Dock = DockStyle.Fill;
            this._tree.HideSelection = false;
            this._tree.Location = new Point(0, 0);
            this._tree.Name = "_tree";
            this._tree.Size = new Size(505, 231);
            this._tree.TabIndex = 0;
            this._tree.DragDrop += new DragEventHandler(this._tree_DragDrop);
            this._tree.DragOver += new DragEventHandler(this._tree_DragOver);
            this._tree.DoubleClick += new EventHandler(this._tree_DoubleClick);
            this._tree.AfterSelect += new TreeViewEventHandler(this._tree_AfterSelect);
            this._tree.DragEnter += new DragEventHandler(this._tree_DragEnter);
            // 
            // _menu
            // 
            this._menu.Items.AddRange(new ToolStripItem[] {
                this._miRefresh,
                toolStripMenuItem1,
                this._miDownload,
                this._miDelete});
            this._menu.Name = "_menu";
            this._menu.Size = new Size(233, 76);
            // 
            // _miRefresh
            // 
            this._miRefresh.Name = "_miRefresh";
            this._miRefresh.Size = new Size(232, 22);
            this._miRefresh.Text = "?Refresh";
            this._miRefresh.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // _miDownload
            // 
            this._miDownload.Name = "_miDownload";
            this._miDownload.Size = new Size(232, 22);
            this._miDownload.Text = "?Transfer selected to PC to c:\\";
            this._miDownload.Click += new EventHandler(this._miDownload_Click);
            // 
            // _miDelete
            // 
            this._miDelete.Name = "_miDelete";
            this._miDelete.Size = new Size(232, 22);
            this._miDelete.Text = "?Delete selected";
            this._miDelete.Click += new EventHandler(this._miDelete_Click);
            // 
            // _split
            // 
            this._split.Dock = DockStyle.Fill;
            this._split.Location = new Point(0, 0);
            this._split.Name = "_split";
            this._split.Orientation = Orientation.Horizontal;
            this._split.Panel1.Controls.Add(this._tree);
            this._split.Panel2.Controls.Add(this._details);
            this._split.Size = new Size(505, 473);
            this._split.SplitterDistance = 231;
            this._split.TabIndex = 1;
            // 
            // _details
            // 
            this._details.Columns.AddRange(new ColumnHeader[] {
                this._colLabel,
                this._colValue});
            this._details.Dock = DockStyle.Fill;
            this._details.GridLines = true;
            this._details.Location = new Point(0, 0);
            this._details.Name = "_details";
            this._details.Size = new Size(505, 238);
            this._details.TabIndex = 0;
            this._details.UseCompatibleStateImageBehavior = false;
            this._details.View = View.Details;
            // 
            // _colLabel
            // 
            this._colLabel.Text = "?Label";
            this._colLabel.Width = 124;
            // 
            // _colValue
            // 
            this._colValue.Text = "?Value";
            this._colValue.Width = 656;
            // 
            // FileSystemView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._split);
            this.Name = "FileSystemView";
            this.Size = new Size(505, 473);
            this._menu.ResumeLayout(false);
            this._split.Panel1.ResumeLayout(false);
            this._split.Panel2.ResumeLayout(false);
            this._split.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
