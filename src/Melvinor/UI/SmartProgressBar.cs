using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Progress bar that turns to marquee when its value has not changed for Timeout milliseconds (unless
    /// IgnoreMarquee), and back to the value when the next one comes.
    /// </summary>
    public class SmartProgressBar : ProgressBar
    {
        private readonly Timer _timer = new Timer();

        public SmartProgressBar()
        {
            Timeout = 5000;
            _timer.Tick += _timer_Tick;
        }

        [DefaultValue(false)]
        public bool IgnoreMarquee { get; set; }

        /// <summary>Milliseconds without a new value before the bar goes marquee.</summary>
        [DefaultValue(5000)]
        public int Timeout
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(1, value); }
        }

        public new int Value
        {
            get { return base.Value; }
            set
            {
                Style = ProgressBarStyle.Blocks;
                base.Value = value;
                Restart();
            }
        }

        private void Restart()
        {
            _timer.Stop();
            if (Enabled && Visible)
                _timer.Start();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            if (!IgnoreMarquee && Enabled)
                Style = ProgressBarStyle.Marquee;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            Restart();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (!Enabled)
                Style = ProgressBarStyle.Blocks;
            Restart();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
