/*
 * A small control with a row of two buttons and a hidden panel below them. Search again raises
 * ButtonClick_SearchAgain, and the advanced button shows or hides the panel, which holds a wrapped
 * hint, an address field and a connect button. Clicking connect or pressing Enter in the field
 * trims the entered text and raises ButtonClick_Connect with it, unless the text is empty. The
 * button texts and the hint are set from outside through the properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.Lib.UI
{
    /// <summary>
    /// The buttons under a connection's hints: search again, and "advanced" that opens the manual connection: a text,
    /// a field for the address and a button that hands the address on (ButtonClick_Connect).
    /// </summary>
    public class SearchAndAdvancedControl : UserControl
    {
        public delegate void ConnectManuallyDataCallback(string UserData);

        #region fields

        private readonly Button _btnSearchAgain = new Button();
        private readonly Button _btnAdvanced = new Button();
        private readonly Button _btnConnect = new Button();
        private readonly Label _lbConnection = new Label();
        private readonly TextBox _tbConnection = new TextBox();
        private readonly FlowLayoutPanel _pnAdvanced = new FlowLayoutPanel();

        #endregion

        public SearchAndAdvancedControl()
        {
            _btnSearchAgain.AutoSize = true;
            _btnSearchAgain.Click += delegate { ButtonClick_SearchAgain(this, EventArgs.Empty); };
            _btnAdvanced.AutoSize = true;
            _btnAdvanced.Click += delegate { _pnAdvanced.Visible = !_pnAdvanced.Visible; };

            _lbConnection.AutoSize = true;
            // A width limit of 400 with height 0 makes the hint wrap at 400 pixels and grow taller
            // as needed.
            _lbConnection.MaximumSize = new Size(400, 0);
            _tbConnection.Width = 200;
            _tbConnection.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Keeps the Enter key from reaching the text box once the connect is handled.
                    e.SuppressKeyPress = true;
                    Connect();
                }
            };
            _btnConnect.AutoSize = true;
            _btnConnect.Click += delegate { Connect(); };

            _pnAdvanced.AutoSize = true;
            _pnAdvanced.Dock = DockStyle.Top;
            _pnAdvanced.Visible = false;
            _pnAdvanced.Controls.Add(_lbConnection);
            // The flow break puts the field and the connect button on a new line under the hint.
            _pnAdvanced.SetFlowBreak(_lbConnection, true);
            _pnAdvanced.Controls.Add(_tbConnection);
            _pnAdvanced.Controls.Add(_btnConnect);

            var buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Dock = DockStyle.Top;
            buttons.Controls.Add(_btnSearchAgain);
            buttons.Controls.Add(_btnAdvanced);

            // With Dock set to Top, the control added last is docked first, so the button row ends
            // up above the advanced panel.
            Controls.Add(_pnAdvanced);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler ButtonClick_SearchAgain = delegate { };
        public event ConnectManuallyDataCallback ButtonClick_Connect = delegate { };

        #region properties

        public string ButtonText_SearchAgain
        {
            get { return _btnSearchAgain.Text; }
            set { _btnSearchAgain.Text = value; }
        }

        public string ButtonText_Advanced
        {
            get { return _btnAdvanced.Text; }
            set { _btnAdvanced.Text = value; }
        }

        public string ButtonText_Connect
        {
            get { return _btnConnect.Text; }
            set { _btnConnect.Text = value; }
        }

        /// <summary>What to enter in the manual connection's field.</summary>
        public string ConnectionText
        {
            get { return _lbConnection.Text; }
            set { _lbConnection.Text = value; }
        }

        #endregion

        private void Connect()
        {
            string data = _tbConnection.Text.Trim();
            if (data.Length > 0)
                ButtonClick_Connect(data);
        }
    }
}
