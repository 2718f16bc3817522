using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// A hint beside the mouse over a control: the text given by Update shows once the mouse
    /// has rested for Delay milliseconds; Reset hides it when the mouse moves on.
    /// </summary>
    public class Hinter : Component
    {
        private readonly ToolTip _tip = new ToolTip();
        private readonly Timer _timer = new Timer();
        private Control _control;
        private string _text;
        private bool _shown;

        public Hinter()
        {
            Delay = 500;
            _timer.Tick += new EventHandler(NtTick);
        }

        /// <summary>milliseconds the mouse rests before the hint shows</summary>
        public int Delay { get; set; }

        public Color BackColor
        {
            get { return _tip.BackColor; }
            set { _tip.BackColor = value; }
        }

        public Color ForeColor
        {
            get { return _tip.ForeColor; }
            set { _tip.ForeColor = value; }
        }

        public void Init(Control control)
        {
            _control = control;
        }

        /// <summary>
        /// the text to show; null or empty shows nothing
        /// </summary>
        public void Update(string text)
        {
            _text = text;
            if (String.IsNullOrEmpty(text))
                Reset(true);
            else if (_shown)
                Show();
            else if (!_timer.Enabled)
                Restart();
        }

        /// <summary>
        /// hides the hint; it shows again after Delay
        /// </summary>
        public void Reset()
        {
            Reset(false);
        }

        /// <summary>
        /// hides the hint; when leaving, it shows again only after the next Update
        /// </summary>
        public void Reset(bool leaving)
        {
            _timer.Stop();
            if (_shown && _control != null) _tip.Hide(_control);
            _shown = false;
            if (!leaving && !String.IsNullOrEmpty(_text)) Restart();
        }

        private void Restart()
        {
            _timer.Interval = Math.Max(1, Delay);
            _timer.Start();
        }

        private void NtTick(object sender, EventArgs e)
        {
            _timer.Stop();
            Show();
        }

        private void Show()
        {
            if (_control == null || !_control.IsHandleCreated || String.IsNullOrEmpty(_text)) return;
            Point p = _control.PointToClient(Cursor.Position);
            _tip.Show(_text, _control, p.X + 16, p.Y + 16);
            _shown = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
                _tip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
