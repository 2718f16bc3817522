/*
 * Shows a topmost incoming-call popup that slides up from below the screen's working area and
 * fades in, with caller text, a picture and three call buttons. A 10 ms timer drives two eased
 * animations, one for the window's Y position and one for its opacity. When the bell frame or the
 * opacity changes, the tick redraws everything into a 32-bit ARGB back buffer and passes it to
 * SetSkin. Present merges caller details into CallInfo and updates the labels. A button click or
 * PerformHide turns both animations around, and a later tick closes the form once CanClose holds.
 * OnLoad must run before any tick, because it creates the back buffer and the stopwatches.
 */
using System;
using Melvinor.Diagnostics;
using System.Windows.Forms;
using Melvinor.UI;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using Oblenia.Wording;
using System.ComponentModel;
using System.Collections.Generic;
using InternalDB.Interfaces;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Spawns anti-aliased overlay form which represents incoming call.
    /// </summary>
    public class IncomingCallPopupForm : SkinnedForm
    {

        static Logger log = new Logger("IncCallPop");


        /// <summary>
        /// Working area of the screen, captured in OnLoad; its Bottom is where the slide starts and
        /// ends, and CanClose checks against it.
        /// </summary>
        Rectangle _display;
        Bitmap _backbuffer;

        AnimValue _slide = new AnimValue();

        /// <summary>
        /// Animates 0..1, which each tick turns into an opacity byte 0..255.
        /// </summary>
        AnimValue _visibility = new AnimValue();

        /// <summary>
        /// Last opacity passed to SetSkin; starting at -1 makes the first tick's value differ,
        /// which forces the first full repaint.
        /// </summary>
        int _opacity = -1;

        float _bell_x;

        Timer _ti = new Timer();

        /// <summary>
        /// Time since the bell frame last advanced, compared against Params.BellAnim in
        /// milliseconds.
        /// </summary>
        Stopwatch _tiBell;

        Stopwatch _tiShake;

        /// <summary>
        /// Time since the current show or hide animation began; it feeds the easing parameter, so
        /// PerformHide restarts it.
        /// </summary>
        Stopwatch _tiAction;

        public FormParams Params = FormParams.Create();

        GraphicsPath _frame;

        private Image[] _anim = new Image[] { Resources.Incoming_Call_01, Resources.Incoming_Call_02, Resources.Incoming_Call_03 };

        /// <summary>
        /// Set only by PerformHide; CanClose requires it, so a popup that is showing is never
        /// closed by the tick.
        /// </summary>
        bool _closing = false;

        int _idxAnim = 0;

				ContactsManagerType _addressbookType;

				string _addressbookFolderId = string.Empty;

        /// <summary>
        /// Card/dialog window 'Present' info.
        /// It should contain background image and name. Phone number.
        /// </summary>
        private CallInfo _callInfo = new CallInfo();

				/// <summary>
				/// Registers in All before anything else, so a popup can be found and closed even
				/// while it is still animating.
				/// </summary>
				public IncomingCallPopupForm()
				{
						All.Add(this);
						InitializeComponent();

						// Bevel around the sink panel: dark top and left edges, light bottom and
						// right edges, drawn at w-1/h-1 so they stay inside the panel.
						_sink.Paint += (sender, args) =>
						{
								var g = args.Graphics;
								var w = _sink.Width;
								var h = _sink.Height;
								g.DrawLine(new Pen(Color.FromArgb(69, 75, 84)), 0, 0, w, 0);
								g.DrawLine(new Pen(Color.FromArgb(69, 75, 84)), 0, 0, 0, h);
								g.DrawLine(new Pen(Color.FromArgb(111, 121, 135)), w - 1, h - 1, w - 1, 0);
								g.DrawLine(new Pen(Color.FromArgb(111, 121, 135)), w - 1, h - 1, 0, h - 1);
						};

						// Stays hidden until OnLoad has placed it below the working area.
						Visible = false;
						_ti.Interval = 10;
						_ti.Tick += new EventHandler(_ti_Tick);
				}

				bool searching = false;

				public IncomingCallPopupForm(ContactsManagerType type, string fid) : this()
				{
						_addressbookType = type;
						_addressbookFolderId = fid;
				}

				// EU-21776: Picture does not match remote side.
				Bitmap CLIP
				{
						// A null picture falls back to the silhouette resource.
						set { _clip.Image = (Image)(value == null ? Resources.silhouette : value); }
				}

				/// <summary>
				/// Show comes first because, on the first call, it runs OnLoad, which clears both
				/// labels; setting the text afterwards keeps it.
				/// </summary>
				public void Present(string clip, string cnip, string name, Bitmap pic)
				{
						Show();

						// Call types are mapped: EXTERN and INT become localized text in
						// parentheses, and PAGING becomes null so that Merge keeps the previous
						// CLIP; other strings pass through unchanged.
						switch (clip)
						{
								case "EXTERN" : 
										clip = "(" + CommonWording.UI_CTI_INCOMING_EXTERNAL_CALL + ")"; 
										break;
								case "INT" : 
										clip = "(" + CommonWording.UI_CTI_INCOMING_INTERNAL_CALL + ")"; 
										break;
								case "PAGING" : 
										clip = null; 
										break;
						}

						// Merge last call info:
						_callInfo.Merge(clip, cnip, name, pic);
						// An empty CLIP leaves the label's earlier text in place instead of
						// blanking it.
						if (!string.IsNullOrEmpty(_callInfo.CLIP))
						{
								_infoClip.Text = _callInfo.CLIP;
						}
						// NAME falls back to CNIP when no name has been merged.
						_infoCnip.Text = _callInfo.NAME;

						// EU-21776: Picture does not match remote side.
						CLIP = _callInfo.PHOTO;

						// Force to repaint
						Refresh();
				}


        /// <summary>
        /// Property grid wrapper for runtime properties editing.
        /// </summary>
        public class FormParams
        {
            private float _cfShow;
            private float _cfHide;
            private float _cfSlideIn;
            private float _cfSlideOut;
            private int _bellAnim;

            /// <summary>
            /// Sets the defaults straight into the fields, bypassing the property setters'
            /// clamping.
            /// </summary>
            public static FormParams Create()
            {
                var instance = new FormParams();
                instance._cfShow = 0.95f;
                instance._cfHide = 0.9f;
                instance._cfSlideIn = 0.7f;
                instance._cfSlideOut = 0.99f;
                instance._bellAnim = 300;
                return instance;
            }

            [Description("Bell animation delay (ms)")]
            [Category("CTI Popup")]
            [DefaultValue(300)]
            public int BellAnim
            {
                get { return _bellAnim; }
                set { _bellAnim = value; }
            }
            
            [Category("CTI Popup")]
            [Description("Slide IN animation coefficient.")]
            public float SlideIn
            {
                get { return _cfSlideIn; }
                // Clamped to [0,1]; for example 1.5 becomes 1 and -0.2 becomes 0. BellAnim, by
                // contrast, is not clamped.
                set { _cfSlideIn = Math.Min(Math.Max(value, 0), 1); }
            }

            [Category("CTI Popup")]
            [Description("Slide OUT animation coefficient.")]
            public float SlideOut
            {
                get { return _cfSlideOut; }
                set { _cfSlideOut = Math.Min(Math.Max(value, 0), 1); }
            }

            [Description("Show transparency blend animation coefficient.")]
            [Category("CTI Popup")]
            public float ShowCoef 
            {
                get { return _cfShow; }
                set { _cfShow = Math.Min(Math.Max(value, 0), 1); }
            }

            [Category("CTI Popup")]
            [Description("Hide transparency blend animation coefficient.")]
            public float HideCoef
            {
                get { return _cfHide; }
                set { _cfHide = Math.Min(Math.Max(value, 0), 1); }
            }
        }

        /// <summary>
        /// An animation helper.
        /// </summary>
        private class AnimValue
        {
            /// <summary>
            /// _a is the start value, _b the target and _v the current value.
            /// </summary>
            public float _a;
            public float _b;
            public float _v;

            public float Target
            {
                set
                {
                    // Starting from the current value lets a retarget in mid-animation continue
                    // without a jump.
                    _a = _v;
                    _b = value;
                }
            }

            public float Value
            {
                get { return _v; }
                // Sets only the start; the getter keeps returning the old _v until the next
                // Update.
                set { _a = value; }
            }

            /// <summary>
            /// Eases from _a to _b with k in seconds-based progress, capped at 1. For k=0.5:
            /// smoothstep gives 0.5, sin(pi/4) gives 0.7071, and the fourth power gives 0.25, so _v
            /// = 0.25*_b + 0.75*_a. k=1 yields _b exactly and k=0 yields _a.
            /// </summary>
            public void Update(float k)
            {
                if (k > 1) k = 1;
                k = k * k * (3 - 2 * k);
                k = (float)Math.Sin(k * Math.PI / 2);
                k = (k * k * k * k);
                _v = k * _b + (1 - k) * _a;
            }

        }

        /// <summary>
        /// Container of all visible forms. Is used to close all visible popups on exit.
        /// </summary>
        public static List<Form> All = new List<Form>();


        /// <summary>
        /// Set by OnInvalidated and cleared at the end of each tick.
        /// </summary>
        bool invalidated = true;
        void _ti_Tick(object sender, EventArgs e)
        {
            // Removes the form from All and stops the timer before Close. With _closing set and
            // CanClose true, OnClosing then lets the close proceed.
            if (CanClose) 
            {
								All.Remove(this);
								_ti.Stop();
                Close(); 
                return;
            }

            // Doubling the elapsed seconds makes each animation finish 0.5 s after _tiAction
            // restarts; at 250 ms, k is 0.5.
            var dt = _tiAction.ElapsedMilliseconds * 0.001f;
            dt *= 2.0f;

            _visibility.Update(dt);
            _slide.Update(dt);

            var forceAnim = false;
            // With the default of 300 ms, frames advance 0, 1, 2, 0 and so on, and each advance
            // forces a repaint.
            if (_tiBell.ElapsedMilliseconds > Params.BellAnim)
            {
								_tiBell.Reset();
								_tiBell.Start();
								_idxAnim = (_anim.Length > 0 ? ((_idxAnim + 1) % _anim.Length) : 0);
								forceAnim = true;
            }

            // Only Y animates; moving the window needs no new pixels, so a position change alone
            // does not trigger a repaint.
            Location = new Point(Location.X, (int)(_slide.Value));
            var op = (int)(_visibility.Value * 255.0f);
            op = (op < 0) ? 0 : op; op = (op > 255) ? 255 : op;
            var invalidatedOpacity = _opacity != op;
            // Repaints when the bell frame advanced, when the opacity changed, or while the left
            // mouse button is held down anywhere.
            var repaintAll = forceAnim || invalidatedOpacity || (MouseButtons == MouseButtons.Left);

            if (repaintAll)
            {
                // Render frame background
                using (var g = Graphics.FromImage(_backbuffer))
                {
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    Render(g);
                }

                // Ask all buttons to render
                foreach (Control c in Controls)
                {
                    if (c.Visible)
                    {
                        if (c is FancyButton)
                        {
                            using (var g = Graphics.FromImage(_backbuffer))
                            {
                                g.ResetTransform();
                                g.TranslateTransform(c.Location.X, c.Location.Y);
                                (c as FancyButton).Render(g);
                            }
                        }
                        else
                        {
                            c.DrawToBitmap(_backbuffer, c.Bounds);
                        }
                    }
                }

                // The labels are drawn last, anti-aliased, over the sink image.
                using (var g = Graphics.FromImage(_backbuffer))
                {
                    RenderLabel(g, _infoCnip);
                    RenderLabel(g, _infoClip);
                }
            }

            if (repaintAll)
            {
                // The cast to byte is exact because op was clamped above.
                SetSkin(_backbuffer, (byte)op);
                _opacity = op;
            }
            invalidated = false;
        }

        /// <summary>
        /// Draws a label's text into the back buffer at the label's position, converted from screen
        /// coordinates to form client coordinates because the labels sit inside the sink panel.
        /// </summary>
        private void RenderLabel(Graphics g, Label c)
        {
            g.ResetTransform();

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            var f = new StringFormat();
            ContentAlignmentToStringFormat(f, c.TextAlign);
            f.Trimming = StringTrimming.EllipsisCharacter;

            var p = PointToClient(c.PointToScreen(new Point(0, 0)));
            var r = new RectangleF(p.X, p.Y, c.Width, c.Height);

            var s = c.Text;
            var e = "";
            // Drops one character at a time and appends "..." until the wrapped text fits the
            // label height; empty text skips the loop and draws nothing.
            while (s.Length > 0)
            {
                var size = g.MeasureString(s + e, c.Font, c.Width, f);
                if (size.Height <= r.Height)
                {
                    break;
                }
                s = s.Substring(0, s.Length - 1);
                e = "...";
            }
            g.DrawString(s + e, c.Font, new Pen(c.ForeColor).Brush, r, f);
        }

        /// <summary>
        /// Maps the nine ContentAlignment values to horizontal and vertical StringAlignment; any
        /// other value leaves the format unchanged.
        /// </summary>
        void ContentAlignmentToStringFormat(StringFormat sf, ContentAlignment ca)
        {
            switch (ca)
            {
                case ContentAlignment.TopLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
            }
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            invalidated = true;
        }

        /// <summary>
        /// Builds the window from three slices. The middle slice, minus its last 2 source rows, is
        /// stretched to fill between the top and bottom heights. The top and bottom slices are then
        /// stretched to the buffer width over it.
        /// </summary>
        private void Render(Graphics g)
        {
            var top = Resources.window_top;
            var mid = Resources.window_middle;
            var btm = Resources.window_bottom;
				    var bb = _backbuffer;

            // Despite the names, sr is the destination and dr the source rectangle.
            var sr = new Rectangle(0, top.Height, bb.Width, bb.Height - (top.Height) - btm.Height);
            var dr = new Rectangle(0, 0, mid.Width, mid.Height - 2);
            g.DrawImage(mid, sr, dr, GraphicsUnit.Pixel);

            Rectangle trg = new Rectangle(0, 0, bb.Width, top.Height);
            Rectangle trt = new Rectangle(0, 0, top.Width, top.Height);
            g.DrawImage(top, trg, trt, GraphicsUnit.Pixel);

            var brg = new Rectangle(0, bb.Height - btm.Height, bb.Width, btm.Height);
            var brt = new Rectangle(0, 0, btm.Width, btm.Height);
            g.DrawImage(btm, brg, brt, GraphicsUnit.Pixel);

            // The bell frame is centered horizontally in the hidden _bell panel and placed a third
            // of the way into its vertical slack; for a frame w pixels wide, x = 17 + (290 - w) /
            // 2 + _bell_x.
            Image anim = _idxAnim < _anim.Length ? _anim[_idxAnim] : null;
            if (anim != null)
            {
                Rectangle tr = new Rectangle(0, 0, anim.Width, anim.Height);
                Rectangle r = new Rectangle((int)(_bell.Location.X + _bell_x +
                    (_bell.Size.Width - tr.Width) / 2),
                    _bell.Location.Y + (_bell.Size.Height - tr.Height) / 3,
                    tr.Width, tr.Height);
                g.DrawImage(anim, r, 0, 0, anim.Width, anim.Height, GraphicsUnit.Pixel);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sets up the geometry and starts the show animation; the window sits 2 px from the
            // working area's right edge.
            _display = Screen.GetWorkingArea(this);

            _backbuffer = new Bitmap(
                this.ClientSize.Width,
                this.ClientSize.Height,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            _frame = FancyButton.CreateFancyFrame(50, 2, 2,
                ClientSize.Width - 5,
                ClientSize.Height - 5);

            // Target is set before Value: Target copies the current _v (0) into the start, then
            // Value overwrites the start with Bottom. With Bottom=1040, the slide runs from 1040
            // to 796.
            _slide.Target = _display.Bottom - ClientSize.Height;
            _visibility.Target = 1;

            Location = new Point(_display.Right - ClientSize.Width - 2,
                (int)(_slide.Value = _display.Bottom));
            Visible = true;

            // Stopwatches start before the timer so the first tick can read them.
            _tiBell = Stopwatch.StartNew();
            _tiShake = Stopwatch.StartNew();
            _tiAction = Stopwatch.StartNew();
            _ti.Start();

            _infoClip.Text = string.Empty;
            _infoCnip.Text = string.Empty;

        }

        /// <summary>
        /// Left empty: every pixel of the form comes from the back buffer passed to SetSkin.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        bool CanClose
        {
            get
            {
                // True once hiding was requested and the popup is either nearly transparent or
                // within 2 px of the working area's bottom.
                return ((_visibility.Value < 0.01
                    || (Math.Abs(_slide.Value - _display.Bottom)) < 2)
                    && _closing);
            }
        }

        /// <summary>
        /// Restarting _tiAction resets k to 0, and the new targets start from the current values,
        /// so hiding can begin in mid-show.
        /// </summary>
        public void PerformHide()
        {
            _tiAction.Reset();
            _tiAction.Start();

            _closing = true;
            _visibility.Target = 0;
            _slide.Target = _display.Bottom;
        }

				/// <summary>
				/// The first Close starts the hide animation and is cancelled; the tick calls Close
				/// again once CanClose holds.
				/// </summary>
				protected override void OnClosing(CancelEventArgs e)
        {
            if (false == _closing)
                PerformHide();
            e.Cancel = !CanClose;
        }

        public enum Button
        {
            Unknown = 0,
            OffHook = 1,
            OffHookLoud = 2,
            OnHook = 3,
        }

        public delegate void ButtonEventHandler(Button b);

        public event ButtonEventHandler ButtonEvent;

        private void RiseButtonEvent(Button b)
        {
            if (ButtonEvent != null)
                ButtonEvent(b);
        }

        /// <summary>
        /// Close only starts the hide animation here, so ButtonEvent is raised while the popup is
        /// still on screen.
        /// </summary>
        private void _btnOffHook_Click(object sender, EventArgs e)
        {
            Close();
            RiseButtonEvent(Button.OffHook);
        }

        private void _btnOnHook_Click(object sender, EventArgs e)
        {
            Close();
            RiseButtonEvent(Button.OnHook);
        }


        /// <summary>
        /// Accumulates caller details across Present calls; a null argument keeps the previous
        /// value.
        /// </summary>
        private class CallInfo
        {
            private string _CLIP;
            private string _CNIP;
            private string _NAME;

            // EU-21776: Picture does not match remote side.
            public Bitmap PHOTO;

            public string CLIP
            {
                // Getters return "" for a missing CLIP or CNIP.
                get { return _CLIP != null ? _CLIP : ""; }
            }

            public string CNIP
            {
                get { return _CNIP != null ? _CNIP : ""; }
            }

            public string NAME
            {
                get { return _NAME != null ? _NAME : CNIP; }
            }

            public void Merge(string clip, string cnip, string name, Bitmap pic)
            {
                // Together with the next line, any non-null clip, including "", replaces the
                // stored value.
                if (!string.IsNullOrEmpty(clip)) _CLIP = clip;
                if (clip != null) _CLIP = clip;
                if (cnip != null) _CNIP = cnip;
                if (name != null) _NAME = name;
                // EU-21776: Picture does not match remote side.
                if (pic != null) PHOTO = pic;
            }
        }

        private void _btnOffHookLoud_Click(object sender, EventArgs e)
        {
						Close();
						RiseButtonEvent(Button.OffHookLoud);
        }

				protected override void Dispose(bool disposing)
				{
						if (disposing && (components != null))
						{
								components.Dispose();
						}
						base.Dispose(disposing);
				}

        private IContainer components = null;
        private Panel _bell;
        private Label _infoCnip;
        private FancyButton _btnOnHook;
        private FancyButton _btnOffHook;
        private PictureBox _clip;
        private Panel _sink;
        private FancyButton _btnOffHookLoud;
        private Label _infoClip;

        /// <summary>
        /// The labels and the bell panel are hidden here because the tick draws them itself; the
        /// client area is 324 by 244.
        /// </summary>
        private void InitializeComponent()
        {
            this._bell = new Panel();
            this._infoCnip = new Label();
            this._btnOnHook = new FancyButton();
            this._btnOffHook = new FancyButton();
            this._clip = new PictureBox();
            this._sink = new Panel();
            this._infoClip = new Label();
            this._btnOffHookLoud = new FancyButton();
            ((ISupportInitialize)(this._clip)).BeginInit();
            this._sink.SuspendLayout();
            this.SuspendLayout();
            //
            // _bell
            //
            this._bell.Location = new Point(17, 27);
            this._bell.Name = "_bell";
            this._bell.Size = new Size(290, 34);
            this._bell.TabIndex = 0;
            this._bell.Text = "{X=103,Y=64}";
            this._bell.Visible = false;
            //
            // _infoCnip
            //
            this._infoCnip.BackColor = Color.Transparent;
            this._infoCnip.Font = new Font("Arial", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this._infoCnip.ForeColor = Color.White;
            this._infoCnip.Location = new Point(88, 10);
            this._infoCnip.Name = "_infoCnip";
            this._infoCnip.Size = new Size(199, 25);
            this._infoCnip.TabIndex = 1;
            this._infoCnip.Text = "Max Sample";
            this._infoCnip.TextAlign = ContentAlignment.MiddleLeft;
            this._infoCnip.Visible = false;
            //
            // _btnOnHook
            //
            this._btnOnHook.BackColor = Color.Transparent;
            this._btnOnHook.BackgroundImage = Resources.onhook;
            this._btnOnHook.BackgroundImageLayout = ImageLayout.Center;
            this._btnOnHook.Caption = "";
            this._btnOnHook.Cursor = Cursors.Hand;
            this._btnOnHook.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this._btnOnHook.ForeColor = Color.Red;
            this._btnOnHook.Location = new Point(216, 180);
            this._btnOnHook.Margin = new Padding(6, 5, 6, 5);
            this._btnOnHook.Name = "_btnOnHook";
            this._btnOnHook.Size = new Size(100, 50);
            this._btnOnHook.TabIndex = 1;
            this._btnOnHook.Click += new EventHandler(this._btnOnHook_Click);
            //
            // _btnOffHook
            //
            this._btnOffHook.BackColor = Color.Transparent;
            this._btnOffHook.BackgroundImage = Resources.offhook;
            this._btnOffHook.BackgroundImageLayout = ImageLayout.Center;
            this._btnOffHook.Caption = "";
            this._btnOffHook.Cursor = Cursors.Hand;
            this._btnOffHook.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this._btnOffHook.ForeColor = Color.FromArgb(0, 192, 0);
            this._btnOffHook.Location = new Point(8, 180);
            this._btnOffHook.Margin = new Padding(6, 5, 6, 5);
            this._btnOffHook.Name = "_btnOffHook";
            this._btnOffHook.Size = new Size(100, 50);
            this._btnOffHook.TabIndex = 0;
            this._btnOffHook.Click += new EventHandler(this._btnOffHook_Click);
            //
            // _clip
            //
            this._clip.Image = Resources.silhouette;
            this._clip.Location = new Point(10, 10);
            this._clip.Name = "_clip";
            this._clip.Size = new Size(72, 76);
            this._clip.SizeMode = PictureBoxSizeMode.Zoom;
            this._clip.TabIndex = 9;
            this._clip.TabStop = false;
            this._clip.Text = "{X=167,Y=103}";
            //
            // _sink
            //
            this._sink.BackColor = Color.FromArgb(80, 87, 97);
            this._sink.Controls.Add(this._clip);
            this._sink.Controls.Add(this._infoClip);
            this._sink.Controls.Add(this._infoCnip);
            this._sink.Location = new Point(17, 77);
            this._sink.Name = "_sink";
            this._sink.Size = new Size(290, 95);
            this._sink.TabIndex = 10;
            //
            // _infoClip
            //
            this._infoClip.BackColor = Color.Transparent;
            this._infoClip.Font = new Font("Arial", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this._infoClip.ForeColor = Color.White;
            this._infoClip.Location = new Point(88, 35);
            this._infoClip.Name = "_infoClip";
            this._infoClip.Size = new Size(199, 25);
            this._infoClip.TabIndex = 1;
            this._infoClip.Text = "+1 555 0100-0000";
            this._infoClip.TextAlign = ContentAlignment.MiddleLeft;
            this._infoClip.Visible = false;
            //
            // _btnOffHookLoud
            //
            this._btnOffHookLoud.BackColor = Color.Transparent;
            this._btnOffHookLoud.BackgroundImage = Resources.offhookloud;
            this._btnOffHookLoud.BackgroundImageLayout = ImageLayout.Center;
            this._btnOffHookLoud.Caption = "";
            this._btnOffHookLoud.Cursor = Cursors.Hand;
            this._btnOffHookLoud.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this._btnOffHookLoud.ForeColor = Color.FromArgb(0, 192, 0);
            this._btnOffHookLoud.Location = new Point(111, 180);
            this._btnOffHookLoud.Margin = new Padding(6, 5, 6, 5);
            this._btnOffHookLoud.Name = "_btnOffHookLoud";
            this._btnOffHookLoud.Size = new Size(100, 50);
            this._btnOffHookLoud.TabIndex = 0;
            this._btnOffHookLoud.Click += new EventHandler(this._btnOffHookLoud_Click);
            //
            // IncomingCallPopupForm
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(87, 95, 106);
            this.ClientSize = new Size(324, 244);
            this.Controls.Add(this._sink);
            this.Controls.Add(this._bell);
            this.Controls.Add(this._btnOnHook);
            this.Controls.Add(this._btnOffHookLoud);
            this.Controls.Add(this._btnOffHook);
            this.Name = "IncomingCallPopupForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "IncomingCallPopupForm";
            this.TopMost = true;
            ((ISupportInitialize)(this._clip)).EndInit();
            this._sink.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
