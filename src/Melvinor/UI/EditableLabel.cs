/*
 * Shows text in a docked label and, on a click, swaps in a borderless text box in the same place.
 * BeginEdit copies the text and font into the box, hides the label and selects all the text.
 * EndEdit swaps back and, when taking, copies the box text to the label. It raises
 * NtContentChanged only if the text differs. Enter and losing focus take the text; Escape drops
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// A label the user edits in place: a click opens an edit field, Enter or leaving it takes the text
    /// (NtContentChanged), Escape drops it.
    /// </summary>
    public class EditableLabel : UserControl
    {
        #region fields

        private readonly Label _label = new Label();
        private readonly TextBox _edit = new TextBox();

        #endregion

        public EditableLabel()
        {
            _label.Dock = DockStyle.Fill;
            _label.AutoEllipsis = true;
            _label.TextAlign = ContentAlignment.MiddleLeft;
            _label.Cursor = Cursors.IBeam;
            _label.Click += delegate { BeginEdit(); };

            _edit.Dock = DockStyle.Fill;
            _edit.BorderStyle = BorderStyle.None;
            _edit.Visible = false;
            _edit.KeyDown += _edit_KeyDown;
            // If Leave follows Enter or Escape, the box is already hidden, so EndEdit returns at
            // once and nothing is taken twice.
            _edit.Leave += delegate { EndEdit(true); };

            Controls.Add(_edit);
            // Both children fill the control; only one of them is visible at a time.
            Controls.Add(_label);
        }

        /// <summary>
        /// Starting with an empty delegate lets EndEdit raise the event without a null check.
        /// </summary>
        public event EventHandler NtContentChanged = delegate { };

        #region properties

        [DefaultValue("")]
        public string Content
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public Color EditFieldBackgroundColor
        {
            get { return _edit.BackColor; }
            set { _edit.BackColor = value; }
        }

        [DefaultValue(32767)]
        public int MaxLength
        {
            get { return _edit.MaxLength; }
            set { _edit.MaxLength = value; }
        }

        #endregion

        #region editing

        private void BeginEdit()
        {
            _edit.Text = _label.Text;
            // The box takes the control's current font each time, so a font change between edits
            // is picked up.
            _edit.Font = Font;
            _label.Visible = false;
            _edit.Visible = true;
            _edit.Focus();
            _edit.SelectAll();
        }

        private void EndEdit(bool take)
        {
            // Makes a second call a no-op, for example Leave after a key has already ended the
            // edit.
            if (!_edit.Visible)
                return;
            _edit.Visible = false;
            _label.Visible = true;
            // Unchanged text raises nothing: clicking and pressing Enter without typing reports no
            // change.
            if (take && _edit.Text != _label.Text)
            {
                _label.Text = _edit.Text;
                NtContentChanged(this, EventArgs.Empty);
            }
        }

        private void _edit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndEdit(e.KeyCode == Keys.Enter);
                // Stops the text box from handling Enter or Escape any further once the edit has
                // ended.
                e.SuppressKeyPress = true;
            }
        }

        #endregion
    }
}
