/*
 * A status row control that shows an icon for the state of one step, a message and, while a
 * countdown runs, the whole seconds left. The constructor builds the layout in code. StartTimeout
 * turns the Timeout property into a fixed deadline and shows the timer label. A one-second timer
 * then calls ShowTimeLeft to rewrite that label until the deadline passes or StopTimeout is
 * called. Timeout has to be set before StartTimeout, because it is read only there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Oblenia.Wording;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    /// <summary>
    /// One step of a progress list: a status icon, its message and, while a timeout runs, the time left.
    /// </summary>
    public class ViewProgressItem : UserControl
    {
        public enum StatusIconE
        {
            Success,
            Error,
            Pending
        }

        #region fields

        private readonly PictureBox _pbIcon = new PictureBox();
        private readonly Label _lbMessage = new Label();
        private readonly Label _lbTimer = new Label();
        private readonly Timer _tiCountdown = new Timer();
        private StatusIconE _statusIcon = StatusIconE.Pending;
        private int _timeout;
        private DateTime _deadline;

        #endregion

        public ViewProgressItem()
        {
            _pbIcon.Size = new Size(16, 16);
            _pbIcon.SizeMode = PictureBoxSizeMode.Zoom;
            _pbIcon.Margin = new Padding(0, 0, 3, 0);

            _lbMessage.AutoSize = true;
            _lbTimer.AutoSize = true;
            _lbTimer.Visible = false;

            var flow = new FlowLayoutPanel();
            flow.AutoSize = true;
            flow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flow.WrapContents = false;
            flow.Dock = DockStyle.Fill;
            flow.Controls.Add(_pbIcon);
            flow.Controls.Add(_lbMessage);
            flow.Controls.Add(_lbTimer);
            Controls.Add(flow);

            _tiCountdown.Interval = 1000;
            // A Windows Forms timer raises Tick on the UI thread, so ShowTimeLeft can set the
            // label text directly.
            _tiCountdown.Tick += delegate { ShowTimeLeft(); };

            // Goes through the property rather than the field so that the picture box gets its
            // first image.
            StatusIcon = StatusIconE.Pending;
        }

        #region properties

        public StatusIconE StatusIcon
        {
            get { return _statusIcon; }
            set
            {
                _statusIcon = value;
                switch (value)
                {
                    case StatusIconE.Success: _pbIcon.Image = Resources.green_check_mark; break;
                    case StatusIconE.Error: _pbIcon.Image = Resources.detail_ico_error; break;
                    // Pending, and any value outside the enum, shows the info icon.
                    default: _pbIcon.Image = Resources.detail_ico_info; break;
                }
            }
        }

        public string StatusMessage
        {
            get { return _lbMessage.Text; }
            set { _lbMessage.Text = value; }
        }

        /// <summary>Time in milliseconds that StartTimeout counts down.</summary>
        [DefaultValue(0)]
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        [DefaultValue(false)]
        public bool IsTimerVisible
        {
            get { return _lbTimer.Visible; }
            set { _lbTimer.Visible = value; }
        }

        #endregion

        #region timeout

        public void StartTimeout()
        {
            // The deadline is fixed here, so changing Timeout while a countdown runs has no effect
            // on it.
            _deadline = DateTime.Now.AddMilliseconds(_timeout);
            IsTimerVisible = true;
            ShowTimeLeft();
            _tiCountdown.Start();
        }

        public void StopTimeout()
        {
            _tiCountdown.Stop();
            IsTimerVisible = false;
        }

        private void ShowTimeLeft()
        {
            // Rounds up, so 2.3 s left shows as 3 and the label reaches 0 only once the deadline
            // has passed.
            int left = (int)Math.Ceiling((_deadline - DateTime.Now).TotalSeconds);
            if (left <= 0)
            {
                left = 0;
                // The timer stops itself at zero, but the label stays visible until StopTimeout
                // hides it.
                _tiCountdown.Stop();
            }
            _lbTimer.Text = CommonWording.UI_BTH_PAIR_TIME_LEFT + " " + left + " s";
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is a component rather than a child control, so it is not disposed with
            // Controls and is released here.
            if (disposing)
                _tiCountdown.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
