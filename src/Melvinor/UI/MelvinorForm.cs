/*
 * Builds a window from four docked parts and adds its own framing, sizing and system
 * notifications. Header button clicks are re-raised as HeaderButtonClick with the form as sender.
 * When Frameless, the system border goes, the form paints a thin border of its own, and dragging
 * the footer's right corner resizes the window. Session and power events are subscribed while the
 * handle exists and turned into Nt events. A /dev watcher, made for the first NtDeviceArrival
 * handler, reports ttyACM and ttyUSB nodes on the UI thread. Static helpers read Point and Size
 * text back for window placement.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Melvinor.UI
{
    /// <summary>
    /// Base window of the program: a header (caption and buttons), a glow line below it, the master panel that holds
    /// the content and a footer with the size grip. Frameless, it draws its own border and is moved by its header.
    /// It forwards the system's shutdown, log-off, standby and resume, and the arrival of serial devices.
    /// </summary>
    public class MelvinorForm : Form
    {
        #region fields

        /// <summary>
        /// The size grip is drawn 18 pixels in from the footer's corner and is 16 pixels high, so
        /// it fits in 25.
        /// </summary>
        private const int FOOTER_HEIGHT = 25;

        protected Panel _pnTopGlow;
        protected Panel _pnMaster;
        private readonly MelvinorHeader _header;
        private readonly Panel _pnFooter;
        private bool _frameless;
        /// <summary>
        /// _sizeStart and _sizeOrigin hold the screen point and window size when a corner drag
        /// began; _sizing marks a drag in progress.
        /// </summary>
        private Point _sizeStart;
        private Size _sizeOrigin;
        private bool _sizing;
        /// <summary>
        /// Stays null until NtDeviceArrival first gets a handler and /dev exists.
        /// </summary>
        private FileSystemWatcher _devWatcher;
        private EventHandler<UsbDeviceChangedEventArgs> _deviceArrival;

        #endregion

        #region constructor

        public MelvinorForm()
        {
            // Layout is suspended so docking is worked out once, not after each Add.
            SuspendLayout();
            _pnMaster = new Panel();
            _pnMaster.Dock = DockStyle.Fill;
            _pnMaster.Name = "_pnMaster";

            _pnTopGlow = new Panel();
            _pnTopGlow.Dock = DockStyle.Top;
            _pnTopGlow.Height = 10;
            _pnTopGlow.Name = "_pnTopGlow";
            _pnTopGlow.Paint += _pnTopGlow_Paint;

            _pnFooter = new Panel();
            _pnFooter.Dock = DockStyle.Bottom;
            _pnFooter.Height = FOOTER_HEIGHT;
            _pnFooter.Paint += _pnFooter_Paint;
            _pnFooter.MouseDown += _pnFooter_MouseDown;
            _pnFooter.MouseMove += _pnFooter_MouseMove;
            _pnFooter.MouseUp += delegate { _sizing = false; };

            _header = new MelvinorHeader();
            // Re-raised with the form as sender, so handlers see the form rather than the header.
            _header.NtButtonClick += delegate(object sender, HeaderButtonEventArgs e) { HeaderButtonClick(this, e); };

            // docking runs from the last control to the first: header, footer, glow, then the master fills the rest
            Controls.Add(_pnMaster);
            Controls.Add(_pnTopGlow);
            Controls.Add(_pnFooter);
            Controls.Add(_header);
            ResumeLayout(false);
        }

        #endregion

        #region public interface

        /// <summary>Without the system's border and title: the header is the title bar.</summary>
        [DefaultValue(false)]
        public bool Frameless
        {
            get { return _frameless; }
            set
            {
                _frameless = value;
                // Turning Frameless off always gives Sizable, whatever border style the form had
                // before.
                FormBorderStyle = value ? FormBorderStyle.None : FormBorderStyle.Sizable;
                // Invalidate(true) repaints the children too, so the size grip and border appear
                // or vanish together.
                Invalidate(true);
            }
        }

        [Browsable(false)]
        public MelvinorHeader Header
        {
            get { return _header; }
        }

        public event EventHandler<HeaderButtonEventArgs> HeaderButtonClick = delegate { };

        #endregion

        #region system events

        /// <summary>
        /// Handlers may set Cancel on the arguments; it is copied back to the session ending
        /// request.
        /// </summary>
        public event EventHandler<MessageEventArgs> NtSystemShutdown = delegate { };
        public event EventHandler<MessageEventArgs> NtSystemUserLogoff = delegate { };
        public event EventHandler<MessageEventArgs> NtSystemStandbyQuery = delegate { };
        public event EventHandler NtSystemStandby = delegate { };
        public event EventHandler NtSystemResumed = delegate { };

        /// <summary>
        /// A serial device node appeared (/dev/ttyACM*, /dev/ttyUSB* where the system has /dev); watched only while
        /// someone listens.
        /// </summary>
        public event EventHandler<UsbDeviceChangedEventArgs> NtDeviceArrival
        {
            add
            {
                _deviceArrival += value;
                // Where there is no /dev directory, no watcher is made and the event never fires.
                // Once made, the watcher lives until Dispose.
                if (_devWatcher == null && Directory.Exists("/dev"))
                {
                    _devWatcher = new FileSystemWatcher("/dev", "tty*");
                    _devWatcher.Created += _devWatcher_Created;
                    _devWatcher.EnableRaisingEvents = true;
                }
            }
            remove { _deviceArrival -= value; }
        }

        private void _devWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // For example ttyUSB0 passes, while tty1 or ttyS0 are ignored.
            if (!e.Name.StartsWith("ttyACM") && !e.Name.StartsWith("ttyUSB"))
                return;
            // FileSystemWatcher raises Created on a worker thread, so BeginInvoke moves the raise
            // to the UI thread. Without a handle there is nothing to queue on and the arrival is
            // dropped.
            if (IsHandleCreated && _deviceArrival != null)
                BeginInvoke(_deviceArrival, this, new UsbDeviceChangedEventArgs(e.FullPath));
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            var args = new MessageEventArgs();
            // Any reason other than Logoff, such as SystemShutdown, is reported as shutdown.
            if (e.Reason == SessionEndReasons.Logoff)
                NtSystemUserLogoff(this, args);
            else
                NtSystemShutdown(this, args);
            e.Cancel = args.Cancel;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only Suspend and Resume are passed on; StatusChange is ignored.
            if (e.Mode == PowerModes.Suspend)
                NtSystemStandby(this, EventArgs.Empty);
            else if (e.Mode == PowerModes.Resume)
                NtSystemResumed(this, EventArgs.Empty);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // SystemEvents are static, so the handlers are removed in OnHandleDestroyed to stop
            // them firing for, and holding on to, a form whose handle is gone.
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _devWatcher != null)
            {
                _devWatcher.Dispose();
                _devWatcher = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region painting and sizing

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Repaints the header, which holds the caption, whenever the form's text changes.
            _header.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_frameless)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(35, 39, 50), ButtonBorderStyle.Solid);
        }

        private void _pnTopGlow_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rc = _pnTopGlow.ClientRectangle;
            // A zero-height rectangle would make LinearGradientBrush throw, so nothing is drawn.
            if (rc.Height <= 0)
                return;
            // Fades from dark grey into the master panel's back colour, so the glow meets the
            // content without an edge.
            using (var br = new LinearGradientBrush(rc, Color.FromArgb(87, 95, 106), _pnMaster.BackColor, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(br, rc);
        }

        private void _pnFooter_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rc = _pnFooter.ClientRectangle;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, rc.Width, 0);
            if (_frameless)
                ControlPaint.DrawSizeGrip(e.Graphics, _pnFooter.BackColor, rc.Width - 18, rc.Height - 18, 16, 16);
        }

        private void _pnFooter_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right 20 pixels of the footer start a drag, the same strip where the cursor
            // changes.
            if (_frameless && e.Button == MouseButtons.Left && e.X > _pnFooter.Width - 20)
            {
                _sizing = true;
                // Screen coordinates keep the delta correct while the footer itself moves with the
                // growing window.
                _sizeStart = _pnFooter.PointToScreen(e.Location);
                _sizeOrigin = Size;
            }
        }

        private void _pnFooter_MouseMove(object sender, MouseEventArgs e)
        {
            _pnFooter.Cursor = (_frameless && e.X > _pnFooter.Width - 20) ? Cursors.SizeNWSE : Cursors.Default;
            if (!_sizing)
                return;
            Point p = _pnFooter.PointToScreen(e.Location);
            // New size is the start size plus mouse travel: from 800×600, a drag from (1000,700)
            // to (1040,690) gives 840×590.
            Size = new Size(_sizeOrigin.Width + p.X - _sizeStart.X, _sizeOrigin.Height + p.Y - _sizeStart.Y);
        }

        #endregion

        #region window placement

        /// <summary>A point as Point.ToString writes it, "{X=10,Y=20}".</summary>
        protected static Point PointFromString(string s)
        {
            // Takes the first two integers with their signs: "{X=-8,Y=20}" gives (-8, 20).
            int[] v = NumbersOf(s);
            return new Point(v[0], v[1]);
        }

        /// <summary>A size as Size.ToString writes it, "{Width=739, Height=479}".</summary>
        protected static Size SizeFromString(string s)
        {
            int[] v = NumbersOf(s);
            return new Size(v[0], v[1]);
        }

        private static int[] NumbersOf(string s)
        {
            // Text with fewer than two numbers throws on m[1], and a number outside int range
            // makes int.Parse throw.
            MatchCollection m = Regex.Matches(s, @"-?\d+");
            return new int[] { int.Parse(m[0].Value), int.Parse(m[1].Value) };
        }

        #endregion
    }
}
