/*
 * Settings page that stores checkbox choices through SettingsSupport, fills its captions and
 * application details at load time, and keeps the startup checkbox in step with StartupLink. The
 * constructor binds four checkboxes and then hides the statistics and tray checkboxes and the
 * report button. OnLoad reads StartupLink.Enabled into the checkbox. The CheckedChanged handler
 * writes the new value back to StartupLink.
 */
namespace ZALRIRO.UI
{
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Melvinor.Lib.UI;
using ZALRIRO.UI.Properties;

using Melvinor.UI;
using Oblenia.Wording;
using Oblenia.Middleware;
using Settings = ZALRIRO.UI.Properties.Settings;



/// <summary>
/// Application information settings page.
/// </summary>
public partial class ViewSettApplication : UserControl, ISettingsPage
{
   public ViewSettApplication()
   {
      InitializeComponent();
      
      SettingsSupport.Bind(Settings.Enum.AllowAnonymousStatistics, _cbAllowStatistics);
      SettingsSupport.Bind(Settings.Enum.CheckAndPromptForNewApplication, _cbCheckInternetForSWU);
      SettingsSupport.Bind(Settings.Enum.CloseProgressWindowOnSuccess, _cbCloseOnFinish);
      SettingsSupport.Bind(Settings.Enum.MinimizeToTray, _cbMinimizeToTray);      
      _cbAllowStatistics.Visible = false;
      _cbMinimizeToTray.Visible = false;
      _btnCreateReport.Visible = false;
   }

   protected override void OnLoad(EventArgs e)
   {
      base.OnLoad(e);

      _gbGeneral.Text = CommonWording.UI_G_GENERAL;
      _gbProgress.Text = CommonWording.UI_F_SET_APP_PROGRESSWINDOW;
      _cbCheckInternetForSWU.Text = CommonWording.UI_F_SET_TABT_CHECK_INTERNET;
      _cbRunAtSystemStartup.Text = CommonWording.UI_F_SET_APP_RUNATSTRATUP;
      _cbAllowStatistics.Text = CommonWording.UI_F_SET_APP_ALLOWGATHER;
      _cbMinimizeToTray.Text = CommonWording.UI_F_SET_APP_MINIMIZETOTRAY;
      _cbCloseOnFinish.Text = CommonWording.UI_G_CLOSEONSUCCESS;
      _btnCreateReport.Text = CommonWording.UI_G_CREATEERRORREPORT;
      _lblAppName.Text = Oblenia.Wording.Branding.UI_G_APPNAME;

      _lblVersionCaption.Text = CommonWording.UI_F_SET_TABT_VERSION;
      _lblAppVersion.Text = Assembly.GetEntryAssembly().GetName().Version.ToString();
      _lblCompany.Text = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyCopyrightAttribute))).Copyright.Replace("(C)", "©").Replace("(c)", "©")
         .Replace("Fabrikam", "\nFabrikam");
      Icon icon = new Icon(Resources.ApplicationIcon, new Size(48, 48));
      Bitmap bmp = Bitmap.FromHicon(icon.Handle);
      _picAppIcon.Image = bmp;

      _layMain.HorizontalScroll.Enabled = true;
      _layMain.HorizontalScroll.Visible = true;

      // The designer leaves this box unchecked, so when StartupLink.Enabled is true this raises
      // CheckedChanged, and the handler writes the same value back.
      _cbRunAtSystemStartup.Checked = StartupLink.Enabled;

   }

   #region ISettingsPage Members

   string ISettingsPage.HelpTopic
   {
      get
      {
         return @"Main_Application-Settings-About_tab.htm";
      }
   }
   
   string ISettingsPage.Label
   {
      get
      {
         return CommonWording.UI_F_SET_TABT_CAPTION;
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

   // Icon
   static Image icon = Resources.ApplicationIcon.ToBitmap().GetThumbnailImage(35, 35, null, IntPtr.Zero);
   
   private void _btnCreateReport_Click(object sender, EventArgs e)
   {
      String path = Program.CreateFileReport(null);
      ObleniaMessageBox.Show(this.FindForm(), "Report created:\r\n" + path, "$Zalriro Report",
          ObleniaMessageBox.Buttons.OK,
          MessageBoxIcon.Asterisk);
   }

   private void _cbRunAtSystemStartup_CheckedChanged(object sender, EventArgs e)
   {

      Cursor = Cursors.WaitCursor;

      try
      {
         bool chk = _cbRunAtSystemStartup.Checked;
         // The value is read back after it is set. If the change did not apply, the box is reset
         // with the handler detached so the reset does not call it again. Exceptions are
         // swallowed, and the cursor is restored in finally.
         StartupLink.Enabled = chk;

         if (chk != StartupLink.Enabled)
         {
            _cbRunAtSystemStartup.CheckedChanged -= _cbRunAtSystemStartup_CheckedChanged;
            _cbRunAtSystemStartup.Checked = StartupLink.Enabled;
            _cbRunAtSystemStartup.CheckedChanged += _cbRunAtSystemStartup_CheckedChanged;

         }
      }
      catch (Exception)
      {
         
      }

      finally
      {
         Cursor = Cursors.Arrow;
      }
   }
}
}
