/*
 * Places a shortcut to the running program, with the argument "upload", in the user's Send To
 * folder, and deletes it again. The Enabled setter chooses between the two. The shortcut name is
 * the branding app name plus ".lnk", and all file and COM errors are swallowed silently.
 */
using System;


namespace Oblenia.Middleware
{
    public class SendToLink 
    {
        private const string LINK_EXT = ".lnk";

        private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("SendToLink");

        private static readonly string DEFAULT_TARGET_PATH = System.Reflection.Assembly.GetExecutingAssembly().Location;

        public static void CreateLink()
        {
            // Link to this instance with "upload" as parameter
            CreateLink(SendToLink.DEFAULT_TARGET_PATH);
        }
        public static void CreateLink(string targetPath)
        {
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(SendToFolderLinkName());
                // An existing shortcut is kept as it is, even if it points somewhere else, so a
                // changed targetPath takes effect only after DeleteLink.
                if (fi.Exists)
                    return;

                // Writes the .lnk file through the Windows Script Host shell COM object.
                IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(fi.FullName);

                shortcut.TargetPath = targetPath;
                shortcut.Arguments = "upload";
                shortcut.Save();
            }
            catch (Exception)
            {
            }
        }
        public static void DeleteLink()
        {
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(SendToFolderLinkName());
                if (!fi.Exists)
                    return;

                fi.Delete();
            }
            catch (Exception)
            {
            }
        }
        public static bool Enabled
        {
            set
            {
                if (value)
                    CreateLink();
                else
                    DeleteLink();
            }
        }

        private static string SendToFolderLinkName()
        {
            string startup = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
            string name = startup + @"\" + Oblenia.Wording.Branding.UI_G_APPNAME + LINK_EXT;
            return name;
        }
    }
}
