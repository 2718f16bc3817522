/*
 * Shows the contact synchronization settings and writes the user's choices to the application
 * settings. The constructor binds the new-contact checkboxes and the special-date radio buttons
 * through SettingsSupport.Bind and fills the conflict combo. The conflict group is handled by
 * hand: OnLoad parses the stored ConflictResolving string and checks the matching radio button or
 * combo entry, and three event handlers write each change back and save. The shared _itemLoading
 * flag is set around every piece of code that changes these controls, so the handlers do not save
 * changes the code makes itself during setup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using InternalDB;
using InternalDB.Interfaces;
using Melvinor;
using Melvinor.UI;
using Oblenia.Wording;
using System.Drawing;


namespace ZALRIRO.UI
{
	/// <summary>
	/// Settings page for contact synchronization behaviour.
	/// </summary>
	public class ViewSettContactSynch : UserControl, ISettingsPage
	{
        /// <summary>
        /// True while code fills or selects the conflict controls; the handlers skip saving while
        /// it is set.
        /// </summary>
        private bool _itemLoading;
        private System.ComponentModel.IContainer components;
        private GroupBox _gbSpecialDateMapping;
        private RadioButtonEx _rbAsBirthday;
        private RadioButtonEx _rbAsAnniversary;
        private ToolTip _toolTip;
        private Label _lbSpecialDatePrompt;
        private Panel spacing;
        private TableLayoutPanel tableLayoutPanel1;
        private Line3D line3D1;
        private TableLayoutPanelEx tableLayoutPanelEx1;
        private GroupBox _gbNewContact2;
        private TableLayoutPanelEx tableLayoutPanelEx3;
        private CheckBoxEx _cbAddNewHSContacts2;
        private CheckBoxEx _cbAddNewContacts2;
        private GroupBox _gbConflictResolution;
        private TableLayoutPanelEx tableLayoutPanelEx2;
        private ComboBox _comboConflict;
        private RadioButtonEx _rbConflictsAuto;
        private RadioButtonEx _rbConflictManual;
        private Label _lblConflictExpl;

		public ViewSettContactSynch()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            SettingsSupport.Bind(Properties.Settings.Enum.AddNewPCContacts, _cbAddNewContacts2 as CheckBox);
			SettingsSupport.Bind(Properties.Settings.Enum.AddNewHSContacts, _cbAddNewHSContacts2 as CheckBox);
            // Both radio buttons are bound to the same SpecialDateMapping setting, each with the
            // MapSpecialDate name it represents.
            SettingsSupport.Bind(Properties.Settings.Enum.SpecialDateMapping, _rbAsAnniversary as RadioButton, MapSpecialDate.Anniversary.ToString());
            SettingsSupport.Bind(Properties.Settings.Enum.SpecialDateMapping, _rbAsBirthday as RadioButton, MapSpecialDate.Birthday.ToString());

            // Setting DataSource can select the first entry and raise SelectedIndexChanged; the
            // flag stops that handler from saving. The finally block clears the flag even if the
            // assignment throws.
            _itemLoading = true;
            try
            {
                _comboConflict.DataSource = SettingsSupport.ConflictsResolveTypes();                
            }
            finally
            {
                _itemLoading = false;
            }

            // The handlers cast SelectedItem to KeyValuePair<ConflictResolveType, string>. The
            // combo shows each pair's Value and matches SelectedValue against its Key.
            _comboConflict.DisplayMember = "Value";
            _comboConflict.ValueMember = "Key";
        }

		#region overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_gbNewContact2.Text                 = CommonWording.UI_F_SET_TCNT_BEHAVIOUR;
            _cbAddNewContacts2.Text				= CommonWording.UI_F_SET_TCNT_ADD_NEW;
			_cbAddNewHSContacts2.Text			= CommonWording.UI_F_SET_TCNT_ADD_NEW_HS_TO_PC;
            _gbSpecialDateMapping.Text = CommonWording.UI_F_SET_TCNT_SPECIAL_DATE;
            _rbAsAnniversary.Text = CommonWording.UI_F_SET_TCNT_SPECIAL_DATE_ANNIVERSARY;
            _rbAsBirthday.Text = CommonWording.UI_F_SET_TCNT_SPECIAL_DATE_BIRTHDAY;
            _lbSpecialDatePrompt.Text = CommonWording.UI_F_SET_TCNT_SPECIAL_DATE_TT;
            _gbConflictResolution.Text          = CommonWording.UI_F_SET_TCNT_CRS;
		    _lblConflictExpl.Text		        = CommonWording.UI_F_SET_TCNT_CRSEXP;
			_rbConflictManual.Text              = CommonWording.UI_F_SET_TCNT_CRS_MANUAL;
			_rbConflictsAuto.Text               = CommonWording.UI_F_SET_TCNT_CRS_AUTO;
			

            _itemLoading = true;
            try
            {
                // Enum.Parse throws if the stored string is not a ConflictResolveType name. For
                // example, "ResolutionManually" takes the manual branch.
                var resolveType = (ConflictResolveType)Enum.Parse(typeof(ConflictResolveType), Properties.Settings.Default.ConflictResolving);
                if (resolveType == ConflictResolveType.ResolutionManually) 
                {
                    _rbConflictManual.Checked = true;
                    // The combo is disabled directly because the auto handler only updates it when
                    // that radio button's state actually changes.
                    _comboConflict.Enabled = false;

                    // Shows the first entry so the disabled combo is not empty; the flag keeps
                    // this selection from being saved.
                    _comboConflict.SelectedIndex = 0;
                }
                else
                {
                    _rbConflictsAuto.Checked = true;
                    // Matched against each pair's Key through ValueMember.
                    _comboConflict.SelectedValue = resolveType;
                }
            }
            finally
            {
                _itemLoading = false;
            }
           

        }

        /// <summary>
        /// The combo is enabled only in auto mode. Choosing auto saves the Key of the combo's
        /// current pair as the mode.
        /// </summary>
        private void _rbConflictsAuto_CheckedChanged(object sender, EventArgs e)
        {
            _comboConflict.Enabled = _rbConflictsAuto.Checked;

            if (_rbConflictsAuto.Checked && !_itemLoading)
            {
                var resolveType = (KeyValuePair<InternalDB.ConflictResolveType, string>)_comboConflict.SelectedItem;
                Properties.Settings.Default.ConflictResolving = resolveType.Key.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The other radio button's handler also runs when this one changes, but it does nothing on
        /// uncheck.
        /// </summary>
        private void _rbConflictManual_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbConflictManual.Checked && !_itemLoading)
            {                
                Properties.Settings.Default.ConflictResolving = ConflictResolveType.ResolutionManually.ToString();
                Properties.Settings.Default.Save();
            }            
        }

        /// <summary>
        /// Because the combo is disabled in manual mode, only an auto-mode selection reaches this
        /// save.
        /// </summary>
        private void _comboConflict_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_itemLoading)
            {                
                var resolveType = (KeyValuePair<InternalDB.ConflictResolveType, string>)_comboConflict.SelectedItem;
                Properties.Settings.Default.ConflictResolving = resolveType.Key.ToString();
                Properties.Settings.Default.Save();                
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion
        #region ISettingsPage Members


        string ISettingsPage.HelpTopic 
        {
            // Help file name passed to the settings host.
            get { return "Main_Application-Settings-Contacts_tab.htm"; }
        }
        string ISettingsPage.Label
        {
            get { return CommonWording.UI_F_SET_TCNT_CAPTION; }
        }
        /// <summary>
        /// Created once per type and shared by every instance.
        /// </summary>
        private static Image icon = ViewSettings.CreateIcon("icon_syn");
        Image ISettingsPage.Icon
        {
            get { return ViewSettContactSynch.icon; }
        }
        Control ISettingsPage.Control
        {
            get { return this; }
        }

        void ISettingsPage.OnEnter()
        {
            // Setting Size raises a resize and relayout; each entry removes one pixel from the
            // current width.
            this.Size = new Size(this.Size.Width - 1, this.Size.Height);
        }

        void ISettingsPage.OnLeave()
        {
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The combo items added here are replaced by the DataSource that the constructor assigns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gbSpecialDateMapping = new GroupBox();
            this.tableLayoutPanelEx1 = new TableLayoutPanelEx();
            this._lbSpecialDatePrompt = new Label();
            this._rbAsAnniversary = new RadioButtonEx();
            this._rbAsBirthday = new RadioButtonEx();
            this.spacing = new Panel();
            this.line3D1 = new Line3D();
            this._toolTip = new ToolTip(this.components);
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._gbNewContact2 = new GroupBox();
            this.tableLayoutPanelEx3 = new TableLayoutPanelEx();
            this._cbAddNewContacts2 = new CheckBoxEx();
            this._cbAddNewHSContacts2 = new CheckBoxEx();
            this._gbConflictResolution = new GroupBox();
            this.tableLayoutPanelEx2 = new TableLayoutPanelEx();
            this._lblConflictExpl = new Label();
            this._comboConflict = new ComboBox();
            this._rbConflictManual = new RadioButtonEx();
            this._rbConflictsAuto = new RadioButtonEx();
            this._gbSpecialDateMapping.SuspendLayout();
            this.tableLayoutPanelEx1.SuspendLayout();
            this.spacing.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._gbNewContact2.SuspendLayout();
            this.tableLayoutPanelEx3.SuspendLayout();
            this._gbConflictResolution.SuspendLayout();
            this.tableLayoutPanelEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbSpecialDateMapping
            // 
            this._gbSpecialDateMapping.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._gbSpecialDateMapping.Controls.Add(this.tableLayoutPanelEx1);
            this._gbSpecialDateMapping.Dock = DockStyle.Fill;
            this._gbSpecialDateMapping.Location = new Point(3, 3);
            this._gbSpecialDateMapping.Name = "_gbSpecialDateMapping";
            this._gbSpecialDateMapping.Size = new Size(378, 101);
            this._gbSpecialDateMapping.TabIndex = 34;
            this._gbSpecialDateMapping.TabStop = false;
            this._gbSpecialDateMapping.Text = "?\"Anniversary\" mapping";
            // 
            // tableLayoutPanelEx1
            // 
            this.tableLayoutPanelEx1.AutoSize = true;
            this.tableLayoutPanelEx1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx1.ColumnCount = 1;
            this.tableLayoutPanelEx1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelEx1.Controls.Add(this._lbSpecialDatePrompt, 0, 3);
            this.tableLayoutPanelEx1.Controls.Add(this._rbAsAnniversary, 0, 1);
            this.tableLayoutPanelEx1.Controls.Add(this._rbAsBirthday, 0, 0);
            this.tableLayoutPanelEx1.Controls.Add(this.spacing, 0, 2);
            this.tableLayoutPanelEx1.Dock = DockStyle.Fill;
            this.tableLayoutPanelEx1.HeightSizingAllowed = true;
            this.tableLayoutPanelEx1.Location = new Point(3, 16);
            this.tableLayoutPanelEx1.Name = "tableLayoutPanelEx1";
            this.tableLayoutPanelEx1.RowCount = 4;
            this.tableLayoutPanelEx1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx1.Size = new Size(372, 82);
            this.tableLayoutPanelEx1.TabIndex = 37;
            // 
            // _lbSpecialDatePrompt
            // 
            this._lbSpecialDatePrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lbSpecialDatePrompt.AutoSize = true;
            this._lbSpecialDatePrompt.Location = new Point(3, 60);
            this._lbSpecialDatePrompt.Margin = new Padding(3);
            this._lbSpecialDatePrompt.Name = "_lbSpecialDatePrompt";
            this._lbSpecialDatePrompt.Size = new Size(366, 13);
            this._lbSpecialDatePrompt.TabIndex = 1;
            this._lbSpecialDatePrompt.Text = "...";
            // 
            // _rbAsAnniversary
            // 
            this._rbAsAnniversary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rbAsAnniversary.AutoSize = true;
            this._rbAsAnniversary.Location = new Point(3, 26);
            this._rbAsAnniversary.Name = "_rbAsAnniversary";
            this._rbAsAnniversary.Size = new Size(366, 17);
            this._rbAsAnniversary.TabIndex = 0;
            this._rbAsAnniversary.TabStop = true;
            this._rbAsAnniversary.Text = "?as \"Anniversary\"";
            this._rbAsAnniversary.UseVisualStyleBackColor = true;
            // 
            // _rbAsBirthday
            // 
            this._rbAsBirthday.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rbAsBirthday.AutoSize = true;
            this._rbAsBirthday.Location = new Point(3, 3);
            this._rbAsBirthday.Name = "_rbAsBirthday";
            this._rbAsBirthday.Size = new Size(366, 17);
            this._rbAsBirthday.TabIndex = 0;
            this._rbAsBirthday.TabStop = true;
            this._rbAsBirthday.Text = "?as \"Birthday\"";
            this._rbAsBirthday.UseVisualStyleBackColor = true;
            // 
            // spacing
            // 
            this.spacing.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.spacing.Controls.Add(this.line3D1);
            this.spacing.Location = new Point(3, 49);
            this.spacing.Name = "spacing";
            this.spacing.Size = new Size(366, 5);
            this.spacing.TabIndex = 35;
            // 
            // line3D1
            // 
            this.line3D1.Dock = DockStyle.Fill;
            this.line3D1.Location = new Point(0, 0);
            this.line3D1.Margin = new Padding(7);
            this.line3D1.MinimumSize = new Size(2, 2);
            this.line3D1.Name = "line3D1";
            this.line3D1.Size = new Size(366, 5);
            this.line3D1.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._gbSpecialDateMapping, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._gbNewContact2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._gbConflictResolution, 0, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(384, 309);
            this.tableLayoutPanel1.TabIndex = 37;
            // 
            // _gbNewContact2
            // 
            this._gbNewContact2.Controls.Add(this.tableLayoutPanelEx3);
            this._gbNewContact2.Dock = DockStyle.Fill;
            this._gbNewContact2.Location = new Point(3, 110);
            this._gbNewContact2.Name = "_gbNewContact2";
            this._gbNewContact2.Size = new Size(378, 71);
            this._gbNewContact2.TabIndex = 37;
            this._gbNewContact2.TabStop = false;
            this._gbNewContact2.Text = "?Behaviour for new contact";
            // 
            // tableLayoutPanelEx3
            // 
            this.tableLayoutPanelEx3.AutoSize = true;
            this.tableLayoutPanelEx3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx3.ColumnCount = 1;
            this.tableLayoutPanelEx3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelEx3.Controls.Add(this._cbAddNewContacts2, 0, 0);
            this.tableLayoutPanelEx3.Controls.Add(this._cbAddNewHSContacts2, 0, 1);
            this.tableLayoutPanelEx3.Dock = DockStyle.Fill;
            this.tableLayoutPanelEx3.HeightSizingAllowed = true;
            this.tableLayoutPanelEx3.Location = new Point(3, 16);
            this.tableLayoutPanelEx3.Name = "tableLayoutPanelEx3";
            this.tableLayoutPanelEx3.RowCount = 2;
            this.tableLayoutPanelEx3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx3.Size = new Size(372, 52);
            this.tableLayoutPanelEx3.TabIndex = 0;
            // 
            // _cbAddNewContacts2
            // 
            this._cbAddNewContacts2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._cbAddNewContacts2.AutoSize = true;
            this._cbAddNewContacts2.Location = new Point(3, 3);
            this._cbAddNewContacts2.Name = "_cbAddNewContacts2";
            this._cbAddNewContacts2.Size = new Size(366, 17);
            this._cbAddNewContacts2.TabIndex = 1;
            this._cbAddNewContacts2.Text = "?Automatically add new PC contacts to handset";
            this._cbAddNewContacts2.UseVisualStyleBackColor = true;
            // 
            // _cbAddNewHSContacts2
            // 
            this._cbAddNewHSContacts2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._cbAddNewHSContacts2.AutoSize = true;
            this._cbAddNewHSContacts2.Location = new Point(3, 26);
            this._cbAddNewHSContacts2.Name = "_cbAddNewHSContacts2";
            this._cbAddNewHSContacts2.Size = new Size(366, 17);
            this._cbAddNewHSContacts2.TabIndex = 0;
            this._cbAddNewHSContacts2.Text = "?Automatically add new handset contacts to PC";
            this._cbAddNewHSContacts2.UseVisualStyleBackColor = true;
            // 
            // _gbConflictResolution
            // 
            this._gbConflictResolution.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._gbConflictResolution.Controls.Add(this.tableLayoutPanelEx2);
            this._gbConflictResolution.Dock = DockStyle.Fill;
            this._gbConflictResolution.Location = new Point(3, 187);
            this._gbConflictResolution.Name = "_gbConflictResolution";
            this._gbConflictResolution.Size = new Size(378, 124);
            this._gbConflictResolution.TabIndex = 36;
            this._gbConflictResolution.TabStop = false;
            this._gbConflictResolution.Text = "?Conflict resolution";
            // 
            // tableLayoutPanelEx2
            // 
            this.tableLayoutPanelEx2.AutoSize = true;
            this.tableLayoutPanelEx2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx2.ColumnCount = 1;
            this.tableLayoutPanelEx2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelEx2.Controls.Add(this._lblConflictExpl, 0, 0);
            this.tableLayoutPanelEx2.Controls.Add(this._comboConflict, 0, 3);
            this.tableLayoutPanelEx2.Controls.Add(this._rbConflictManual, 0, 1);
            this.tableLayoutPanelEx2.Controls.Add(this._rbConflictsAuto, 0, 2);
            this.tableLayoutPanelEx2.Dock = DockStyle.Fill;
            this.tableLayoutPanelEx2.HeightSizingAllowed = true;
            this.tableLayoutPanelEx2.Location = new Point(3, 16);
            this.tableLayoutPanelEx2.Name = "tableLayoutPanelEx2";
            this.tableLayoutPanelEx2.RowCount = 4;
            this.tableLayoutPanelEx2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelEx2.Size = new Size(372, 105);
            this.tableLayoutPanelEx2.TabIndex = 35;
            // 
            // _lblConflictExpl
            // 
            this._lblConflictExpl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lblConflictExpl.AutoSize = true;
            this._lblConflictExpl.BackColor = Color.Transparent;
            this._lblConflictExpl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._lblConflictExpl.ForeColor = Color.Black;
            this._lblConflictExpl.Location = new Point(3, 0);
            this._lblConflictExpl.Name = "_lblConflictExpl";
            this._lblConflictExpl.Size = new Size(366, 26);
            this._lblConflictExpl.TabIndex = 1;
            this._lblConflictExpl.Text = "?Choose one of the following scenarios to resolve non-trivial conflicts in contacts data:";
            this._lblConflictExpl.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _comboConflict
            // 
            this._comboConflict.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._comboConflict.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboConflict.FormattingEnabled = true;
            this._comboConflict.Items.AddRange(new object[] {
            "?PC to handset",
            "?Handset to PC"});
            this._comboConflict.Location = new Point(189, 75);
            this._comboConflict.Name = "_comboConflict";
            this._comboConflict.Size = new Size(180, 21);
            this._comboConflict.TabIndex = 34;
            this._comboConflict.SelectedIndexChanged += new EventHandler(this._comboConflict_SelectedIndexChanged);
            // 
            // _rbConflictManual
            // 
            this._rbConflictManual.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rbConflictManual.AutoSize = true;
            this._rbConflictManual.ForeColor = Color.Black;
            this._rbConflictManual.Location = new Point(3, 29);
            this._rbConflictManual.Name = "_rbConflictManual";
            this._rbConflictManual.Size = new Size(366, 17);
            this._rbConflictManual.TabIndex = 32;
            this._rbConflictManual.TabStop = true;
            this._rbConflictManual.Text = "?Let me resolve conflicst manually";
            this._rbConflictManual.UseVisualStyleBackColor = true;
            this._rbConflictManual.CheckedChanged += new EventHandler(this._rbConflictManual_CheckedChanged);
            // 
            // _rbConflictsAuto
            // 
            this._rbConflictsAuto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rbConflictsAuto.AutoSize = true;
            this._rbConflictsAuto.ForeColor = Color.Black;
            this._rbConflictsAuto.Location = new Point(3, 52);
            this._rbConflictsAuto.Name = "_rbConflictsAuto";
            this._rbConflictsAuto.Size = new Size(366, 17);
            this._rbConflictsAuto.TabIndex = 33;
            this._rbConflictsAuto.TabStop = true;
            this._rbConflictsAuto.Text = "?System will resolve conflicts automatically";
            this._rbConflictsAuto.UseVisualStyleBackColor = true;
            this._rbConflictsAuto.CheckedChanged += new EventHandler(this._rbConflictsAuto_CheckedChanged);
            // 
            // ViewSettContactSynch
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewSettContactSynch";
            this.Size = new Size(384, 309);
            this._gbSpecialDateMapping.ResumeLayout(false);
            this._gbSpecialDateMapping.PerformLayout();
            this.tableLayoutPanelEx1.ResumeLayout(false);
            this.tableLayoutPanelEx1.PerformLayout();
            this.spacing.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this._gbNewContact2.ResumeLayout(false);
            this._gbNewContact2.PerformLayout();
            this.tableLayoutPanelEx3.ResumeLayout(false);
            this.tableLayoutPanelEx3.PerformLayout();
            this._gbConflictResolution.ResumeLayout(false);
            this._gbConflictResolution.PerformLayout();
            this.tableLayoutPanelEx2.ResumeLayout(false);
            this.tableLayoutPanelEx2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
      
    }
}
