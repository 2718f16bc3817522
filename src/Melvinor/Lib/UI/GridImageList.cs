using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.Lib.UI
{
    /// <summary>
    /// A list of rows, each an icon and a text wrapped to the control's width. AutoresizeGrid fits the height to the
    /// rows; with GridAutoresize that happens again whenever rows are added or the width changes.
    /// </summary>
    public class GridImageList : UserControl
    {
        private const int ICON_COLUMN = 22;

        private readonly TableLayoutPanel _grid = new TableLayoutPanel();
        private bool _gridAutoresize;
        private int _fittedWidth;

        public GridImageList()
        {
            _grid.ColumnCount = 2;
            _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ICON_COLUMN));
            _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _grid.Dock = DockStyle.Fill;
            Controls.Add(_grid);
        }

        [DefaultValue(false)]
        public bool GridAutoresize
        {
            get { return _gridAutoresize; }
            set { _gridAutoresize = value; }
        }

        public void AddRow(Image icon, string text)
        {
            var pb = new PictureBox();
            pb.Image = icon;
            pb.Size = new Size(16, 16);
            pb.SizeMode = PictureBoxSizeMode.Zoom;
            pb.Margin = new Padding(3);

            var lb = new Label();
            lb.AutoSize = true;
            lb.Text = text;
            lb.Margin = new Padding(3);
            lb.MaximumSize = new Size(TextWidth, 0);

            _grid.RowCount = _grid.RowStyles.Count + 1;
            _grid.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _grid.Controls.Add(pb, 0, _grid.RowCount - 1);
            _grid.Controls.Add(lb, 1, _grid.RowCount - 1);

            if (_gridAutoresize)
                AutoresizeGrid();
        }

        /// <summary>Removes the rows.</summary>
        public void Clear()
        {
            _grid.Controls.Clear();
            _grid.RowStyles.Clear();
            _grid.RowCount = 0;
        }

        /// <summary>Sets the height to what the rows need at the present width.</summary>
        public void AutoresizeGrid()
        {
            foreach (Control c in _grid.Controls)
                if (c is Label)
                    c.MaximumSize = new Size(TextWidth, 0);
            _fittedWidth = Width;
            Height = _grid.GetPreferredSize(new Size(Width, 0)).Height + Padding.Vertical;
        }

        private int TextWidth
        {
            get { return Math.Max(1, Width - ICON_COLUMN - 8); }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_gridAutoresize && _grid.RowStyles.Count > 0 && Width != _fittedWidth)
                AutoresizeGrid();
        }
    }
}
