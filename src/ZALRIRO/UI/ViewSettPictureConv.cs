/*
 * Shows a settings page with three picture radio buttons, each tied in the constructor to one
 * value of the PictureResizeMode setting. Checking a button fires CheckedChanged, which redraws
 * that button through UpdateLook, and clicking one asks the table layout to recompute its size.
 * OnLoad swaps the designer's placeholder captions for wording strings. The ISettingsPage members
 * supply this control, its label, shared icon and help topic to the settings host.
 */
using System;
using System.Windows.Forms;
using Melvinor.UI;

namespace ZALRIRO.UI
{
    public partial class ViewSettPictureConv : UserControl, ISettingsPage
    {
        /// <summary>
        /// Static, so the icon is created once and shared by every instance of this page.
        /// </summary>
        private static System.Drawing.Image icon = ViewSettings.CreateIcon("icon_clr");

        public ViewSettPictureConv()
        {
            InitializeComponent();

            // Each call pairs a button with the enum value's name as a string, so all three
            // buttons share one setting and differ only in that value.
            SettingsSupport.Bind(Properties.Settings.Enum.PictureResizeMode, _rbResizeEdit, SettingsSupport.PictureResizeModeEnum.ResizeEdit.ToString());
            SettingsSupport.Bind(Properties.Settings.Enum.PictureResizeMode, _rbResizeToFill, SettingsSupport.PictureResizeModeEnum.ResizeToFill.ToString());
            SettingsSupport.Bind(Properties.Settings.Enum.PictureResizeMode, _rbResizeToFit, SettingsSupport.PictureResizeModeEnum.ResizeToFit.ToString());

            _rbResizeEdit.CheckedChanged += _rbResizeX_CheckedChanged_ChangeBackground;
            _rbResizeToFill.CheckedChanged += _rbResizeX_CheckedChanged_ChangeBackground;
            _rbResizeToFit.CheckedChanged += _rbResizeX_CheckedChanged_ChangeBackground;
            // Runs once after binding so each button's look matches its initial checked state
            // before any change event fires.
            _rbResizeEdit.UpdateLook();
            _rbResizeToFill.UpdateLook();
            _rbResizeToFit.UpdateLook();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on load rather than in the designer, replacing the "?"-prefixed design-time
            // texts.
            lblFileExpl.Text = Oblenia.Wording.CommonWording.UI_F_SET_TFIT_PROMPT;
            _gbGeneral.Text = Oblenia.Wording.CommonWording.UI_F_SET_TFIL_CONVERTIONRULES;
            _rbResizeEdit.Text = Oblenia.Wording.CommonWording.UI_F_SET_TFIT_EDIT;
            _rbResizeToFill.Text = Oblenia.Wording.CommonWording.UI_F_SET_TFIT_AUTO_FILL_DISPLAY;
            _rbResizeToFit.Text = Oblenia.Wording.CommonWording.UI_F_SET_TFIT_AUTO_FIT_DISPLAY;
        }

        private void _rbResizeX_CheckedChanged_ChangeBackground(object sender, EventArgs e)
        {
            // Senders that are not RadioButtonPicture are ignored.
            var rb = sender as RadioButtonPicture;
            if (rb == null)
                return;
            rb.UpdateLook();
        }

        #region ISettingsPage Members Interface

        string ISettingsPage.HelpTopic
        {
            get { return "Main_Application-Settings-File_upload_tab.htm"; }
        }

        string ISettingsPage.Label
        {
            get { return Oblenia.Wording.CommonWording.UI_F_SET_TPUP_CAPTION; }
        }

        System.Drawing.Image ISettingsPage.Icon
        {
            get { return icon; }
        }

        Control ISettingsPage.Control
        {
            get { return this; }
        }

        void ISettingsPage.OnEnter()
        {
        }

        void ISettingsPage.OnLeave()
        {
        }

        #endregion

        /// <summary>
        /// All three click handlers do the same thing: resize the table to the content after a
        /// selection.
        /// </summary>
        private void _rbResizeToFill_Click(object sender, EventArgs e)
        {
            tableLayoutPanelEx1.RefreshSize();
        }

        private void _rbResizeToFit_Click(object sender, EventArgs e)
        {
            tableLayoutPanelEx1.RefreshSize();
        }

        private void _rbResizeEdit_Click(object sender, EventArgs e)
        {
            tableLayoutPanelEx1.RefreshSize();
        }
    }
}
