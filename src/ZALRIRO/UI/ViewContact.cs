/*
 * Shows one contact in a two-column table, with captions on the left, values on the right and the
 * title spanning row 0. The constructor builds the rows for the Normal field set. Setting
 * ShowExtendedContactFields disposes those rows and builds them again, while setting Contact or
 * DifferentialEx only refills the values through ShowValues. ShowValues joins each row's fields
 * into its value label and makes the whole row bold when any of its fields is named as
 * conflicting. DetermineVisibleFieldsSet picks the field set from a handset's caps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using InternalDB;
using Oblenia.Wording;
using Caps = Melvinor.Data.Products.Caps;
using Features = Melvinor.Data.Products.Features;

namespace ZALRIRO.UI
{
    /// <summary>
    /// One contact's details under a title, one row per field the handset's phone book holds (VisibleFieldsSet);
    /// the fields a sync conflict names (DifferentialEx) are shown bold. Sized to its rows (AutoSize); RefreshWidth
    /// widens or narrows the value column, whose values are cut to one line.
    /// </summary>
    public class ViewContact : UserControl
    {
        #region nested

        /// <summary>The fields shown: those of the handset's phone book format.</summary>
        public enum VisibleFieldsSet
        {
            /// <summary>
            /// Both non-Normal sets add the second home, office and mobile numbers; only
            /// ExtendedContactFields also adds fax, URI, company, job title, address, web address
            /// and notes (see BuildRows).
            /// </summary>
            Normal,
            ExtendedContactFields,
            ContactMultiFields
        }

        /// <summary>
        /// Each row has a caption, a value label and the contact fields whose non-empty values are
        /// joined into that value label.
        /// </summary>
        private class Row
        {
            public Label Caption;
            public Label Value;
            public Contact.Fields[] Fields;
        }

        #endregion

        #region fields

        /// <summary>
        /// This is the lower limit for _valueWidth in RefreshWidth: at width 180 a difference of
        /// -150 gives 80, not 30.
        /// </summary>
        private const int MIN_VALUE_WIDTH = 80;

        private readonly Label _lblTitle;
        private readonly TableLayoutPanel _layout;
        private readonly List<Row> _rows = new List<Row>();
        private VisibleFieldsSet _visibleFields = VisibleFieldsSet.Normal;
        private Contact _contact;
        private ContactWithMetaData _differential;
        /// <summary>
        /// Every value label is given this width when it is made, so rows rebuilt after
        /// RefreshWidth keep the current width.
        /// </summary>
        private int _valueWidth = 180;

        #endregion

        public ViewContact()
        {
            _lblTitle = new Label();
            _layout = new TableLayoutPanel();
            // Layout stays suspended until the title and every row are in place, and is resumed at
            // the end of the constructor.
            _layout.SuspendLayout();

            _lblTitle.AutoSize = true;
            _lblTitle.Font = new Font(Font, FontStyle.Bold);
            _lblTitle.Margin = new Padding(3, 3, 3, 6);
            _lblTitle.Text = "?Contact's details";

            _layout.AutoSize = true;
            _layout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _layout.ColumnCount = 2;
            _layout.ColumnStyles.Add(new ColumnStyle());
            _layout.ColumnStyles.Add(new ColumnStyle());
            _layout.Location = new Point(0, 0);
            _layout.Name = "_layout";
            // The title holds row 0 across both columns, which is why AddRow places its first row
            // at index 1.
            _layout.Controls.Add(_lblTitle, 0, 0);
            _layout.SetColumnSpan(_lblTitle, 2);
            // The value labels stay empty until Contact or DifferentialEx is set, because the
            // constructor does not call ShowValues.
            BuildRows();

            Controls.Add(_layout);
            _layout.ResumeLayout(true);
        }

        /// <summary>
        /// The set of fields the handset with these caps keeps.
        /// </summary>
        public static VisibleFieldsSet DetermineVisibleFieldsSet(Caps caps)
        {
            // Null caps give Normal. The multi-field features are checked first, so a handset that
            // also has ExtendedContactFields gets ContactMultiFields, which has no fax, URI or
            // address rows.
            if (caps != null) {
                if (caps.HasFeatures(Features.ContactMultiFields) || caps.HasFeatures(Features.ContactMultiFieldsWithEmail)) {
                    return VisibleFieldsSet.ContactMultiFields;
                }
                if (caps.HasFeatures(Features.ExtendedContactFields)) {
                    return VisibleFieldsSet.ExtendedContactFields;
                }
            }
            return VisibleFieldsSet.Normal;
        }

        #region properties

        public string Title
        {
            get { return _lblTitle.Text; }
            set { _lblTitle.Text = value; }
        }

        public VisibleFieldsSet ShowExtendedContactFields
        {
            get { return _visibleFields; }
            set
            {
                // An unchanged value returns here and does not rebuild the rows.
                if (_visibleFields == value) {
                    return;
                }
                _visibleFields = value;
                _layout.SuspendLayout();
                // The old labels must be removed and _rows cleared before BuildRows runs, because
                // AddRow places each new row at _rows.Count + 1; without this, the new rows would
                // land below the old ones.
                foreach (Row r in _rows) {
                    _layout.Controls.Remove(r.Caption);
                    _layout.Controls.Remove(r.Value);
                    r.Caption.Dispose();
                    r.Value.Dispose();
                }
                _rows.Clear();
                BuildRows();
                // The rebuilt value labels are empty, so they are filled again from the current
                // contact and conflict list.
                ShowValues();
                _layout.ResumeLayout(true);
            }
        }

        /// <summary>The contact shown; null shows empty fields.</summary>
        public Contact Contact
        {
            get { return _contact; }
            set
            {
                // The stored DifferentialEx is kept, so its conflicting field names still mark
                // rows bold for the new contact.
                _contact = value;
                ShowValues();
            }
        }

        /// <summary>The contact pair whose conflicting fields are shown bold.</summary>
        public ContactWithMetaData DifferentialEx
        {
            get { return _differential; }
            set
            {
                _differential = value;
                ShowValues();
            }
        }

        #endregion

        /// <summary>
        /// Widens (or with a negative difference narrows) the value column by the difference.
        /// </summary>
        public void RefreshWidth(int difference)
        {
            // Rows created later by a rebuild also take this width through AddRow.
            _valueWidth = Math.Max(MIN_VALUE_WIDTH, _valueWidth + difference);
            _layout.SuspendLayout();
            foreach (Row r in _rows) {
                r.Value.Width = _valueWidth;
            }
            _layout.ResumeLayout(true);
        }

        /// <summary>
        /// The views holding a ViewContact read e.AffectedControl of its Layout event, as Windows Forms fills it for a
        /// resize; Mono gives the control only as AffectedComponent (and none for a plain PerformLayout).
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            // When AffectedComponent is not a Control, or is missing, this control itself is
            // passed as the affected one.
            if (e.AffectedControl == null) {
                e = new LayoutEventArgs(e.AffectedComponent as Control ?? this, e.AffectedProperty);
            }
            base.OnLayout(e);
        }

        #region rows

        private void BuildRows()
        {
            AddRow(CommonWording.UI_F_FULL_NAME, Contact.Fields.FirstName, Contact.Fields.Surname);
            // The second numbers appear for both ExtendedContactFields and ContactMultiFields.
            bool multi = _visibleFields != VisibleFieldsSet.Normal;
            AddRow(CommonWording.UI_F_CONTACT_PH_HOME, Contact.Fields.PhoneNumberHome);
            if (multi) {
                AddRow(CommonWording.UI_F_CONTACT_PH_HOME + " 2", Contact.Fields.PhoneNumberHome2);
            }
            AddRow(CommonWording.UI_F_CONTACT_PH_OFFICE, Contact.Fields.PhoneNumberOffice);
            if (multi) {
                AddRow(CommonWording.UI_F_CONTACT_PH_OFFICE + " 2", Contact.Fields.PhoneNumberOffice2);
            }
            AddRow(CommonWording.UI_F_CONTACT_PH_MOBILE, Contact.Fields.PhoneNumberCell);
            if (multi) {
                AddRow(CommonWording.UI_F_CONTACT_PH_MOBILE + " 2", Contact.Fields.PhoneNumberCell2);
            }
            // Fax and URI appear only for ExtendedContactFields, not for ContactMultiFields.
            if (_visibleFields == VisibleFieldsSet.ExtendedContactFields) {
                AddRow(CommonWording.UI_F_CONTACT_PH_FAX, Contact.Fields.PhoneNumberFAX);
                AddRow(CommonWording.UI_F_CONTACT_PH_URI, Contact.Fields.PhoneNumberURI);
            }
            AddRow(CommonWording.UI_F_CONTACT_EMAIL, Contact.Fields.EMailAddress);
            AddRow(CommonWording.UI_F_CONTACT_SPECIAL_DATE, Contact.Fields.SpecialDate);
            if (_visibleFields == VisibleFieldsSet.ExtendedContactFields) {
                AddRow(CommonWording.UI_F_CONTACT_COMPANY, Contact.Fields.Company);
                AddRow(CommonWording.UI_F_CONTACT_JOB_TITLE, Contact.Fields.JobTitle);
                // This one row holds four fields, so ShowValues joins them with ", " instead of a
                // space.
                AddRow(CommonWording.UI_F_CONTACT_ADDRESS, Contact.Fields.Street, Contact.Fields.PostalCode, Contact.Fields.City, Contact.Fields.Country);
                AddRow(CommonWording.UI_F_CONTACT_WEB_ADDRESS, Contact.Fields.WebAddress);
                AddRow(CommonWording.UI_F_CONTACT_NOTES, Contact.Fields.Note);
            }
        }

        private void AddRow(string caption, params Contact.Fields[] fields)
        {
            Row r = new Row();
            r.Fields = fields;
            r.Caption = new Label();
            r.Caption.AutoSize = true;
            r.Caption.Text = caption + ":";
            // one line a field, cut with an ellipsis: the rows keep their height whatever the contact
            r.Value = new Label();
            r.Value.AutoEllipsis = true;
            // The value label takes the caption's one-line height, so a long value never makes its
            // row taller.
            r.Value.Size = new Size(_valueWidth, r.Caption.PreferredHeight);
            // The layout's RowCount is kept one past the last row index used, to make room for
            // this row.
            int row = _rows.Count + 1;
            _layout.RowCount = row + 1;
            _layout.Controls.Add(r.Caption, 0, row);
            _layout.Controls.Add(r.Value, 1, row);
            _rows.Add(r);
        }

        private void ShowValues()
        {
            List<string> conflicting = new List<string>();
            // ConflictingFields holds field names separated by ';', and empty entries are dropped:
            // "Surname;;EMailAddress" gives two names.
            if (_differential != null && !string.IsNullOrEmpty(_differential.ConflictingFields)) {
                conflicting.AddRange(_differential.ConflictingFields.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            foreach (Row r in _rows) {
                List<string> parts = new List<string>();
                bool conflict = false;
                foreach (Contact.Fields f in r.Fields) {
                    // A field whose value is not a string is treated like an empty one.
                    string v = _contact == null ? null : _contact[f] as string;
                    if (!string.IsNullOrEmpty(v)) {
                        parts.Add(v);
                    }
                    // The enum name must match an entry exactly, so "surname" would not mark the
                    // Surname field.
                    conflict |= conflicting.Contains(f.ToString());
                }
                // Example: FirstName "Anna" with an empty Surname shows "Anna", and an address
                // with only Street and City shows "Main St, Springfield".
                r.Value.Text = string.Join(r.Fields.Length > 2 ? ", " : " ", parts.ToArray());
                r.Value.Font = new Font(Font, conflict ? FontStyle.Bold : FontStyle.Regular);
                // The caption shares the value's font, so the whole row turns bold or regular
                // together.
                r.Caption.Font = r.Value.Font;
            }
        }

        #endregion
    }
}
