/*
 * Builds a dialog in a two-column table: an optional system icon, the wrapped text, a "do not show
 * again" check box that is shown or hidden, and a row of buttons spanning both columns. The static
 * Show overloads create the box, show it modally and dispose it. The settings overload also writes
 * the check box state to a bool setting afterwards. Derived forms can use the protected
 * constructor and call Build with their own text control. SetDialogStyle and AddButton are also
 * used by other dialogs such as FormTcpAuth.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The program's message box: text, icon, OK or Yes/No, and, given a setting that says whether the message is
    /// (still) to be shown, a "do not show this message again" box that clears that setting.
    /// </summary>
    public class ObleniaMessageBox : Form
    {
        public enum Buttons
        {
            OK,
            YesNo
        }

        #region fields

        private const int TEXT_WIDTH = 360;

        private CheckBox _cbDoNotShowAgain;

        #endregion

        #region static interface

        public static DialogResult Show(string text)
        {
            // Uses no owner, the program's name as caption, a single OK button and the information
            // icon.
            return Show(null, text, Oblenia.Wording.Branding.UI_G_APPNAME, Buttons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, Buttons buttons, MessageBoxIcon icon)
        {
            using (ObleniaMessageBox box = new ObleniaMessageBox(text, caption, buttons, icon, false))
                return box.ShowDialog(owner);
        }

        /// <summary>
        /// Shows the box with "do not show this message again"; ticked when closed, the bool setting showKey
        /// (true: show the message) becomes false.
        /// </summary>
        internal static DialogResult Show(IWin32Window owner, string text, string caption, Buttons buttons, MessageBoxIcon icon,
            Properties.Settings.Enum showKey)
        {
            using (ObleniaMessageBox box = new ObleniaMessageBox(text, caption, buttons, icon, true))
            {
                DialogResult result = box.ShowDialog(owner);
                // The check box is read inside the using block, after the dialog has closed. The
                // setting is written on every close, whatever button was pressed, and becomes
                // false only when the box is ticked.
                Properties.Settings.Default[showKey.ToString()] = !box._cbDoNotShowAgain.Checked;
                return result;
            }
        }

        #endregion

        #region constructor

        private ObleniaMessageBox(string text, string caption, Buttons buttons, MessageBoxIcon icon, bool doNotShowAgain)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            Build(label, caption, buttons, icon, doNotShowAgain);
        }

        /// <summary>For a box that shows its text in a control of its own (see Build).</summary>
        protected ObleniaMessageBox()
        {
        }

        /// <summary>Lays the box out around the control that shows its text.</summary>
        protected void Build(Control label, string caption, Buttons buttons, MessageBoxIcon icon, bool doNotShowAgain)
        {
            Text = caption;
            SetDialogStyle(this);

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.AutoSize = true;
            layout.ColumnCount = 2;
            layout.Padding = new Padding(10);

            Icon sysIcon = SystemIconOf(icon);
            if (sysIcon != null)
            {
                PictureBox pic = new PictureBox();
                pic.Image = sysIcon.ToBitmap();
                pic.Size = new Size(32, 32);
                pic.Margin = new Padding(3, 3, 12, 3);
                layout.Controls.Add(pic, 0, 0);
            }

            // A height of 0 leaves the height unlimited, so the auto-sized label wraps at 360
            // pixels and grows downward.
            label.MaximumSize = new Size(TEXT_WIDTH, 0);
            label.Margin = new Padding(3, 3, 3, 12);
            layout.Controls.Add(label, 1, 0);

            // The check box is always created and only hidden without the flag, so the settings
            // overload can always read it.
            _cbDoNotShowAgain = new CheckBox();
            _cbDoNotShowAgain.AutoSize = true;
            _cbDoNotShowAgain.Text = CommonWording.UI_CMIN_CHB_DO_NOT_SHOW_MESSAGE_AGAIN;
            _cbDoNotShowAgain.Visible = doNotShowAgain;
            layout.Controls.Add(_cbDoNotShowAgain, 1, 1);

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.AutoSize = true;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Dock = DockStyle.Fill;
            if (buttons == Buttons.YesNo)
            {
                // With right-to-left flow, No (added first) is rightmost, and Controls[0] is that
                // No button. Esc therefore answers No and Enter answers Yes.
                AddButton(buttonPanel, CommonWording.UI_G_NO, DialogResult.No);
                AcceptButton = AddButton(buttonPanel, CommonWording.UI_G_YES, DialogResult.Yes);
                CancelButton = (IButtonControl)buttonPanel.Controls[0];
            }
            else
            {
                // With one button, both Enter and Esc close with OK.
                AcceptButton = CancelButton = AddButton(buttonPanel, CommonWording.UI_G_OK, DialogResult.OK);
            }
            layout.Controls.Add(buttonPanel, 0, 2);
            layout.SetColumnSpan(buttonPanel, 2);

            Controls.Add(layout);
        }

        #endregion

        #region helpers

        /// <summary>A small fixed dialog around its content, over its owner, with the program's icon.</summary>
        internal static void SetDialogStyle(Form form)
        {
            // A fixed border with GrowAndShrink sizing makes the form fit its content and keeps
            // the user from resizing it.
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            form.Icon = Properties.Resources.ApplicationIcon;
        }

        internal static Button AddButton(Control panel, string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            // Buttons are at least 80 by 24 pixels and grow for longer text.
            button.MinimumSize = new Size(80, 24);
            button.AutoSize = true;
            panel.Controls.Add(button);
            return button;
        }

        private static Icon SystemIconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // Information, Warning, and Error/Stop have the same values as Asterisk,
                // Exclamation and Hand, so these cases cover them too. None and any other value
                // give no picture, and the text still sits in column 1.
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                default:
                    return null;
            }
        }

        #endregion
    }
}
