/*
 * Creates or removes a shortcut to the running program in the user's Startup folder, so the
 * program starts at the user's sign-in while the link exists. Enabled reports that state and sets
 * it. The link name is LINK_NAME plus ".lnk", and every file or COM error is swallowed.
 */
using System;
using Melvinor.Diagnostics;


namespace Oblenia.Middleware
{
    public class StartupLink
    {
        private const string LINK_EXT = ".lnk";
        private const string LINK_NAME = "Melvinor QuickSync";

        private static Logger log = new Logger("SartupLink");

        private static readonly string ApplicationExecutablePath = System.Reflection.Assembly.GetExecutingAssembly().Location;

        public static void CreateLink(
            string appPath)
        {
            try
            {
                // No existence check is made here, so an existing shortcut with this name is
                // overwritten with the new target.
                string lnkFileName = StartupFolderLinkName();

                IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(lnkFileName);

                shortcut.TargetPath = appPath;
                shortcut.Save();
            }
            catch (Exception)
            {
            }
        }

        private static void DeleteLink()
        {
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(StartupFolderLinkName());
                if (!fi.Exists)
                    return;

                fi.Delete();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Check if Link exists
        /// </summary>
        /// <returns>True if exists </returns>
        public static bool Exists()
        {
            try
            {
                // Any exception reports false, as if no link existed.
                return System.IO.File.Exists(StartupFolderLinkName());
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool Enabled
        {
            get
            {
                // This reflects only whether the file exists, not where the shortcut points.
                return Exists();
            }
            set
            {
                if (value)
                    StartupLink.CreateLink(StartupLink.ApplicationExecutablePath);
                else
                    DeleteLink();
            }
        }

        private static string StartupFolderLinkName()
        {
            string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            string name = System.IO.Path.Combine(startup, StartupLink.LINK_NAME + StartupLink.LINK_EXT);
            return name;
        }
    }
}
