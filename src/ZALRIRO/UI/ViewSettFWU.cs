/*
 * Shows one firmware-update option as a ViewSettings page: the constructor passes the checkbox to
 * SettingsSupport.Bind with a settings key, OnLoad sets CommonWording captions, and the
 * ISettingsPage members expose the label, icon, help topic and this control.
 */
using System;
using System.Windows.Forms;
using Melvinor.UI;
using System.Drawing;

namespace ZALRIRO.UI
{
	public partial class ViewSettFWU : UserControl, ISettingsPage
	{
		/// <summary>
		/// Static, so all instances share one 35x35 icon built from Media/Icons/icon_fwu.png.
		/// </summary>
		private static Image icon = ZALRIRO.UI.ViewSettings.CreateIcon("icon_fwu");

		public ViewSettFWU()
		{
			InitializeComponent();

			SettingsSupport.Bind(ZALRIRO.UI.Properties.Settings.Enum.CheckAndPromptFromNewHsSoftware, _cbCheckInternetForFWU);

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_cbCheckInternetForFWU.Text = Oblenia.Wording.CommonWording.HSUPD_CHECK_INTERNET_PROPOSE;
            _gbGeneral.Text = Oblenia.Wording.CommonWording.UI_G_GENERAL;
		}

		#region ISettingsPage Member

		string ISettingsPage.HelpTopic
		{
			get
			{
				return "Main_Application-Settings-Firmware_update_tab.htm";
			}
		}

		string ISettingsPage.Label
		{
			get
			{
				return Oblenia.Wording.CommonWording.HSUPD_FIRMWARE_UPDATE;
			}
		}

		Image ISettingsPage.Icon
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
	}
}
