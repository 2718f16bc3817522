/*
 * A settings page for ringtone conversion: the longest ringtone length in seconds and whether
 * ringtones are edited before upload. InitializeComponent builds a group box with a two-column
 * grid. The constructor hands the up-down and the check box to SettingsSupport.Bind with their
 * setting keys. OnLoad replaces the "?" placeholder texts with localized wording. The
 * ISettingsPage members supply the help topic, the caption, a shared icon and the control itself
 * to the settings dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.UI;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Settings page of the ringtone conversion: the longest ringtone uploaded (LimitRealsoundRingtonLength, in
    /// seconds) and whether a ringtone is edited before it is uploaded (RealsoundManualEdit).
    /// </summary>
    public class ViewSettAudioConv : UserControl, ISettingsPage
    {
        /// <summary>
        /// Scaled to 35×35 once and shared by every instance.
        /// </summary>
        private static Image icon = Properties.Resources.icon_media.GetThumbnailImage(35, 35, null, IntPtr.Zero);

        private GroupBox _gbGeneral;
        private TableLayoutPanelEx _layGeneral;
        private Label _lblPrompt;
        private Label _lblMaxLength;
        private NumericUpDown _nudMaxLength;
        private CheckBoxEx _cbManualEdit;

        public ViewSettAudioConv()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the controls are null before it runs. The
            // up-down only accepts values from 1 to 60.
            SettingsSupport.Bind(Properties.Settings.Enum.LimitRealsoundRingtonLength, _nudMaxLength);
            SettingsSupport.Bind(Properties.Settings.Enum.RealsoundManualEdit, _cbManualEdit);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set on load rather than in the designer code, so the "?" placeholders never show
            // once the page is displayed.
            _gbGeneral.Text = CommonWording.UI_F_SET_TFIL_CONVERTIONRULES;
            _lblPrompt.Text = CommonWording.UI_F_SET_TAUDIO_PROMPT;
            _lblMaxLength.Text = CommonWording.UI_F_SET_TAUDIO_MAXLENGTH;
            _cbManualEdit.Text = CommonWording.UI_F_SET_TAUDIO_EDIT;
        }

        #region ISettingsPage Members

        string ISettingsPage.HelpTopic
        {
            get { return HelpIDs.TAB_FILE_CONVERSION_RINGTONE; }
        }

        string ISettingsPage.Label
        {
            get { return CommonWording.UI_F_SET_TAUP_CAPTION; }
        }

        Image ISettingsPage.Icon
        {
            get { return icon; }
        }

        Control ISettingsPage.Control
        {
            get { return this; }
        }

        /// <summary>
        /// Entering or leaving the page needs no work here.
        /// </summary>
        void ISettingsPage.OnEnter()
        {
        }

        void ISettingsPage.OnLeave()
        {
        }

        #endregion

        private void InitializeComponent()
        {
            this._gbGeneral = new GroupBox();
            this._layGeneral = new TableLayoutPanelEx();
            this._lblPrompt = new Label();
            this._lblMaxLength = new Label();
            this._nudMaxLength = new NumericUpDown();
            this._cbManualEdit = new CheckBoxEx();
            this._gbGeneral.SuspendLayout();
            this._layGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbGeneral
            // 
            this._gbGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._gbGeneral.Controls.Add(this._layGeneral);
            this._gbGeneral.Location = new Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new Size(394, 110);
            this._gbGeneral.Text = "?Conversion rules";
            // 
            // _layGeneral
            // 
            this._layGeneral.AutoSize = true;
            this._layGeneral.ColumnCount = 2;
            this._layGeneral.ColumnStyles.Add(new ColumnStyle());
            this._layGeneral.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._layGeneral.Controls.Add(this._lblPrompt, 0, 0);
            this._layGeneral.Controls.Add(this._lblMaxLength, 0, 1);
            this._layGeneral.Controls.Add(this._nudMaxLength, 1, 1);
            this._layGeneral.Controls.Add(this._cbManualEdit, 0, 2);
            this._layGeneral.SetColumnSpan(this._lblPrompt, 2);
            this._layGeneral.SetColumnSpan(this._cbManualEdit, 2);
            this._layGeneral.Dock = DockStyle.Fill;
            this._layGeneral.HeightSizingAllowed = true;
            this._layGeneral.Name = "_layGeneral";
            this._layGeneral.RowCount = 3;
            // 
            // _lblPrompt
            // 
            this._lblPrompt.AutoSize = true;
            this._lblPrompt.MaximumSize = new Size(380, 0);
            this._lblPrompt.Margin = new Padding(3, 3, 3, 10);
            this._lblPrompt.Text = "?Choose how audio files are converted";
            // 
            // _lblMaxLength
            // 
            this._lblMaxLength.Anchor = AnchorStyles.Left;
            this._lblMaxLength.AutoSize = true;
            this._lblMaxLength.Text = "?Longest ringtone (seconds):";
            // 
            // _nudMaxLength
            // 
            this._nudMaxLength.Minimum = 1;
            this._nudMaxLength.Maximum = 60;
            this._nudMaxLength.Name = "_nudMaxLength";
            this._nudMaxLength.Size = new Size(60, 20);
            // 
            // _cbManualEdit
            // 
            this._cbManualEdit.AutoSize = true;
            this._cbManualEdit.Name = "_cbManualEdit";
            this._cbManualEdit.Text = "?Edit ringtones before uploading";
            // 
            // ViewSettAudioConv
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this._gbGeneral);
            this.Name = "ViewSettAudioConv";
            this.Size = new Size(400, 182);
            this._layGeneral.ResumeLayout(false);
            this._layGeneral.PerformLayout();
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
