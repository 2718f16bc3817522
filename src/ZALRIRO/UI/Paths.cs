/*
 * Resolves file locations for per-user data and the application folder. DataRoot is the directory
 * of the per-user roaming-and-local config file; it is computed once, created if absent and cached
 * in _root. The storage-file properties combine it with fixed names.
 */
namespace ZALRIRO.UI
{
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    internal class Paths
    {
        #region Data

        private static string _root;

        #endregion

        #region Properties

        public static string DataRoot
        {
            get
            {
                if (_root == null)
                {
                    // The per-user config file is used only for its directory path; the file
                    // itself is never read here.
                    Configuration c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                    _root = new FileInfo(c.FilePath).Directory.FullName;
                    if (!Directory.Exists(_root))
                    {
                        Directory.CreateDirectory(_root);
                    }
                }
                return _root;
            }
        }

        public static string AppPath
        {
            get
            {
                return new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
            }
        }

        public static string AppRelativeMakeAbsolute(string rel)
        {
            // Resolves rel against the executing assembly's folder, as AppPath does. If rel is
            // already absolute, Path.Combine returns it unchanged.
            return Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, rel);
        }

        public static string ApplicationConfig
        {
            get
            {
                return Path.Combine(DataRoot, @"app.xml.gz");
            }
        }

        public static string DevicesStorageFileName
        {
            get
            {
                return System.IO.Path.Combine(DataRoot, @"devices.xml.gz");
            }
        }

        public static string UiConfigStorageFileName
        {
            get
            {
                return System.IO.Path.Combine(DataRoot, @"ui.cfg");
            }
        }

        public static string DiscoveryCacheStorageFileName
        {
            get
            {
                return System.IO.Path.Combine(Paths.DataRoot, "discovery.cache.xml.gz");
            }
        }

        /// <summary>
        /// Gives each serial number its own subfolder under DataRoot. CreateDirectory runs on every
        /// call and does nothing when the folder already exists.
        /// </summary>
        public static string GetContentCacheStorageFolder(string sn)
        {
            string folder = Path.Combine(DataRoot, sn + "/");
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion
    }
}
