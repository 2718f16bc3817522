/*
 * Shows CTI options as one page of ViewSettings: the constructor passes each checkbox to
 * SettingsSupport.Bind with a settings key, OnLoad swaps the design-time captions for
 * CommonWording strings, and the ISettingsPage members hand the host its label, icon, help topic
 * and this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.UI;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    public partial class ViewSettCTI : UserControl, ISettingsPage
    {
        /// <summary>
        /// Built once per instance as a 35x35 thumbnail of Media/Icons/icon_talk.png.
        /// </summary>
        private Image icon = ZALRIRO.UI.ViewSettings.CreateIcon("icon_talk");
		
        public ViewSettCTI()
        {
            InitializeComponent();

            SettingsSupport.Bind(Settings.Enum.RunCtiAtAppStart, _cbEnableAtStart);
            SettingsSupport.Bind(Settings.Enum.AreaCodesDisclaimerDoNotShowAgain, _cbShowHints);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

			_gbGeneral.Text = Oblenia.Wording.CommonWording.UI_G_GENERAL;
			_cbEnableAtStart.Text = Oblenia.Wording.CommonWording.UI_F_SET_CTI_RUNATSTARTUP;
			_cbShowHints.Text = Oblenia.Wording.CommonWording.UI_F_SET_CTI_SHOWHINT;
        }

        #region ISettingsPage Member

        string ISettingsPage.HelpTopic
        {
            get
            {
                return "Main_Application-CTI.htm";
            }
        }

        string ISettingsPage.Label
        {
			get { return Oblenia.Wording.CommonWording.UI_M_CTI; }
        }

        Image ISettingsPage.Icon
        {
            get { return this.icon; }
        }

        Control ISettingsPage.Control
        {
            get { return this; }
        }

        /// <summary>
        /// ViewSettings calls this after docking the page; there is nothing to do here.
        /// </summary>
        void ISettingsPage.OnEnter()
        {
        }

        void ISettingsPage.OnLeave()
        {
        }

        #endregion
    }
}
