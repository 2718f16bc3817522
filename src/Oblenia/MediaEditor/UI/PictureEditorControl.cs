/*
 * Shows a bitmap scaled into a centred frame and lets the user draw, move and resize a rectangular
 * selection on it, optionally locked to the aspect of PictureEditorSettings.PictureSize. The
 * selection _area is held in picture pixels. PictureToClient and ClientToPicture convert between
 * picture pixels and client pixels using the frame, the zoom factor and the scroll bar offsets,
 * and hit tests, drags and painting go through them. OnMouseDown picks a MouseMode, OnMouseMove
 * applies it, and most selection changes pass through FixSelection, which applies the aspect lock,
 * a 10 pixel minimum and the picture bounds. Zooming and resizing restart a 200 ms timer that
 * rebuilds the smaller preview bitmap used for painting, and Changed is raised after selection or
 * zoom changes.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using Melvinor.UI;
using Melvinor.Diagnostics;
using Melvinor.Middleware.PictureEditor;
using Oblenia.Wording;

namespace Oblenia.MediaEditor.UI
{
    /**********************************************************************************/
    public class PictureEditorControl : InoxUserControl
    {
        /// <summary>
        /// Raised through RiseChanged after selection or zoom changes; the Picture setter and
        /// OnSettingsChanged do not raise it.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Full-resolution source; all selection and scroll arithmetic is done in its pixel
        /// coordinates.
        /// </summary>
        private Bitmap _bmpPicture;
        /// <summary>
        /// Built by CreateImageForPreview at the picture's on-screen size; OnPaint draws this one,
        /// stretched over the picture's client rectangle.
        /// </summary>
        private Bitmap _bmpDisplay;
        /// <summary>
        /// Current drag operation, chosen in OnMouseDown and reset to Undefined in OnMouseUp.
        /// </summary>
        private MouseMode Mode;
        /// <summary>
        /// Grip found on the previous mouse move; during a drag it is kept, so a resize still
        /// anchors the same corner after the cursor leaves the 20 pixel grip radius.
        /// </summary>
        private Corner lastCorner;
        /// <summary>
        /// FixSelection reads PictureSize from it whenever the aspect is locked, and Select11 uses
        /// it as the selection size.
        /// </summary>
        public PictureEditor.Settings PictureEditorSettings;
        /// <summary>
        /// Selection rectangle in picture pixels.
        /// </summary>
        private RectangleF _area;
        private HScrollBar _hsc;
        private VScrollBar _vsc;
        private Hinter _hint;
        /// <summary>
        /// Client position of the previous drag step; PointF.Empty means no button is held, which
        /// OnMouseMove checks before reusing lastCorner.
        /// </summary>
        private PointF startDragPoint = PointF.Empty;
        /// <summary>
        /// Fixed corner of a resize in picture pixels; each move rebuilds the selection as the
        /// rectangle between this point and the cursor.
        /// </summary>
        private PointF diagonalDragPoint = PointF.Empty;
        /// <summary>
        /// Bitmap.GetBounds takes its unit by reference; pixels keep the bounds in the same units
        /// as _area.
        /// </summary>
        private static GraphicsUnit _unit = GraphicsUnit.Pixel;

        public Bitmap Picture
        {
            get { return _bmpPicture; }
            set
            {
                // Zoom is reset first, so CreateImageForPreview and UpdateScrolls below use the
                // unzoomed scale.
                _zoomFactor = 1;
                // Disposes the old preview only when its hash code differs from the old source's,
                // so a preview that is the source bitmap object itself is left alone.
                if (_bmpDisplay != null && _bmpDisplay.GetHashCode() != _bmpPicture.GetHashCode())
                    _bmpDisplay.Dispose();
                _bmpPicture = value;

                _bmpDisplay = null;

                if (_bmpPicture != null)
                {
                    _bmpDisplay = CreateImageForPreview(_bmpPicture);

                    _area = _bmpPicture.GetBounds(ref _unit);
                    // Min shrinks the full bounds to the largest locked-aspect rectangle inside
                    // them: 800x400 with a 4:3 PictureSize gives rw 200, rh 133.3, r 133.3, so
                    // 533.3x400.
                    _area = FixSelection(MinMax.Min, _area, _fixAspectRatio, Corner.None);

                    // Center picture
                    _area.X = (_bmpPicture.Width - _area.Width) / 2;
                    // FixSelection left the rectangle at the top left; continuing the example, X
                    // becomes (800 - 533.3) / 2 = 133.3 and Y stays 0.
                    _area.Y = (_bmpPicture.Height - _area.Height) / 2;

                    // UpdateCorners decides which bars the new scale needs; UpdateScrolls then
                    // sizes them and centres them on the new selection.
                    UpdateScrolls(UpdateCorners());

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Forward acces to bitmap used for preview 
        /// </summary>
        public Bitmap PreviewPicture
        {
            get { return _bmpDisplay; }
        }


        //-------------------------------------------------------------------------------
        private Bitmap CreateImageForPreview( Bitmap bmp )
        {
            // A null source yields a null preview.
            if (null == bmp)
                return null;

            // The preview is sized to the picture's current on-screen rectangle, so it follows
            // zoom and control size: an 800x400 picture shown at scale 0.5 asks for 400x200,
            // truncated to whole pixels.
            RectangleF previewRectangle = PictureToClient(new RectangleF(0, 0, bmp.Width, bmp.Height));

            Size previewSize = new Size((int)previewRectangle.Width, (int)previewRectangle.Height);

            return PictureEditor.CreateImageForPreview(bmp, previewSize, true);
        }


        //-------------------------------------------------------------------------------
        private Timer _tiRecreatePreview = new Timer();






        //-------------------------------------------------------------------------------
        public PictureEditorControl()
        {
            // Must run first: it creates _hint and both scroll bars, which the lines below and
            // every coordinate conversion use.
            InitializeComponent();
            _hint.Init(this);

            // Debounces preview rebuilding: ResetRecreatePreviewTimer restarts the timer on every
            // zoom or resize, so the rebuild runs once, 200 ms after the last change.
            _tiRecreatePreview.Tick += new EventHandler(_tiRecreatePreview_Tick);

            _tiRecreatePreview.Interval = 200;

            // Wheel events drive zoom and Ctrl+wheel selection scaling; OnMouseMove calls Focus,
            // and WinForms sends wheel messages to the focused control.
            this.MouseWheel += new MouseEventHandler(EditPictureControl_MouseWheel);
            // On disposal the timer is stopped and the preview dropped, so no later tick rebuilds
            // it.
            this.Disposed += new EventHandler(PictureEditorControl_Disposed);
        }

        //-------------------------------------------------------------------------------
        void PictureEditorControl_Disposed(object sender, EventArgs e)
        {
            _tiRecreatePreview.Stop();

            if (_bmpDisplay != null && _bmpDisplay.GetHashCode() != _bmpPicture.GetHashCode())
                _bmpDisplay.Dispose();

            _bmpDisplay = null;
        }

        //-------------------------------------------------------------------------------
        void _tiRecreatePreview_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each start fire once; it fires again only after the next
            // ResetRecreatePreviewTimer.
            _tiRecreatePreview.Stop();

            if (_bmpDisplay != null && _bmpDisplay.GetHashCode() != _bmpPicture.GetHashCode())
                _bmpDisplay.Dispose();

            // Rebuilt at the current zoom and size; Refresh repaints immediately instead of
            // waiting for an invalidation.
            _bmpDisplay = CreateImageForPreview(_bmpPicture);

            Refresh();
        }

        //-------------------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }


        //-------------------------------------------------------------------------------
        private void ResetRecreatePreviewTimer()
        {
            // Stop then Start restarts the 200 ms interval from now, pushing back any pending
            // rebuild.
            _tiRecreatePreview.Stop();
            _tiRecreatePreview.Start();
        }

        /// <summary>
        /// Multiplier on the fit-to-frame scale; kept within [0.5, 25] and reset to 1 when a
        /// picture is assigned.
        /// </summary>
        private float _zoomFactor = 1;

        //-------------------------------------------------------------------------------
        public void ChangeZoomFactor(float k, Point mouseLocation)
        {
            // Converted before the zoom changes, so it names the picture point under the cursor at
            // the old scale.
            mouseLocation = MouseToPicture(mouseLocation);
            float factor = 1.2f;

            // Only the sign of k matters: each notch multiplies or divides by 1.2, so from 1 one
            // notch in gives 1.2 and two give 1.44.
            if (k > 0)
                _zoomFactor *= factor;
            else
                _zoomFactor /= factor;

            // Clamp example: 24 * 1.2 = 28.8 is cut to 25, and 0.55 / 1.2 = 0.46 is raised to 0.5.
            _zoomFactor = Math.Max(Math.Min(_zoomFactor, 25), 0.5f);

            ScrollbarFlag sb = UpdateCorners();
            // Scroll bars follow the cursor point; UpdateScrollsLocation then relays them so a bar
            // shortens when the other one appears.
            UpdateScrolls(sb, mouseLocation);
            UpdateScrollsLocation();

            ResetRecreatePreviewTimer();
            Invalidate();
            RiseChanged();
        }

        //-------------------------------------------------------------------------------
        public void ChangeZoomFactor(float k)
        {
            float factor = 1.2f;

            if (k > 0)
                _zoomFactor *= factor;
            else
                _zoomFactor /= factor;

            _zoomFactor = Math.Max(Math.Min(_zoomFactor, 25), 0.5f);

            ScrollbarFlag sb = UpdateCorners();
            // With no cursor point the bars re-centre on the selection through the single-argument
            // UpdateScrolls.
            UpdateScrolls(sb);
            UpdateScrollsLocation();

            ResetRecreatePreviewTimer();
            Invalidate();
            RiseChanged();
        }

        //-------------------------------------------------------------------------------
        private void RiseChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        //-------------------------------------------------------------------------------
        void EditPictureControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl alone over the selection scales the selection; Ctrl alone elsewhere does
            // nothing; no modifier or any other combination zooms.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control && IsInsideSelection(e.Location))
            {
                float increment = 0;

                // The step is proportional to the geometric mean of the sides: a 200x200 selection
                // grows by 10 on each side, or shrinks by 40 on each side.
                if (e.Delta > 0)
                    increment = (float)Math.Sqrt(_area.Width * _area.Height) * 0.05f; // 5% bigger selection
                else
                    increment = (float)Math.Sqrt(_area.Width * _area.Height) * -0.2f; // 20% smaller selection

                RectangleF exp = Expand(_area, increment);

                // SelectNice pads by another 10% of the larger side and re-centres, so the 220x220
                // rectangle from the example becomes 264x264 before the aspect and bounds are
                // applied; shrinking gives 120, then 144.
                SelectNice(exp);
            }
            else if (System.Windows.Forms.Control.ModifierKeys != Keys.Control)
            {
                ChangeZoomFactor(e.Delta > 0 ? 1 : -1, e.Location);
            }
        }


        //-------------------------------------------------------------------------------
        private void UpdateScrolls(ScrollbarFlag sb)
        {
            if (_bmpPicture != null)
            {
                // The whole client area in picture pixels; its size is how much of the picture
                // fits on screen and becomes each bar's LargeChange.
                RectangleF r = ClientToPicture(new RectangleF(0, 0, Width, Height));

                if ((sb & ScrollbarFlag.Horizontal) != 0)
                {
                    _hsc.Visible = true;
                    int largeChange = (int)Math.Round(r.Width);

                    _hsc.Minimum = 0;
                    // The range is the picture width plus 10, plus twice the vertical bar width
                    // when it shows, and never less than the visible width, so Maximum -
                    // LargeChange is never negative.
                    _hsc.Maximum = Math.Max(_bmpPicture.Width + 10 + ( _vsc.Visible ? _vsc.Width * 2 : 0), largeChange);
                    _hsc.LargeChange = largeChange;
                    // The middle value is where HScroll is zero; it is replaced just below.
                    _hsc.Value = (_hsc.Maximum - _hsc.LargeChange) / 2;

                    {
                        // Value is the selection's X minus half the spare visible width, clamped
                        // to [0, Maximum - LargeChange]; e.g. X 300, width 200 and 600 visible
                        // give 300 - 200 = 100.
                        _hsc.Value = Math.Min(Math.Max(0,(int)Math.Round(_area.X - (r.Width - _area.Width) * 0.5)),_hsc.Maximum - _hsc.LargeChange);
                    }
                }
                else
                {
                    // A hidden bar is zeroed; HScroll also treats hidden bars as offset 0.
                    _hsc.Visible = false;
                    _hsc.Value = 0;
                }

                if ((sb & ScrollbarFlag.Vertical) != 0)
                {
                    _vsc.Visible = true;
                    int largeChange = (int)Math.Round(r.Height);

                    _vsc.Minimum = 0;
                    // Same rules as the horizontal bar, using heights and the horizontal bar's
                    // thickness.
                    _vsc.Maximum = Math.Max(_bmpPicture.Height + 10 + ( _hsc.Visible ? _hsc.Height * 2 : 0), largeChange);
                    _vsc.LargeChange = largeChange;
                    _vsc.Value = (_vsc.Maximum - _vsc.LargeChange) / 2;

                    {
                        _vsc.Value = Math.Min(Math.Max(0,(int)Math.Round(_area.Y- (r.Height - _area.Height) * 0.5)), _vsc.Maximum - _vsc.LargeChange );
                    }

                }
                else
                {
                    _vsc.Visible = false;
                    _vsc.Value = 0;
                }
            }
        }

        /// <summary>
        /// Wheel-zoom variant: mouseLocation is in picture pixels, and each bar value is set in
        /// proportion to it instead of centring on the selection.
        /// </summary>
        private void UpdateScrolls(ScrollbarFlag sb, Point mouseLocation)
        {
            if (_bmpPicture != null)
            {
                RectangleF r = ClientToPicture(new RectangleF(0, 0, Width, Height));
                // When the point lies beyond the visible extent the centring overload runs first;
                // the proportional values below then replace its results.
                if (mouseLocation.X > r.Width || mouseLocation.Y > r.Height)
                    UpdateScrolls(sb);


                if ((sb & ScrollbarFlag.Horizontal) != 0)
                {
                    _hsc.Visible = true;
                    int largeChange = (int)Math.Round(r.Width);

                    _hsc.Minimum = 0;
                    _hsc.Maximum = Math.Max(_bmpPicture.Width + 10 + (_vsc.Visible ? _vsc.Width * 2 : 0), largeChange);
                    _hsc.LargeChange = largeChange;

                    {

                        double a = (double)(_hsc.Maximum - _hsc.LargeChange);
                        // Maps the picture coordinate onto the scroll range: Maximum 1000 and
                        // LargeChange 400 give scale 1.667, so a cursor at x 500 gives value 300;
                        // when the range is empty the scale stays 1 and the clamp yields 0.
                        double scale = a > 0 ? (_hsc.Maximum / a) : 1;
                        _hsc.Value = Math.Min(Math.Max(0, (int)Math.Round(mouseLocation.X / scale)), _hsc.Maximum - _hsc.LargeChange);
                    }
                }
                else
                {
                    _hsc.Visible = false;
                    _hsc.Value = 0;
                }

                if ((sb & ScrollbarFlag.Vertical) != 0)
                {
                    _vsc.Visible = true;
                    int largeChange = (int)Math.Round(r.Height);

                    _vsc.Minimum = 0;
                    _vsc.Maximum = Math.Max(_bmpPicture.Height + 10 + (_hsc.Visible ? _hsc.Height * 2 : 0), largeChange);
                    _vsc.LargeChange = largeChange;

                    {

                        double a = (double)(_vsc.Maximum - _vsc.LargeChange);
                        // Same mapping on the vertical axis with mouseLocation.Y.
                        double scale = a > 0 ? (_vsc.Maximum / a) : 1;

                        _vsc.Value = Math.Min(Math.Max(0, (int)Math.Round(mouseLocation.Y / scale)), _vsc.Maximum - _vsc.LargeChange);
                    }

                }
                else
                {
                    _vsc.Visible = false;
                    _vsc.Value = 0;
                }
            }
        }

        //-------------------------------------------------------------------------------
        protected override void OnSizeChanged(EventArgs e)
        {
            // A size change redoes the scroll decision, the bar ranges, the preview rebuild and
            // the bar layout.
            base.OnSizeChanged(e);

            ScrollbarFlag sb = UpdateCorners();
            UpdateScrolls(sb);
            ResetRecreatePreviewTimer();
            UpdateScrollsLocation();
        }


        private void UpdateScrollsLocation()
        {
            // Skipped until the handle is created; later size and zoom changes call it again.
            if (!Created)
                return;

            _vsc.Location = new Point(ClientRectangle.Right - _vsc.Width, ClientRectangle.Top);
            _hsc.Location = new Point(ClientRectangle.Left, ClientRectangle.Bottom - _hsc.Height);

            // Each bar is shortened by the other's thickness when both show, so they do not
            // overlap in the corner.
            _vsc.Height = ClientRectangle.Height - (_hsc.Visible ? _hsc.Height : 0);
            _hsc.Width = ClientRectangle.Width - (_vsc.Visible ? _vsc.Width : 0);
        }

        //-------------------------------------------------------------------------------
        public void ClearSelection()
        {
            // Keeps the position with zero size; this bypasses FixSelection, so the 10 pixel
            // minimum is applied only at the next refit.
            _area = new RectangleF(_area.X, _area.Y, 0, 0);
            Invalidate();
            RiseChanged();
        }

        public void Select11()
        {
            // With the lock on, FixSelection keeps PictureSize exactly (r = 1) unless it is larger
            // than the picture, then scales it down, and the default placement pulls it inside the
            // bounds.
            _area = new RectangleF(_area.X, _area.Y, (float)PictureEditorSettings.PictureSize.Width, (float)PictureEditorSettings.PictureSize.Height);
            _area = FixSelection(MinMax.Min, _area, _fixAspectRatio, Corner.None);
            Invalidate();
            RiseChanged();
        }

        //-------------------------------------------------------------------------------
        public void ResetSelection()
        {
            // Needs a picture, as _bmpPicture is used without a null check; unlike the Picture
            // setter the refit rectangle is not centred and stays at the top left.
            _area = _bmpPicture.GetBounds(ref _unit);
            _area = FixSelection(MinMax.Min, _area, _fixAspectRatio, Corner.None);
            Invalidate();
            RiseChanged();
        }


        //-------------------------------------------------------------------------------
        private Rectangle Join(Rectangle a, Rectangle b)
        {
            // Bounding rectangle of a and b: smallest left and top, largest right and bottom.
            Point f = new Point(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
            Point s = new Point(Math.Max(a.Right, b.Right), Math.Max(a.Bottom, b.Bottom));

            Rectangle rr = Rectangle.FromLTRB(f.X, f.Y, s.X, s.Y);

            return rr;
        }

        public bool SelectFaces()
        {
            return false;
        }

        //-------------------------------------------------------------------------------
        public void SelectNice(Rectangle f)
        {
            // Converts to float coordinates and delegates.
            RectangleF p = new RectangleF(f.X, f.Y, f.Width, f.Height);
            SelectNice(p);
        }

        public void SelectNice(RectangleF p)
        {
            RectangleF orgp = p;
            // Pads by 10% of the larger side on every side: 100x50 at (0,0) becomes 120x70 at
            // (-10,-10).
            p = Expand(p, Math.Max(p.Width, p.Height) * 0.1f);
            // Min fits the locked ratio inside the padded box; the default placement clamps its
            // left and top to 0 or above.
            p = FixSelection(MinMax.Min, p, _fixAspectRatio, Corner.None);

            // Re-centres the fitted rectangle on the original's centre.
            p.X = orgp.X + (orgp.Width - p.Width) / 2;
            p.Y = orgp.Y + (orgp.Height - p.Height) / 2;

            // A second refit pulls the re-centred rectangle back inside the picture.
            _area = FixSelection(MinMax.Min, p, _fixAspectRatio, Corner.None);

            Invalidate();
            RiseChanged();
        }


        //-------------------------------------------------------------------------------
        private float Match(Rectangle a, Rectangle b)
        {
            // Intersect turns a into the overlap; disjoint rectangles give an empty result and so
            // an area of 0.
            a.Intersect(b);
            return a.Width * a.Height;
        }

        //-------------------------------------------------------------------------------
        public bool SelectNextFace()
        {
            return false;
        }

        //-------------------------------------------------------------------------------
        private RectangleF Expand(RectangleF r, float d)
        {
            // Grows by d on every side; a negative d shrinks, so -10 gives the inner band
            // IsOverEdge tests.
            return new RectangleF(r.X - d, r.Y - d, r.Width + d * 2, r.Height + d * 2);
        }

        //-------------------------------------------------------------------------------
        private bool IsInsideSelection(Point p)
        {
            // Hit tests run in client pixels: the selection is converted, not the point.
            RectangleF c = PictureToClient(_area);
            return c.Contains(p.X, p.Y);
        }

        private bool IsNearSelection(Point p)
        {
            RectangleF c = PictureToClient(_area);
            // True within 10 client pixels of the selection, including anywhere inside it.
            return Expand(c, 10).Contains(p.X, p.Y);
        }

        //-------------------------------------------------------------------------------
        private bool IsInsidePicture(Point p)
        {
            if (_bmpPicture == null)
                return false;
            // Tests the whole picture's on-screen rectangle; false when no picture is set.
            RectangleF c = PictureToClient(_bmpPicture.GetBounds(ref _unit));
            return c.Contains(p.X, p.Y);
        }

        private bool IsOverEdge(Point p)
        {

            RectangleF c = PictureToClient(_area);
            RectangleF e = Expand(c, -10);
            // True only in the 10 pixel band just inside the selection's edge.
            return c.Contains(p.X, p.Y) && !e.Contains(p.X, p.Y);


        }

        //-------------------------------------------------------------------------------
        private float DistanceSq(PointF a, Point b)
        {
            // Squared distance avoids a square root; callers compare with 400, a 20 pixel radius.
            return ((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        enum Corner
        {
            None,
            LT,
            RT,
            LB,
            RB
        }
        //-------------------------------------------------------------------------------
        private Corner IsOverSizeGrip(Point p)
        {

            RectangleF c = PictureToClient(_area);

            // Corners are tested in the order LT, RB, LB, RT; on a selection under 20 pixels
            // several can match and the first wins.
            if (DistanceSq(new PointF(c.Left, c.Top), p) < 400)
                return Corner.LT;

            if (DistanceSq(new PointF(c.Right, c.Bottom), p) < 400)
                return Corner.RB;

            if (DistanceSq(new PointF(c.Left, c.Bottom), p) < 400)
                return Corner.LB;

            if (DistanceSq(new PointF(c.Right, c.Top), p) < 400)
                return Corner.RT;


            return Corner.None;
        }


        //-------------------------------------------------------------------------------
        [Flags]
        enum ScrollbarFlag
        {
            /// <summary>
            /// Combined with | in UpdateCorners, so both axes can be flagged at once.
            /// </summary>
            None = 0,
            Horizontal = 1,
            Vertical = 2
        }

        enum MouseMode
        {
            Undefined,
            ResizeSelection,
            MoveSelection,
            MovePicture
        }

        //-------------------------------------------------------------------------------
        private ScrollbarFlag UpdateCorners()
        {
            if (_bmpPicture != null)
            {
                // Picture rectangle on screen at the current zoom and scroll offset.
                RectangleF p = PictureToClient(new RectangleF(0, 0, _bmpPicture.Width, _bmpPicture.Height));
                ScrollbarFlag sb = ScrollbarFlag.None;

                // With zero offset the picture fits the 80% frame at zoom 1; on the limiting axis
                // a bar first appears above zoom 1.25, when it outgrows the frame plus its 10%
                // margins.
                if (p.X < 0 || p.Right > ClientRectangle.Width)
                    sb |= ScrollbarFlag.Horizontal;

                if (p.Y < 0 || p.Bottom > ClientRectangle.Height)
                    sb |= ScrollbarFlag.Vertical;
                return sb;
            }
            return ScrollbarFlag.None;
        }


        //-------------------------------------------------------------------------------
        private bool _fixAspectRatio = true;

        public bool LockAspect
        {
            get { return _fixAspectRatio; }
            set
            {
                if (_fixAspectRatio != value)
                {
                    // Refits with the new value before storing it, since FixSelection takes the
                    // flag as an argument; Min shrinks the selection to the ratio inside its
                    // current box. Assigning the current value changes nothing.
                    _area = FixSelection(MinMax.Min, _area, value, Corner.None);
                    Invalidate();
                    RiseChanged();

                }
                _fixAspectRatio = value;
            }
        }



        enum MinMax
        {
            Min,
            Max
        }
        private PointF GetDiagonal(RectangleF r, Corner c)
        {
            // Returns the corner opposite c, the point that stays fixed while grip c is dragged;
            // None falls back to the top left.
            switch (c)
            {
                case Corner.RB: return new PointF(r.Left, r.Top);
                case Corner.RT: return new PointF(r.Left, r.Bottom);
                case Corner.LT: return new PointF(r.Right, r.Bottom);
                case Corner.LB: return new PointF(r.Right, r.Top);
            }

            return r.Location;
        }

        private Corner GetDiagonalCorner(Corner c)
        {
            // Same pairing for the enum, telling FixSelection which corner to anchor.
            switch (c)
            {
                case Corner.RB: return Corner.LT;
                case Corner.RT: return Corner.LB;
                case Corner.LT: return Corner.RB;
                case Corner.LB: return Corner.RT;
            }

            return Corner.None;
        }

        private Cursor CornerToCursor(Corner c)
        {
            // LT and RB share the NW-SE sizing cursor, LB and RT the NE-SW one.
            switch (c)
            {
                case Corner.LT: return Cursors.SizeNWSE;
                case Corner.LB: return Cursors.SizeNESW;
                case Corner.RB: return Cursors.SizeNWSE;
                case Corner.RT: return Cursors.SizeNESW;
            }
            return Cursors.Arrow;
        }

        //-------------------------------------------------------------------------------
        private System.Drawing.Point lastMouse = System.Drawing.Point.Empty;


        //-------------------------------------------------------------------------------
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Focus is taken on every move so that wheel events reach this control.
            Focus();
            base.OnMouseMove(e);

            // The hint is reset only on real movement, since a move event can repeat the same
            // position.
            if ( e.Location != lastMouse )
                _hint.Reset();

            lastMouse = e.Location;


            bool insideSelection = IsInsideSelection(e.Location);
            bool nearSelection = IsNearSelection(e.Location);
            Corner corner = IsOverSizeGrip(e.Location);

            // While a drag is active, leaving the grip radius keeps the previous corner, so the
            // resize anchor does not jump.
            if (corner == Corner.None && startDragPoint != Point.Empty)
                corner = lastCorner;

            lastCorner = corner;

            bool overSizeGrip = corner != Corner.None;

            // Panning always shows the move cursor; otherwise a grip shows its sizing cursor, the
            // inside of the selection a hand, and anywhere else an arrow.
            Cursor = (Mode == MouseMode.MovePicture) ? Cursors.SizeAll :
                              ((insideSelection || nearSelection) ? (overSizeGrip ? CornerToCursor(corner) : (insideSelection ? Cursors.Hand : Cursors.Arrow)) :
                              (overSizeGrip ? CornerToCursor(corner) : Cursors.Arrow));


            if (insideSelection || nearSelection)
            {
                if (overSizeGrip)
                    _hint.Update(CommonWording.UI_HME_TT_DRAG_TO_CHANGE);
                else if (insideSelection)
                    _hint.Update(CommonWording.UI_HME_TT_DRAGLEFT_TO_SELECT + "\n" +
                                 CommonWording.UI_HME_TT_CLICK_TO_CLEAR + "\n" +
                                 CommonWording.UI_HME_TT_SCROLL_TO_SCALE + "\n"
                                             );
                else
                    _hint.Update(null);
            }
            else if (IsInsidePicture(e.Location))
            {
                // The pan hint appears only while a scroll bar shows, matching OnMouseDown, which
                // starts panning only then.
                _hint.Update(CommonWording.UI_HME_TT_DRAGLEFT_TO_SELECT + "\n" +
                            (_hsc.Visible || _vsc.Visible ? (CommonWording.UI_HME_TT_DRAGRIGHT_RIGHT_TO_PAN + "\n") : "" ) +
                            CommonWording.UI_HME_TT_SCROLL_TO_ZOOM + "\n"
                            );
            }
            else
                _hint.Update(null);


            switch (Mode)
            {
                case MouseMode.MoveSelection:
                    {

                        RectangleF paint = FrameRectangle;

                        float fx = ((float)paint.Width / (float)_bmpPicture.Width);
                        float fy = ((float)paint.Height / (float)_bmpPicture.Height);
                        // Same client-pixels-per-picture-pixel scale as in PictureToClient;
                        // dividing a mouse delta by it gives picture pixels, so at z 0.5 a 10
                        // pixel move shifts the selection by 20.
                        float z = Math.Min(fx, fy) * this._zoomFactor;


                        RectangleF oldArea = new RectangleF(_area.Location, _area.Size);

                        _area.X += (e.X - startDragPoint.X) / z;
                        _area.Y += (e.Y - startDragPoint.Y) / z;

                        // The drag point advances each step, so every delta is measured from the
                        // previous event.
                        startDragPoint = e.Location;

                        // Max with no anchor normally keeps the already-fitted size and slides the
                        // rectangle back inside the picture at the edges.
                        _area = FixSelection(MinMax.Max, _area, _fixAspectRatio, Oblenia.MediaEditor.UI.PictureEditorControl.Corner.None);

                        Invalidate();
                        RiseChanged();

                    }
                    break;

                case MouseMode.MovePicture:
                    {
                        RectangleF paint = FrameRectangle;

                        float fx = ((float)paint.Width / (float)_bmpPicture.Width);
                        float fy = ((float)paint.Height / (float)_bmpPicture.Height);
                        float z = Math.Min(fx, fy) * this._zoomFactor;


                        // Negated so the picture follows the cursor: dragging right lowers the
                        // horizontal value. Setting Value raises ValueChanged, which invalidates
                        // the control.
                        float dx = (e.X - startDragPoint.X) / -z;
                        float dy = (e.Y - startDragPoint.Y) / -z;
                        startDragPoint = e.Location;

                        // Clamped to [0, Maximum - LargeChange] before rounding to an integer
                        // value.
                        _hsc.Value = (int)Math.Round(Math.Min(Math.Max(0, _hsc.Value + dx), _hsc.Maximum - _hsc.LargeChange));
                        _vsc.Value = (int)Math.Round(Math.Min(Math.Max(0, _vsc.Value + dy), _vsc.Maximum - _vsc.LargeChange));
                    }
                    break;

                case MouseMode.ResizeSelection:
                    {
                        // Cursor position in picture pixels; the zero size means only the location
                        // matters.
                        RectangleF p = ClientToPicture(new RectangleF(e.X, e.Y, 0f, 0f));

                        // Rebuilt from the anchor to the cursor each time, so dragging past the
                        // anchor flips the rectangle instead of giving a negative size.
                        _area = Cover(diagonalDragPoint.X, diagonalDragPoint.Y, p.X, p.Y);


                        // Max lets the larger span decide the size under the lock, and anchoring
                        // the corner opposite the grip keeps the fixed point in place while the
                        // bounds are applied.
                        _area = FixSelection(MinMax.Max, _area, _fixAspectRatio, GetDiagonalCorner(corner));

                        Invalidate();
                        RiseChanged();
                    }
                    break;
            }
        }


        //-------------------------------------------------------------------------------
        private RectangleF FixSelection(MinMax how, RectangleF area,
                                         bool fixedAspect, Corner fixedCorner)
        {
            // Normalises the rectangle, applies the aspect lock, enforces the 10 pixel minimum and
            // the picture size, then places it inside the picture keeping fixedCorner in place;
            // with no picture the area is returned unchanged.
            if (_bmpPicture != null)
            {
                // p1 and p2 normalise a rectangle with negative width or height.
                PointF p1 = new PointF(Math.Min(area.Left, area.Right), Math.Min(area.Top, area.Bottom));
                PointF p2 = new PointF(Math.Max(area.Left, area.Right), Math.Max(area.Top, area.Bottom));
                float width = p2.X - p1.X;
                float height = p2.Y - p1.Y;

                if (fixedAspect)
                {
                    float rw = width / PictureEditorSettings.PictureSize.Width;
                    float rh = height / PictureEditorSettings.PictureSize.Height;
                    // Max takes the larger ratio so the result covers the area, Min the smaller so
                    // it fits inside: 200x100 with 4x3 gives rw 50 and rh 33.3, so Max yields
                    // 200x150 and Min 133.3x100.
                    float r = how == MinMax.Max ? Math.Max(rw, rh) : Math.Min(rw, rh);
                    float nw = PictureEditorSettings.PictureSize.Width * r;
                    float nh = PictureEditorSettings.PictureSize.Height * r;

                    // A rectangle wider than the picture is scaled uniformly to the picture width,
                    // then the height check does the same, so the ratio survives both steps.
                    if (nw > _bmpPicture.Width)
                    {
                        r = (float)_bmpPicture.Width / nw;
                        nw *= r;
                        nh *= r;
                    }
                    if (nh > _bmpPicture.Height)
                    {
                        r = (float)_bmpPicture.Height / nh;
                        nh *= r;
                        nw *= r;
                    }
                    // The 10 pixel floor applies per side, so very small selections can lose the
                    // exact ratio.
                    width = Math.Max(nw, 10);
                    height = Math.Max(nh, 10);
                }


                // Only the position of newArea is used; width and height from above replace its
                // size.
                RectangleF newArea = RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);


                // Also covers the unlocked case: each side ends within [10, picture size].
                width = Math.Max(Math.Min(width, (float)_bmpPicture.Width), 10);
                height = Math.Max(Math.Min(height, (float)_bmpPicture.Height), 10);

                float left, top, right, bottom;

                // Each case clamps the named corner into the picture, derives the opposite edges
                // from width and height, and slides the rectangle back in at its size if that
                // overruns. LT example: 800 wide, left 750, width 100 gives right 850, so right
                // becomes 800 and left 700.
                switch (fixedCorner)
                {
                    case Corner.LT:
                        left = Math.Min(Math.Max(0, newArea.Left), _bmpPicture.Width);
                        right = left + width;
                        if (right > _bmpPicture.Width)
                        {
                            right = _bmpPicture.Width;
                            left = right - width;
                        }

                        top = Math.Min(Math.Max(0, newArea.Top), _bmpPicture.Height);
                        bottom = top + height;
                        if (bottom > _bmpPicture.Height)
                        {
                            bottom = _bmpPicture.Height;
                            top = bottom - height;
                        }
                        break;
                    case Corner.RT:
                        // RT anchors the right and top edges; an overrun past 0 on the left moves
                        // the rectangle to start at 0.
                        right = Math.Min(Math.Max(0, newArea.Right), _bmpPicture.Width);
                        left = right - width;
                        if (left < 0)
                        {
                            left = 0; right = width;
                        }

                        top = Math.Min(Math.Max(0, newArea.Top), _bmpPicture.Height);
                        bottom = top + height;
                        if (bottom > _bmpPicture.Height)
                        {
                            bottom = _bmpPicture.Height;
                            top = bottom - height;
                        }
                        break;
                    case Corner.RB:
                        // RB anchors the right and bottom edges, sliding the rectangle right or
                        // down when it would cross 0.
                        right = Math.Min(Math.Max(0, newArea.Right), _bmpPicture.Width);
                        left = right - width;
                        if (left < 0)
                        {
                            left = 0; right = width;
                        }

                        bottom = Math.Min(Math.Max(0, newArea.Bottom), _bmpPicture.Height);
                        top = bottom - height;
                        if (top < 0)
                        {
                            top = 0; bottom = height;
                        }
                        break;
                    case Corner.LB:
                        // LB anchors the left and bottom edges.
                        left = Math.Min(Math.Max(0, newArea.Left), _bmpPicture.Width);
                        right = left + width;
                        if (right > _bmpPicture.Width)
                        {
                            right = _bmpPicture.Width;
                            left = right - width;
                        }


                        bottom = Math.Min(Math.Max(0, newArea.Bottom), _bmpPicture.Height);
                        top = bottom - height;
                        if (top < 0)
                        {
                            top = 0;
                            bottom = height;
                        }
                        break;
                    default:
                        // No anchor places it like LT: the top-left is clamped first and the
                        // rectangle slides back if it overruns the right or bottom.
                        left = Math.Min(Math.Max(0, newArea.Left), _bmpPicture.Width);
                        right = left + width;
                        if (right > _bmpPicture.Width)
                        {
                            right = _bmpPicture.Width;
                            left = right - width;
                        }
                        top = Math.Min(Math.Max(0, newArea.Top), _bmpPicture.Height);
                        bottom = top + height;
                        if (bottom > _bmpPicture.Height)
                        {
                            bottom = _bmpPicture.Height;
                            top = bottom - height;
                        }
                        break;
                }

                return RectangleF.FromLTRB((left), (top), (right), (bottom));
            }
            return area;
        }

        //-------------------------------------------------------------------------------
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // The drag start is recorded for every left press, whichever mode follows.
                startDragPoint = e.Location;
                Corner corner = IsOverSizeGrip(e.Location);

                if (corner != Corner.None)
                {
                    // Pressing a grip resizes with the opposite corner fixed.
                    diagonalDragPoint = GetDiagonal(_area, corner);
                    Mode = MouseMode.ResizeSelection;
                }
                else if (IsInsideSelection(e.Location))
                {
                    // Pressing inside the selection moves it.
                    Mode = MouseMode.MoveSelection;
                }
                else
                {
                    Mode = MouseMode.ResizeSelection;
                    // Elsewhere a new selection starts at the press point: FixSelection grows the
                    // zero-size rectangle to the 10 pixel minimum (under the lock r is 0, then the
                    // floor applies), and its top left becomes the anchor.
                    _area = ClientToPicture(new RectangleF(e.X, e.Y, 0f, 0f));
                    _area = FixSelection(MinMax.Max, _area, _fixAspectRatio, Corner.None);

                    diagonalDragPoint = _area.Location;
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                // Right-drag pans only outside the selection and only while a bar shows; a right
                // click inside the selection clears it through EditPictureControl_MouseClick.
                if (!IsInsideSelection(e.Location) && (_vsc.Visible || _hsc.Visible))
                {
                    startDragPoint = e.Location;
                    Mode = MouseMode.MovePicture;
                    Cursor = Cursors.SizeAll;
                }
            }
        }

        //-------------------------------------------------------------------------------
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Empty marks that no drag is active, which stops OnMouseMove from reusing lastCorner.
            startDragPoint = PointF.Empty;
            Mode = MouseMode.Undefined;
        }

        //-------------------------------------------------------------------------------
        private RectangleF PaintRectangle
        {
            get
            {
                // The whole client area placed at the origin.
                RectangleF paint
                    = new RectangleF(0f, 0f, (float)ClientRectangle.Width, (float)ClientRectangle.Height);
                return paint;
            }
        }

        //-------------------------------------------------------------------------------
        private RectangleF FrameRectangle
        {
            get
            {
                RectangleF paint = PaintRectangle;
                // Leaves a 10% margin on each side: a 500x300 client gives (50, 30, 400, 240).
                return new RectangleF(paint.Width * 0.1f, PaintRectangle.Height * 0.1f,
                paint.Width * 0.8f, PaintRectangle.Height * 0.8f);
            }
        }

        //-------------------------------------------------------------------------------
        private RectangleF PictureToClient(RectangleF area)
        {
            RectangleF paint = FrameRectangle;

            if (_bmpPicture != null)
            {


                float fx = ((float)paint.Width / (float)_bmpPicture.Width);
                float fy = ((float)paint.Height / (float)_bmpPicture.Height);
                // Fit scale times zoom: an 800x400 picture in a 400x240 frame gives fx 0.5, fy
                // 0.6, so f 0.5 at zoom 1.
                float f = Math.Min(fx, fy) * _zoomFactor;
                // Centres the scaled picture in the frame and shifts it by the scroll offset: in
                // the example boundingX = 0 and boundingY = (240 - 200) / 2 = 20, so picture (0,0)
                // maps to client (50,50) with no scroll.
                float boundingX = (paint.Width - _bmpPicture.Width * f) * 0.5f - HScroll * f;
                float boundingY = (paint.Height - _bmpPicture.Height * f) * 0.5f - VScroll * f;


                RectangleF result = new RectangleF(paint.X + boundingX + area.X * f, paint.Y + boundingY + area.Y * f, area.Width * f, area.Height * f);
                return result;
            }
            // With no picture the rectangle passes through unchanged.
            return area;
        }

        private float HScroll
        {
            get
            {
                // Offset from the bar's centre value in picture pixels, 0 when hidden: Maximum
                // 1000, LargeChange 400 and Value 500 give 500 - 300 = 200, moving the picture 200
                // * f client pixels left.
                return _hsc.Visible ? (_hsc.Value - (_hsc.Maximum - _hsc.LargeChange) / 2) : 0;
            }
        }

        private float VScroll
        {
            get
            {
                // Same offset for the vertical bar.
                return _vsc.Visible ? (_vsc.Value - (_vsc.Maximum - _vsc.LargeChange) / 2) : 0;
            }
        }

        //-------------------------------------------------------------------------------
        private RectangleF ClientToPicture(RectangleF client)
        {
            // Inverse of PictureToClient: subtracts the frame origin and bounding offset, then
            // divides by f, so client (50,50) gives (0,0) in the example.
            if (_bmpPicture == null)
                return client;
            RectangleF paint = FrameRectangle;

            float fx = ((float)paint.Width / (float)_bmpPicture.Width);
            float fy = ((float)paint.Height / (float)_bmpPicture.Height);
            float f = Math.Min(fx, fy) * this._zoomFactor;
            float boundingX = (paint.Width - _bmpPicture.Width * f) * 0.5f - HScroll * f;
            float boundingY = (paint.Height - _bmpPicture.Height * f) * 0.5f - VScroll * f;

            return new RectangleF((client.X - boundingX - paint.X) / f, (client.Y - boundingY - paint.Y) / f,
                            (client.Width) / f, (client.Height) / f);
        }

        //-------------------------------------------------------------------------------
        private Point MouseToPicture(Point point)
        {
            if (_bmpPicture == null)
                return point;
            RectangleF paint = FrameRectangle;

            float fx = ((float)paint.Width / (float)_bmpPicture.Width);
            float fy = ((float)paint.Height / (float)_bmpPicture.Height);
            float f = Math.Min(fx, fy) * this._zoomFactor;
            float boundingX = (paint.Width - _bmpPicture.Width * f) * 0.5f - HScroll * f;
            float boundingY = (paint.Height - _bmpPicture.Height * f) * 0.5f - VScroll * f;

            // Same conversion for a Point, truncated toward zero to whole picture pixels.
            return new Point((int)((point.X - boundingX - paint.X) / f), (int)((point.Y - boundingY - paint.Y) / f));
        }

        //-------------------------------------------------------------------------------
        protected override void OnPaint(PaintEventArgs e)
        {
            TimeStats stats = new TimeStats("PictureEditorControl.Paint");

            // Paint time is recorded in named phases through TimeStats Begin and End.
            stats.Begin("Paint");
            base.OnPaint(e);
            stats.End();

            if (_bmpPicture != null)
            {
                Graphics g = e.Graphics;
                // Speed-oriented settings with bilinear interpolation; the preview is already
                // built close to its on-screen size.
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                // The fill uses alpha 127 so the picture shows through the selection.
                Brush sfb = new Pen(Color.FromArgb(127, Colors.Current[Colors.SelectionFill])).Brush;
                Pen sf = new Pen(Color.FromArgb(255, Colors.Current[Colors.SelectionFrame]));
                Brush r = Pens.Red.Brush;

                // Source covers the preview minus its last row and column.
                RectangleF bmpSource = new RectangleF(0, 0, _bmpDisplay.Width - 1, _bmpDisplay.Height - 1);
                // Destination is the whole picture in client coordinates, so the preview is
                // stretched to fill it.
                RectangleF bmpDest = PictureToClient(new RectangleF(0, 0, _bmpPicture.Width, _bmpPicture.Height));

                RectangleF area = PictureToClient(_area);

                // Paint picture
                stats.Begin("Picture");
                g.DrawImage(_bmpDisplay, bmpDest);
                g.DrawImage(_bmpDisplay, bmpDest, bmpSource, GraphicsUnit.Pixel);
                stats.End();

                stats.Begin("Selection");
                // Paint selection
                g.FillRectangle(sfb, area);
                g.DrawRectangle(sf, area.X, area.Y, area.Width, area.Height);

                // Paint selection grips
                float dxrb = Math.Min(10, Math.Min(area.Width, area.Height));
                // Grip triangles have legs of min(10, width, height) client pixels, so on a tiny
                // selection they are no longer than its sides.
                PointF[] pointRB = { new PointF(area.Right, area.Bottom), 
                                   new PointF(area.Right - dxrb, area.Bottom), 
                                   new PointF(area.Right, area.Bottom - dxrb) };

                g.FillPolygon(r, pointRB);


                float dxlt = dxrb;
                PointF[] pointLT = { new PointF(area.Left, area.Top), 
                                   new PointF(area.Left + dxlt, area.Top), 
                                   new PointF(area.Left, area.Top + dxlt) };

                g.FillPolygon(r, pointLT);


                float dxrt = dxrb;
                PointF[] pointRT = { new PointF(area.Right, area.Top), 
                                   new PointF(area.Right - dxrt, area.Top), 
                                   new PointF(area.Right, area.Top + dxrt) };

                g.FillPolygon(r, pointRT);


                float dxlb = dxrb;
                PointF[] pointLB = { new PointF(area.Left, area.Bottom), 
                                   new PointF(area.Left + dxlb, area.Bottom), 
                                   new PointF(area.Left, area.Bottom - dxlb) };

                g.FillPolygon(r, pointLB);

                stats.End();
            }
        }

        public RectangleF Area
        {
            // Selection in picture pixels, as last set or refit.
            get { return _area; }
        }
        //-------------------------------------------------------------------------------
        private RectangleF Cover(float x1, float y1, float x2, float y2)
        {
            // Normalised rectangle spanned by two corner points, whichever order they come in.
            return RectangleF.FromLTRB(
                        Math.Min(x1, x2),
                        Math.Min(y1, y2),
                        Math.Max(x1, x2),
                        Math.Max(y1, y2));
        }

        //-------------------------------------------------------------------------------
        private RectangleF RotateFlip(RectangleF r, RectangleF p, RotateFlipType rtf)
        {
            // Maps the selection for 90 and 270 degree rotations using the bounds p before
            // rotation; other values, flips included, return it unchanged.
            switch (rtf)
            {
                case RotateFlipType.Rotate270FlipNone:
                    // A 270 rotation maps (x, y) to (y, W - x).
                    r = Cover(r.Y,
                        p.Width - r.Right,
                       r.Bottom,
                       p.Width - r.X);
                    break;
                case RotateFlipType.Rotate90FlipNone:
                    // A 90 rotation maps (x, y) to (H - y, x): in an 800x400 picture,
                    // (100,50,200,100) becomes Cover(250, 100, 350, 300), i.e. (250,100,100,200).
                    r = Cover(p.Height - r.Bottom, r.X, p.Height - r.Y, r.Right);
                    break;
            }
            return r;
        }


        /**********************************************************************************/
        public void RotateFlip( RotateFlipType rft )
        {
            // The bounds are taken before rotating because Bitmap.RotateFlip changes the bitmap in
            // place and the mapping needs the old size.
            RectangleF p = _bmpPicture.GetBounds(ref _unit);
            _bmpPicture.RotateFlip(rft);
            _bmpDisplay = CreateImageForPreview(_bmpPicture);
            

            // Only an unlocked selection is rotated; a locked one keeps its position and is refit
            // below at the PictureSize ratio.
            if (!_fixAspectRatio)
                _area = RotateFlip(_area, p, rft);

            // Max refit brings the selection inside the new bounds.
            _area = FixSelection(MinMax.Max, _area, _fixAspectRatio, Corner.None);

            Invalidate();
            RiseChanged();
        }

        //-------------------------------------------------------------------------------
        void EvScrollChanged(object sender, EventArgs e)
        {
            // Scroll values feed HScroll and VScroll, so any change moves the picture and needs a
            // repaint.
            Invalidate();
        }

        void EditPictureControl_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click inside the selection clears it; outside, OnMouseDown handles panning
            // instead.
            if (e.Button == MouseButtons.Right)
            {
                if (IsInsideSelection(e.Location))
                {
                    ClearSelection();
                }
            }
        }

        //-------------------------------------------------------------------------------
        public void OnSettingsChanged()
        {
            // After PictureSize changes, the selection is refit to the new ratio with Max; Changed
            // is not raised.
            _area = FixSelection(MinMax.Max, _area, _fixAspectRatio, Corner.None);
            Invalidate();
        }

        #region General
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates both scroll bars and the hint, anchors the bars to the right and bottom edges,
        /// routes both ValueChanged events to EvScrollChanged and adds the bars as child controls;
        /// the hint is attached later through _hint.Init in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            _hsc = new HScrollBar();
            _vsc = new VScrollBar();
            _hint = new Hinter();
            this.SuspendLayout();
            _hsc.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            _hsc.LargeChange = 20;
            _hsc.Location = new Point(0, 206);
            _hsc.Name = "_hsc";
            _hsc.Size = new Size(410, 17);
            _hsc.SmallChange = 10;
            _hsc.TabIndex = 0;
            _hsc.ValueChanged += new EventHandler(EvScrollChanged);
            _vsc.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right;
            _vsc.LargeChange = 20;
            _vsc.Location = new Point(424, -2);
            _vsc.Name = "_vsc";
            _vsc.Size = new Size(17, 181);
            _vsc.SmallChange = 10;
            _vsc.TabIndex = 1;
            _vsc.ValueChanged += new EventHandler(EvScrollChanged);
            _hint.BackColor = Color.DarkGray;
            _hint.ForeColor = Color.White;

            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.None;
            base.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(_vsc);
            base.Controls.Add(_hsc);
            base.Name = "PictureEditorControl";
            base.Size = new Size(471, 255);
            this.MouseClick += new MouseEventHandler(EditPictureControl_MouseClick);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
