using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.UI;
using ZALRIRO.Structs;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The devices as tiles: thumbs (small, in rows) or shorts (wide, with the details), switched by the buttons at
    /// the top when more than one view is allowed. Tiles the owner adds to Thumbs and Shorts come first (e.g. "add a
    /// device"); then one tile per device. A click on a device's tile or its remove button is passed on.
    /// </summary>
    public class ViewDevices : MelvinorControl
    {
        [Flags]
        public enum View
        {
            None = 0,
            Thumb = 1,
            Short = 2,
            Details = 4,
            Groups = 8
        }

        public class DeviceEventArgs : EventArgs
        {
            public readonly Device Device;

            public DeviceEventArgs(Device d)
            {
                Device = d;
            }
        }

        #region fields

        private const int GAP = 6;

        private readonly List<TileItem> _thumbs = new List<TileItem>();
        private readonly List<TileItem> _shorts = new List<TileItem>();
        private readonly List<TileDevice[]> _items = new List<TileDevice[]>(); // per device: thumb, short
        private readonly Panel _pnTiles = new Panel();
        private readonly ToolStrip _tsViews = new ToolStrip();
        private View _currentView = View.Thumb;
        private View _allowedView = View.Thumb | View.Short;
        private Color _borderColor = Color.Gray;
        private int _updateLock;

        #endregion

        public ViewDevices()
        {
            _pnTiles.AutoScroll = true;
            _pnTiles.Dock = DockStyle.Fill;
            _pnTiles.Resize += delegate { LayoutTiles(); };

            _tsViews.Dock = DockStyle.Top;
            _tsViews.GripStyle = ToolStripGripStyle.Hidden;
            _tsViews.RenderMode = ToolStripRenderMode.System;
            AddViewButton(View.Thumb, Resources.tb_thumbs);
            AddViewButton(View.Short, Resources.tb_compacts);

            Controls.Add(_pnTiles);
            Controls.Add(_tsViews);
            Padding = new Padding(1);
            UpdateViewButtons();
        }

        #region events

        public event EventHandler<DeviceEventArgs> NtDeviceSelected = delegate { };
        public event EventHandler<DeviceEventArgs> NtDeviceRemoveRequest = delegate { };
        public event EventHandler NtViewChanged = delegate { };

        #endregion

        #region properties

        /// <summary>Tiles shown before the devices' in the thumb view.</summary>
        [Browsable(false)]
        public List<TileItem> Thumbs
        {
            get { return _thumbs; }
        }

        /// <summary>Tiles shown before the devices' in the short view.</summary>
        [Browsable(false)]
        public List<TileItem> Shorts
        {
            get { return _shorts; }
        }

        private TileDeviceThumb.UiElem _uiThumbConf = TileDeviceThumb.UiElem._All;

        /// <summary>What the devices' thumbs show besides picture and name.</summary>
        [Browsable(false)]
        public TileDeviceThumb.UiElem UiThumbConf
        {
            get { return _uiThumbConf; }
            set { _uiThumbConf = value; }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// The views the user may switch between, of those that have tiles (thumbs and shorts); with fewer than two
        /// there is nothing to switch.
        /// </summary>
        [DefaultValue(View.Thumb | View.Short)]
        public View AllowedView
        {
            get { return _allowedView; }
            set { _allowedView = value; UpdateViewButtons(); }
        }

        [DefaultValue(View.Thumb)]
        public View CurrentView
        {
            get { return _currentView; }
            set
            {
                if (_currentView == value)
                    return;
                _currentView = value;
                UpdateViewButtons();
                UpdateView();
                NtViewChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region items

        /// <summary>Drops all tiles, the owner's too.</summary>
        public void Clear()
        {
            var all = new List<TileItem>(_thumbs);
            all.AddRange(_shorts);
            foreach (TileDevice[] item in _items)
                all.AddRange(item);
            _thumbs.Clear();
            _shorts.Clear();
            _items.Clear();
            _pnTiles.Controls.Clear();
            foreach (TileItem t in all)
                DisposeLater(t);
        }

        public void BeginUpdate()
        {
            _updateLock++;
        }

        public void EndUpdate()
        {
            if (_updateLock > 0)
                _updateLock--;
            UpdateView();
        }

        public void UpdateWithCollection(IEnumerable<Device> devices)
        {
            BeginUpdate();
            foreach (Device d in devices)
                UpdateWithItem(d);
            EndUpdate();
        }

        public void UpdateWithItem(Device d)
        {
            UpdateWithItem(d, true);
        }

        /// <summary>
        /// Adds the device's tiles, or renews them when the device is shown already; inactive tiles only show it.
        /// </summary>
        public void UpdateWithItem(Device d, bool active)
        {
            if (d == null)
                return;
            TileDevice[] item = CreateTiles(d, active);
            int i = IndexOf(d);
            if (i < 0)
            {
                _items.Add(item);
            }
            else
            {
                DisposeTiles(_items[i]);
                _items[i] = item;
            }
            if (_updateLock == 0)
                UpdateView();
        }

        public void RemoveItem(Device d)
        {
            int i = IndexOf(d);
            if (i < 0)
                return;
            DisposeTiles(_items[i]);
            _items.RemoveAt(i);
            UpdateView();
        }

        /// <summary>
        /// Where the device is shown: as the same object, or with the same serial number where it has one (unpaired
        /// devices have none); -1 if not.
        /// </summary>
        private int IndexOf(Device d)
        {
            return _items.FindIndex(item => ReferenceEquals(item[0].Device, d)
                || (!string.IsNullOrEmpty(d.SerialNumber) && d.Equals(item[0].Device)));
        }

        private TileDevice[] CreateTiles(Device d, bool active)
        {
            var thumb = new TileDeviceThumb(d, _uiThumbConf);
            var sh = new TileDeviceShort(d);
            if (active)
            {
                foreach (TileItem t in new TileItem[] { thumb, sh })
                {
                    t.NtItemSelected += delegate { NtDeviceSelected(this, new DeviceEventArgs(d)); };
                    t.NtItemRemoveRequest += delegate { NtDeviceRemoveRequest(this, new DeviceEventArgs(d)); };
                }
            }
            else
            {
                thumb.Active = false;
                sh.IsUseThisDeviceButtonVisible = false;
            }
            return new TileDevice[] { thumb, sh };
        }

        private void DisposeTiles(TileDevice[] item)
        {
            foreach (TileItem t in item)
            {
                _pnTiles.Controls.Remove(t);
                DisposeLater(t);
            }
        }

        /// <summary>Disposes a tile once the event that dropped it (maybe its own click) is through.</summary>
        private void DisposeLater(TileItem t)
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(t.Dispose));
            else
                t.Dispose();
        }

        #endregion

        #region view

        /// <summary>Shows the tiles of the current view.</summary>
        public void UpdateView()
        {
            List<TileItem> tiles = CurrentTiles();
            _pnTiles.SuspendLayout();
            var shown = new List<Control>();
            foreach (Control c in _pnTiles.Controls)
                shown.Add(c);
            foreach (Control c in shown)
                if (!tiles.Contains(c as TileItem))
                    _pnTiles.Controls.Remove(c);
            foreach (TileItem t in tiles)
                if (!_pnTiles.Controls.Contains(t))
                    _pnTiles.Controls.Add(t);
            _pnTiles.ResumeLayout(false);
            LayoutTiles();
        }

        /// <summary>The owner's tiles, then the devices', of the current view.</summary>
        private List<TileItem> CurrentTiles()
        {
            int kind = _currentView == View.Short ? 1 : 0;
            var tiles = new List<TileItem>(kind == 1 ? _shorts : _thumbs);
            foreach (TileDevice[] item in _items)
                tiles.Add(item[kind]);
            return tiles;
        }

        /// <summary>Puts the tiles in rows, as many to a row as the width takes, in the order they were given.</summary>
        private void LayoutTiles()
        {
            List<TileItem> tiles = CurrentTiles();
            int width = _pnTiles.ClientSize.Width - GAP;
            Point p = new Point(GAP, GAP);
            int rowHeight = 0;
            foreach (TileItem t in tiles)
            {
                if (p.X > GAP && p.X + t.Width > width)
                {
                    p = new Point(GAP, p.Y + rowHeight + GAP);
                    rowHeight = 0;
                }
                Point target = new Point(p.X + _pnTiles.AutoScrollPosition.X, p.Y + _pnTiles.AutoScrollPosition.Y);
                IFloatingControl fc = t as IFloatingControl;
                if (fc != null)
                    fc.Target = target;
                else
                    t.Location = target;
                p.X += t.Width + GAP;
                rowHeight = Math.Max(rowHeight, t.Height);
            }
        }

        private void AddViewButton(View v, Image img)
        {
            var b = new ToolStripButton(img);
            b.Alignment = ToolStripItemAlignment.Right;
            b.DisplayStyle = ToolStripItemDisplayStyle.Image;
            b.Tag = v;
            b.Click += delegate { CurrentView = v; };
            _tsViews.Items.Add(b);
        }

        private void UpdateViewButtons()
        {
            int offered = 0;
            foreach (ToolStripButton b in _tsViews.Items)
            {
                View v = (View)b.Tag;
                b.Available = (_allowedView & v) == v;
                b.Checked = v == _currentView;
                if (b.Available)
                    offered++;
            }
            _tsViews.Visible = offered > 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen p = new Pen(_borderColor))
                e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }

        #endregion
    }
}
