using System.Collections.Generic;
using Melvinor.Diagnostics;

namespace System.IO.Utils
{
    /// <summary>
    /// Makes temporary files ("victims") in the temp folder and deletes them all at once.
    /// External tools get only their file names and run with the temp folder as working directory.
    /// </summary>
    public class Hitman
    {
        private static Logger log = new Logger("Hitman");

        private readonly List<string> _victims = new List<string>();

        /// <summary>
        /// creates an empty temp file with a short name and the given extension
        /// </summary>
        public string CreateVictim(string ext)
        {
            string name = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "." + ext);
            File.Create(name).Close();
            lock (_victims)
            {
                _victims.Add(name);
            }
            return name;
        }

        public void EliminateAll()
        {
            lock (_victims)
            {
                foreach (string victim in _victims)
                {
                    try
                    {
                        File.Delete(victim);
                    }
                    catch (Exception ex)
                    {
                        log.WriteError("cannot delete {0}: {1}", victim, ex.Message);
                    }
                }
                _victims.Clear();
            }
        }
    }
}
