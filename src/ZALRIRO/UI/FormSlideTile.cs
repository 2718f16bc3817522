/*
 * Runs a sliding-tile puzzle over product pictures. The form cycles through four product names,
 * loads each picture and passes it with a grid size to the nested ViewSlideTile. The view cuts a
 * square copy of the picture into tiles, shuffles them and moves them on click. It keeps the board
 * as a grid of tile indices with -1 for the gap, and relies on each tile control sitting at the
 * Controls index equal to its tile index. When the board is solved, the view shows the whole
 * picture; clicking it raises NtFinished, and the form starts the next, larger game.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    public partial class FormSlideTile : ObleniaForm
    {
        /// <summary>
        /// Index of the next product to play; it wraps to 0 after the last one.
        /// </summary>
        int cproduct = 0;
        String[] products = new string[] { "SL78H", "S79H", "SL400H", "SL910H" };
        /// <summary>
        /// Per-product crop mode passed to the view as min: false letterboxes the picture, true
        /// crops it to a centred square.
        /// </summary>
        bool[] kind = new bool[4] { false, false, false, false };

        /// <summary>
        /// Grid side for the next game. It grows by one per game, so the four products play at 2,
        /// 3, 4 and 5 and then start again at 2.
        /// </summary>
        int level = 2;

        ViewSlideTile _view = new ViewSlideTile();

        public FormSlideTile()
        {
            InitializeComponent();
            _view.Dock = DockStyle.Fill;

            // Each finished game at once begins the next one.
            _view.NtFinished += delegate(object sender, EventArgs e)
            {
                NewGame();
            };

            _pnMaster.Controls.Add(_view);

            NewGame();

        }
        void NewGame()
        {
            // After the fourth game cproduct is 4, so both counters reset before the array is
            // indexed.
            if (cproduct >= products.Length) { level = 2; cproduct = 0; }

            String prd = products[cproduct];

            // The view takes ownership of this bitmap and disposes it when the next game begins.
            Bitmap bmp = new Bitmap(Products.GetProductPicture(prd, Products.PictureKind.Compact));

            _view.NewGame(bmp, level, kind[cproduct]);

            cproduct++;
            level++;
        }

        class ViewSlideTile : UserControl
        {
            /// <summary>
            /// Translucent black for the eight offset copies of each tile number, which together
            /// form an outline.
            /// </summary>
            static Brush brOutline = new SolidBrush(Color.FromArgb(39, 0, 0, 0));
            static Brush brInside = new SolidBrush(Color.FromArgb(255, 255, 196, 128));
            static Brush brInsideBad = new SolidBrush(Color.FromArgb(255, 255, 0, 0));
            /// <summary>
            /// Fixed seed: shuffles follow the same random sequence on each run of the program.
            /// </summary>
            static Random rnd = new Random(0);

            Bitmap bmpOrg;
            /// <summary>
            /// Square copy of the picture, sd pixels on each side, that the tiles are cut from.
            /// </summary>
            Bitmap bmpSqr;
            int sd;
            /// <summary>
            /// Moves counted since the game started, including clicks that move nothing.
            /// </summary>
            int cnt;
            public int Level = 2;
            /// <summary>
            /// table[x, y] holds the tile index at column x, row y, or -1 for the gap.
            /// </summary>
            int[,] table;
            bool _min;

            public event EventHandler NtFinished = delegate { };

            public ViewSlideTile()
            {
                // Repositions the tiles whenever the view resizes; UpdateTileLocation returns
                // early before the first game.
                SizeChanged += delegate(object sender, EventArgs e)
                {
                    UpdateTileLocation();
                };
            }

            public void NewGame(Bitmap bmp, int level, bool min)
            {
                Level = level;
                _min = min;

                // The previous picture is disposed here, so the caller must not use a bitmap it
                // passed in after starting another game.
                if (bmpOrg != null) bmpOrg.Dispose();
                bmpOrg = bmp;
                cnt = 0;

                // min takes the shorter side and crops; otherwise the longer side is used and the
                // picture is padded. For a 200x300 picture, min gives sd 200 and copies from y 50;
                // otherwise sd is 300 and the picture is drawn at x 50 on white.
                sd = min ? Math.Min(bmpOrg.Width, bmpOrg.Height) : Math.Max(bmpOrg.Width, bmpOrg.Height);

                if (bmpSqr != null) bmpSqr.Dispose();
                bmpSqr = new Bitmap(sd, sd);

                using (Graphics gr = Graphics.FromImage(bmpSqr))
                {
                    gr.Clear(Color.White);
                    if (min)
                    {
                        Rectangle rcDst = new Rectangle(0, 0, sd, sd);
                        Rectangle rcSrc = new Rectangle((bmpOrg.Width - sd) / 2, (bmpOrg.Height - sd) / 2, sd, sd);
                        gr.DrawImage(bmpOrg, rcDst, rcSrc, GraphicsUnit.Pixel);
                    }
                    else
                    {
                        Rectangle rcDst = new Rectangle((sd - bmpOrg.Width) / 2, (sd - bmpOrg.Height) / 2, bmpOrg.Width, bmpOrg.Height);
                        Rectangle rcSrc = new Rectangle(0, 0, bmpOrg.Width, bmpOrg.Height);
                        gr.DrawImage(bmpOrg, rcDst, rcSrc, GraphicsUnit.Pixel);
                    }
                }

                // Solved layout: tile n sits at column n % Level, row n / Level, and the
                // bottom-right cell is the gap. For Level 3, tiles 0 to 7 fill the grid and [2,2]
                // is -1.
                table = new int[Level, Level];
                for (int y = 0, n = 0; y < Level; y++)
                {
                    for (int x = 0; x < Level; x++, n++)
                        table[x, y] = n;
                }
                table[Level - 1, Level - 1] = -1;

                // The controls are copied first, because disposing a child control removes it from
                // Controls.
                Control[] old = new Control[Controls.Count];
                Controls.CopyTo(old, 0);
                foreach (Control oc in old) oc.Dispose();
                Controls.Clear();

                // Source cell size in bmpSqr; integer division can leave a few unused pixels at
                // the right and bottom edges.
                int hd = sd / Level;

                for (int y = 0, n = 0; y < Level; y++)
                {
                    for (int x = 0; x < Level; x++, n++)
                    {
                        if (table[x, y] == -1) continue;

                        TileControl tc = new TileControl();
                        // Parked off-screen until UpdateTileLocation places it.
                        tc.Location = new Point(-500, -500);
                        // Controls are added in n order with the gap skipped, so Controls[n] is
                        // tile n, which UpdateTileLocation depends on.
                        Controls.Add(tc);
                        tc.Cursor = Cursors.Hand;
                        tc.BorderStyle = BorderStyle.FixedSingle;
                        tc.Tag = new Tile(n, x, y);

                        tc.SizeChanged += delegate(object o, EventArgs args)
                        {
                            (o as Control).Refresh();
                        };

                        tc.Paint += delegate(object o, PaintEventArgs pea)
                        {
                            Control ctl = o as Control;
                            Tile tile = ctl.Tag as Tile;
                            Graphics g = pea.Graphics;

                            Rectangle rcTile = ctl.ClientRectangle;
                            // A tile always shows its home cell of the picture, wherever it
                            // currently sits.
                            Rectangle rcPart = new Rectangle(tile.Home.X * hd, tile.Home.Y * hd, hd, hd);
                            g.DrawImage(bmpSqr, rcTile, rcPart, GraphicsUnit.Pixel);

                            StringFormat sf = new StringFormat();
                            sf.Alignment = StringAlignment.Center;
                            sf.LineAlignment = StringAlignment.Center;

                            string txt = (tile.Index + 1).ToString();
                            float size = 40f;

                            while (true)
                            {
                                using (Font fnt = new Font("Tahoma", size, FontStyle.Bold))
                                {
                                    // Starts at 40 points and shrinks by 1.5 while the number is
                                    // wider than the tile minus 5 pixels. Once the size is at most
                                    // 10 the number is drawn anyway; 40 reaches 10 after 20 steps.
                                    if (size > 10f && g.MeasureString(txt, fnt).Width > ctl.Width - 5)
                                    {
                                        size -= 1.5f;
                                        continue;
                                    }

                                    g.CompositingQuality = CompositingQuality.HighQuality;
                                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                    g.TextRenderingHint = TextRenderingHint.AntiAlias;

                                    float d = 1f;
                                    // Draws the number at the eight one-pixel offsets around the
                                    // centre to form an outline.
                                    for (int dx = -1; dx <= 1; dx++)
                                    {
                                        for (int dy = -1; dy <= 1; dy++)
                                        {
                                            if (dx != 0 || dy != 0)
                                            {
                                                RectangleF rcShadow = new RectangleF(dx * d, dy * d, ctl.Width + dx * d, ctl.Height + dy * d);
                                                g.DrawString(txt, fnt, brOutline, rcShadow, sf);
                                            }
                                        }
                                    }

                                    RectangleF rcText = new RectangleF(0f, 0f, ctl.Width, ctl.Height);
                                    // Red marks a tile whose current slot differs from its index;
                                    // UpdateTileLocation sets Slot.
                                    g.DrawString(txt, fnt, tile.Index == tile.Slot ? brInside : brInsideBad, rcText, sf);
                                }
                                break;
                            }
                        };

                        tc.Click += delegate(object sender, EventArgs args)
                        {
                            cnt++;
                            // Text here is the view's own Text, not the form caption.
                            Text = "Moves: " + cnt;

                            // HandleTile moves the tile only if it shares a row or column with the
                            // gap, and returns true when every tile is home.
                            if (HandleTile(((sender as Control).Tag as Tile).Index))
                            {
                                // The solved board is replaced by a single control that paints the
                                // whole square picture.
                                Control[] tiles = new Control[Controls.Count];
                                Controls.CopyTo(tiles, 0);
                                foreach (Control t in tiles) t.Dispose();
                                Controls.Clear();

                                TileControl full = new TileControl();
                                full.BorderStyle = BorderStyle.FixedSingle;
                                full.Cursor = Cursors.Hand;
                                full.Paint += delegate(object o, PaintEventArgs pea)
                                {
                                    pea.Graphics.DrawImage(bmpSqr, 0, 0, (o as Control).Width, (o as Control).Height);
                                };
                                // Clicking the finished picture raises NtFinished; the form
                                // answers by starting the next game.
                                full.Click += delegate(object o, EventArgs ea)
                                {
                                    NtFinished(this, EventArgs.Empty);
                                };

                                // Uses the same geometry as UpdateTileLocation, so the picture
                                // covers exactly the board area.
                                int m = Math.Min(Width, Height);
                                int ts = (m - 100) / Level;
                                int left = (Width - (ts + 1) * Level) / 2;
                                int top = (Height - (ts + 1) * Level) / 2;

                                full.Size = new Size((ts + 1) * Level, (ts + 1) * Level);
                                full.Location = new Point(left, top);
                                Controls.Add(full);
                                return;
                            }
                            Refresh();
                        };
                    }
                }

                // Makes 100 random moves, or only 1 if Ctrl is held when the game starts. The loop
                // after it keeps moving until the board is not solved.
                int count = Control.ModifierKeys == Keys.Control ? 1 : 100;
                for (int k = 0; k < count; k++) Shuffle();
                while (OrderAchieved) Shuffle();

                UpdateTileLocation();
                Refresh();
            }

            /// <summary>
            /// Places each tile by its cell. The board side is the smaller view side minus 100,
            /// split into Level tiles with 1-pixel gaps and centred. For a 614x458 view with Level
            /// 3, ts is 119, the board is 360 pixels, left is 127 and top is 49.
            /// </summary>
            void UpdateTileLocation()
            {
                if (table == null) return;

                int m = Math.Min(Width, Height);
                int ts = (m - 100) / Level;
                int left = (Width - (ts + 1) * Level) / 2;
                int top = (Height - (ts + 1) * Level) / 2;

                for (int y = 0, n = 0; y < Level; y++)
                {
                    for (int x = 0; x < Level; x++, n++)
                    {
                        int idx = table[x, y];
                        // The Controls.Count check covers the solved state, when Controls holds
                        // only the full picture at index 0.
                        if (idx != -1 && Controls.Count > idx)
                        {
                            Control c = Controls[idx];
                            if (c.Tag is Tile)
                            {
                                c.Size = new Size(ts, ts);
                                // Slot then records the linear cell; the paint handler uses it for
                                // colouring.
                                c.Location = new Point(x * (ts + 1) + left, y * (ts + 1) + top);
                                (c.Tag as Tile).Slot = n;
                            }
                            else
                            {
                                // Only the full-picture control lands here, through the cell
                                // holding 0, and it is sized to the whole board.
                                c.Size = new Size((ts + 1) * Level, (ts + 1) * Level);
                                c.Location = new Point(left, top);
                            }
                        }
                    }
                }
            }

            void Shuffle()
            {
                // Picks a random tile index from 0 to Level*Level-2. Tiles not in line with the
                // gap do not move, so some calls change nothing.
                HandleTile(rnd.Next() % (Level * Level - 1));
            }

            bool OrderAchieved
            {
                get
                {
                    for (int y = 0, n = 0; y < Level; y++)
                    {
                        for (int x = 0; x < Level; x++, n++)
                        {
                            int idx = table[x, y];
                            // Solved when every non-gap cell holds its own linear index; the gap
                            // is then necessarily the last cell.
                            if (idx != -1 && idx != n) return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// Searches linearly for tile i, moves it and lays the board out again; returns false
            /// if i is not on the board.
            /// </summary>
            bool HandleTile(int i)
            {
                for (int y = 0; y < Level; y++)
                {
                    for (int x = 0; x < Level; x++)
                    {
                        if (table[x, y] == i)
                        {
                            HandleTile(x, y);
                            UpdateTileLocation();
                            return OrderAchieved;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// The row takes priority: if the gap is in the tile's row v the row shifts, otherwise
            /// column u is searched. If neither holds the gap, nothing moves.
            /// </summary>
            void HandleTile(int u, int v)
            {
                for (int x = 0; x < Level; x++)
                {
                    if (table[x, v] == -1) { ShiftRow(u, v, x); return; }
                }
                for (int y = 0; y < Level; y++)
                {
                    if (table[u, y] == -1) { ShiftCol(u, v, y); return; }
                }
            }

            /// <summary>
            /// Shifts cells from the gap at p toward the tile, leaving the gap where the tile was.
            /// For row [5, 6, -1] with the tile at x 0 and p 2, step is -1, 6 and then 5 are copied
            /// rightward, and the row ends as [-1, 5, 6].
            /// </summary>
            void ShiftRow(int x, int y, int p)
            {
                int step = p > x ? -1 : 1;
                while (p != x)
                {
                    table[p, y] = table[p + step, y];
                    p += step;
                }
                table[p, y] = -1;
            }

            /// <summary>
            /// Same as ShiftRow, along column x with the gap at row p.
            /// </summary>
            void ShiftCol(int x, int y, int p)
            {
                int step = p > y ? -1 : 1;
                while (p != y)
                {
                    table[x, p] = table[x, p + step];
                    p += step;
                }
                table[x, p] = -1;
            }

            /// <summary>
            /// Home is the tile's solved cell and its source cell in the picture; Index is its
            /// number; Slot is its current linear cell, -1 until first laid out.
            /// </summary>
            class Tile
            {
                public Point Home;
                public int Index;
                public int Slot = -1;

                public Tile(int index, int x, int y)
                {
                    Index = index;
                    Home = new Point(x, y);
                }
            }

            class TileControl : UserControl
            {
                public TileControl()
                {
                    // Double buffering keeps repaints during resize and moves from flickering.
                    DoubleBuffered = true;
                }
            }
        }
    }
}
