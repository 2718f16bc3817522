/*
 * Shows a PIN dialog whose OK button is enabled only while the box holds exactly four digits.
 * Given a device, the box is pre-filled from the PIN saved under the device's serial number, and
 * closing with OK writes the typed PIN back there. Without a device nothing is stored, and the
 * caller reads AuthPIN.
 */
using System;
using System.Windows.Forms;
using Oblenia.Wording;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Asks for the System PIN (four digits) that a handset or base station reached over the network wants before it
    /// lets this PC in. Given the device, OK keeps the PIN in the device's connection settings for the next connection.
    /// </summary>
    public class FormTcpAuth : Form
    {
        private const int PIN_LENGTH = 4;

        private readonly Device _device;
        private readonly TextBox _tbPin;
        private readonly Button _btnOk;

        public FormTcpAuth()
            : this(null)
        {
        }

        public FormTcpAuth(Device device)
        {
            _device = device;

            Text = CommonWording.UI_DW_DEVICE_REQAUTH;
            if (device != null)
                Text += ": " + device.FriendlyName;
            ObleniaMessageBox.SetDialogStyle(this);

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.AutoSize = true;
            layout.Padding = new Padding(10);

            Label prompt = new Label();
            prompt.AutoSize = true;
            prompt.Text = CommonWording.UI_DW_PROMPT_PIN;
            layout.Controls.Add(prompt, 0, 0);

            _tbPin = new TextBox();
            _tbPin.MaxLength = PIN_LENGTH;
            _tbPin.UseSystemPasswordChar = true;
            _tbPin.Width = 80;
            if (device != null)
                _tbPin.Text = new UserActionConfig.Connection(device.SerialNumber).SystemPIN;
            // The handler is attached after the pre-fill, so setting Text above cannot run it
            // before _btnOk exists. The first check is made once the button is created below.
            _tbPin.TextChanged += delegate { _btnOk.Enabled = IsPin(_tbPin.Text); };
            layout.Controls.Add(_tbPin, 0, 1);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            // The flow runs right to left, so Cancel, added first, sits rightmost with OK to its
            // left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Fill;
            CancelButton = ObleniaMessageBox.AddButton(buttons, CommonWording.UI_G_CANCEL, DialogResult.Cancel);
            _btnOk = ObleniaMessageBox.AddButton(buttons, CommonWording.UI_G_OK, DialogResult.OK);
            _btnOk.Enabled = IsPin(_tbPin.Text);
            AcceptButton = _btnOk;
            layout.Controls.Add(buttons, 0, 2);

            Controls.Add(layout);
        }

        /// <summary>The PIN typed in.</summary>
        public string AuthPIN
        {
            get { return _tbPin.Text; }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Only an OK close with a device saves the PIN; Cancel or the close box leave the
            // stored PIN as it was.
            if (DialogResult == DialogResult.OK && _device != null)
                new UserActionConfig.Connection(_device.SerialNumber).SystemPIN = AuthPIN;
            base.OnClosed(e);
        }

        private static bool IsPin(string text)
        {
            // The text must be exactly four characters, each a digit: "0427" passes, while "427"
            // and "42a7" fail. char.IsDigit also accepts Unicode decimal digits other than 0-9.
            if (text == null || text.Length != PIN_LENGTH)
                return false;
            foreach (char c in text)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}
