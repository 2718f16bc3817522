/*
 * Base form for the application's dialogs: it makes the form frameless, sets the application icon
 * and adds a header close button. Header clicks are mapped to close or minimize. An extra
 * system-menu entry is added on load, and WndProc answers its command by opening a FormSlideTile.
 * Subclasses can override HelpTopic and the placement hooks, which run after load and on close. A
 * timer tick raises opacity with the time elapsed since the form was first shown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using Melvinor.UI;

using InternalDB.Interfaces;
using Microsoft;

using Melvinor.Diagnostics;

namespace ZALRIRO.UI
{
    public class ObleniaForm : MelvinorForm, IHelpContext
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer _tiShow;

        #region constructor & destructor

        public ObleniaForm()
        {
            InitializeComponent();

            this.Frameless = true;

            this.Icon = ZALRIRO.UI.Properties.Resources.ApplicationIcon;

            // add close button
            this.Header.ButtonsRight.Add(MelvinorHeader.ButtonKind.Close);

            // event handlers (click)
            this.HeaderButtonClick += new EventHandler<HeaderButtonEventArgs>(this.ObleniaForm_HeaderButtonClick);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Closes the form and records the given context as the reason; Unknown leaves the form
        /// open and the reason unchanged.
        /// </summary>
        public virtual void HandleProgressCloseReason(UserHelpContext progressResult)
        {
            if (progressResult != UserHelpContext.Unknown)
            {
                CloseReasonUserHelpContext = progressResult;
                this.Close();
            }
        }
        /// <summary>
        /// Keeps its default value until HandleProgressCloseReason stores a context and closes the
        /// form.
        /// </summary>
        public UserHelpContext CloseReasonUserHelpContext;

        protected virtual void RestoreWindowPlacement()
        {

        }
        protected virtual void StoreWindowPlacement()
        {
        }

        /// <summary>
        /// Brings to front given form.
        /// </summary>
        /// <param name="f">Form to bring to front; may be null</param>
        public static void BringFormToFront(Form f)
        {
            // A null form is ignored.
            if (null == f)
                return;

            // The form is restored to normal size before being brought to the foreground. Any
            // exception, for example from reading Handle on a disposed form, is swallowed, so
            // callers need no error handling.
            try
            {
                f.WindowState = FormWindowState.Normal;
                Microsoft.WinApi.SetForegroundWindow(f.Handle);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// GetSystemMenu with bRevert false returns the window's own modifiable copy of the system
        /// menu.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", EntryPoint = "InsertMenu")]
        private static extern bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);

        /// <summary>
        /// Windows sends WM_SYSCOMMAND for system-menu choices; WndProc watches it for IDM_EXTRA.
        /// </summary>
        public const Int32 WM_SYSCOMMAND = 0x112;
        public const Int32 MF_SEPARATOR = 0x800;
        public const Int32 MF_BYPOSITION = 0x400;
        public const Int32 MF_STRING = 0x0;

        /// <summary>
        /// Command id of the extra system-menu item. It is far below the system's own command ids,
        /// so WndProc can tell it apart.
        /// </summary>
        public const Int32 IDM_EXTRA = 1000;

        #region IHelpContext Members

        public virtual string HelpTopic
        {
            get { return "index.htm"; }
        }

        /// <summary>
        /// Opens the help file at the topic given by HelpTopic, which subclasses may override.
        /// </summary>
        void IHelpContext.GiveHint()
        {
            HelpFileContext.Show(this, HelpFileContext.HelpFile, this.HelpTopic);
        }

        #endregion

        /// <summary>
        /// Close and DialogClose both close the form, Minimize minimizes it, and every other header
        /// button is ignored.
        /// </summary>
        private void ObleniaForm_HeaderButtonClick(object sender, HeaderButtonEventArgs e)
        {
            switch (e.Button)
            {

                case MelvinorHeader.ButtonKind.Close:
                case MelvinorHeader.ButtonKind.DialogClose:
                    this.Close();
                    break;
                case MelvinorHeader.ButtonKind.Minimize:
                    this.WindowState = FormWindowState.Minimized;
                    break;
                default:
                    break;

            }
        }


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Stores the window placement before the base closed handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            StoreWindowPlacement();

            base.OnClosed(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Adds a separator at position 5 and the extra item at position 6, counted by position
            // because of MF_BYPOSITION. RestoreWindowPlacement then runs once the base load
            // handling is done.
            IntPtr hMenu = GetSystemMenu(Handle, false);
            InsertMenu( hMenu, 5, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty);
            InsertMenu( hMenu, 6, MF_BYPOSITION | MF_STRING, IDM_EXTRA, "$GigaSlide");

            RestoreWindowPlacement();
        }

        /// <summary>
        /// Makes sure the stopwatch starts only on the first Shown event, so showing the form again
        /// does not restart the fade.
        /// </summary>
        bool _wasShown;
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if(!DesignMode)
            {
                if(!_wasShown)
                {
                    _tiShow.Tag = Stopwatch.StartNew();
                    _wasShown = true;
                }
            }
        }

        /// <summary>
        /// If no stopwatch is stored yet, the timer stops itself.
        /// </summary>
        private void _tiShow_Tick(object sender, EventArgs e)
        {
            Stopwatch sw = _tiShow.Tag as Stopwatch;
            if (null == sw)
            {
                _tiShow.Stop();
                return;
            }
            // Opacity is the elapsed time times 0.01, so 40 ms gives 0.4. Past 100 ms the value is
            // clamped to 1, the timer stops and the form is repainted fully opaque.
            float f = sw.ElapsedMilliseconds * 0.01f;
            if (f > 1)
            {
                _tiShow.Stop();
                f = 1;
                Microsoft.WinApi.SetForegroundWindow(this.Handle);
                this.Opacity = f;
                this.Refresh();
            }
            else
            {
                Microsoft.WinApi.SetForegroundWindow(this.Handle);
                this.Opacity = f;
            }
        }

        /// <summary>
        /// Handles the extra system-menu command itself; all other messages go to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SYSCOMMAND)
            {
                IntPtr wparam = m.WParam;
                int num1 = wparam.ToInt32();
                if (num1 == IDM_EXTRA)
                {
                    // Each choice opens a new FormSlideTile. Returning early keeps base.WndProc
                    // from processing a command the system does not know.
                    FormSlideTile fst = new FormSlideTile();
                    fst.Show();
                    return;
                }
            }
            base.WndProc(ref m);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._tiShow = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // _pnTopGlow
            // 
            this._pnTopGlow.Location = new System.Drawing.Point(0, 40);
            // 
            // _pnMaster
            // 
            this._pnMaster.Location = new System.Drawing.Point(0, 50);
            this._pnMaster.Size = new System.Drawing.Size(454, 281);
            // 
            // _tiShow
            // 
            this._tiShow.Interval = 30;
            this._tiShow.Tick += new System.EventHandler(this._tiShow_Tick);
            // 
            // ObleniaForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(454, 356);
            this.MinimumSize = new System.Drawing.Size(462, 387);
            this.Name = "ObleniaForm";
            this.Text = "ObleniaForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Contains all log messages of UI.
        /// </summary>
        public static Logger Log = new Logger("UI");

    }
}
