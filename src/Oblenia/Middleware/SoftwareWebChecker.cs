/*
 * Checks a web resource for a newer program version and, if there is one, asks the user whether to
 * open the download page. The check downloads an XML document and compares its BuildInfo Version
 * attribute with the entry assembly's version. When the web version is newer, it stores the
 * document in _lastVerInfo and shows a Yes/No prompt on the UI context. The page-launch method
 * later reads the package link from that stored document, so it does nothing until a check has
 * found a newer version.
 */
using System;
using System.IO;
using System.Xml;
using ZALRIRO.UI;
using System.Windows.Forms;
using System.Reflection;
using Melvinor.IO;
using System.Net;
using Melvinor.Diagnostics;
using Melvinor.Threading;
using ZALRIRO.UI.Properties;
using Oblenia.Wording;

namespace Oblenia.Middleware
{
    public class SoftwareWebChecker : BackgroundMonitor
    {
        private XmlDocument _lastVerInfo = null;

        #region - CTor -
        public SoftwareWebChecker()
            : base("SW")
        { }
        #endregion

        public bool CheckWebForNewSoftware()
        {
            try
            {
                // Any exception, including one from a malformed or incomplete XML document,
                // becomes false, so callers learn only whether the user chose Yes.
                return this.CheckWebForNewSoftwareThrow();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool IsCheckNeeded
        {
            get
            {
                return ZALRIRO.UI.Properties.Settings.Default.CheckAndPromptForNewApplication;
            }
        }

        private bool CheckWebForNewSoftwareThrow()
        {
            // soll keine prüfung initiiert werden: ende gelände
            if (!IsCheckNeeded)
                return false;

            // Webressource auslesen
            string resource = null;
            string sUrl = SettingsSupport.SoftwareUrl;
            try
            {
                // Download failures and a null response are ignored here and lead to the
                // empty-resource exit below.
                using (WebResponse wrp = Network.GetResponse(sUrl))
                    if (wrp != null)
                        using (Stream st = wrp.GetResponseStream())
                            resource = new StreamReader(st).ReadToEnd();
            }
            catch (Exception)
            {
                // Silently ignore
            }
            // An empty body ends the check. The setting is then read again, so turning it off
            // while the request ran still suppresses the prompt.
            if (string.IsNullOrEmpty(resource))
                return false;

            // soll keine prüfung initiiert werden: ende gelände
            if (!IsCheckNeeded)
                return false;

            // ressource untersuchen
            XmlDocument xmlResource = new XmlDocument();
            // Turns off resolution of external resources, such as DTDs, referenced by the
            // downloaded document.
            xmlResource.XmlResolver = null;
            xmlResource.LoadXml(resource);

            // aktuelle Version holen
            Version curVer = Assembly.GetEntryAssembly().GetName().Version;
            string  curVersion = curVer.ToString();
            XmlNode xmlBuildInfo = xmlResource.DocumentElement.SelectSingleNode("BuildInfo");
            Version newVer = new Version(xmlBuildInfo.Attributes["Version"].Value);
            string newVersion = newVer.ToString();

            // ist keine neuere Version verfügbar: ende gelände
            if (curVer >= newVer)
                return false;

            // Download-Information merken
            _lastVerInfo = xmlResource;

            // Anwender über verfügbarkeit informieren
            DialogResult dr = DialogResult.None; ;
            // The dialog runs synchronously on the UI context and writes dr from inside the
            // delegate. Any answer other than Yes returns false.
            ThreadUtils.InvokeContextSync
            (
                delegate()
                {
                    dr = ObleniaMessageBox.Show
                    (null,
                        CommonWording.UI_OBLENIA_UPD_TEXT1_NEW_OBLENIA + "\n\n" +
                        string.Format(CommonWording.UI_OBLENIA_UPD_TEXT2_YOUR_VER, curVersion) + "\n" +
                        string.Format(CommonWording.UI_OBLENIA_UPD_TEXT3_AVAILABLE_VER, newVersion) + "\n\n" +
                        CommonWording.UI_OBLENIA_UPD_TEXT4_OPEN_BROWSER,
                        CommonWording.UI_OBLENIA_UPD_CAPTION,
                        ObleniaMessageBox.Buttons.YesNo, MessageBoxIcon.Asterisk,
                        ZALRIRO.UI.Properties.Settings.Enum.CheckAndPromptForNewApplication
                    );
                }
            );
            return dr == DialogResult.Yes;
        }

        public void LaunchMelvinorQuickSyncPage()
        {
            if (this._lastVerInfo == null) return;

            XmlDocument xmlResource = this._lastVerInfo;
            // Takes the first two letters of the format culture name, such as "de" from "de-DE",
            // to choose a package, and falls back to the one marked Generic='yes'.
            string culture = Oblenia.Wording.Settings.FormatProvider.Name.Substring(0, 2);
            XmlNode xmlPackageInfo = xmlResource.DocumentElement.SelectSingleNode("Packages/Package[@Culture='" + culture + "']");
            if (xmlPackageInfo == null)
                xmlPackageInfo = xmlResource.DocumentElement.SelectSingleNode("Packages/Package[@Generic='yes']");
            if (xmlPackageInfo != null)
            {
                string html = xmlPackageInfo.Attributes["HtmlPath"].Value;
                Uri pageUri;
                // Only absolute http or https links reach the shell, which opens them with the
                // default handler. Any other link returns without action.
                if (!Uri.TryCreate(html, UriKind.Absolute, out pageUri) || (pageUri.Scheme != Uri.UriSchemeHttp && pageUri.Scheme != Uri.UriSchemeHttps))
                    return;
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                psi.FileName = html;
                psi.CreateNoWindow = false;
                psi.UseShellExecute = true;
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
            }
        }
    }
}
