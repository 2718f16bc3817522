using System.Drawing;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The picture shown while the program starts, from ShowSplashScreen until HideSplashScreen. It is drawn once on
    /// the starting thread, which is busy until the program's window opens.
    /// </summary>
    public class FormSplash : Form
    {
        private static FormSplash _splash;

        public static void ShowSplashScreen()
        {
            if (_splash != null)
                return;
            _splash = new FormSplash();
            _splash.Show();
            Application.DoEvents();
        }

        public static void HideSplashScreen()
        {
            if (_splash == null)
                return;
            _splash.Close();
            _splash.Dispose();
            _splash = null;
        }

        private FormSplash()
        {
            Image picture = Properties.Resources.GIG_QuickSync_SplashScreen;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = picture.Size;
            BackgroundImage = picture;
            Text = Oblenia.Wording.Branding.UI_G_APPNAME;
        }
    }
}
