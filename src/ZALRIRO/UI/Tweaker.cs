using System;
using System.IO;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Values for support and testing that the program reads by name (TspServerPort, FWU-BluetoothAllowed,
    /// &lt;product&gt;_fwurl...). They are kept as "name=value" lines in tweaks.txt in the data folder; a name that
    /// is not there reads as null.
    /// </summary>
    public static class Tweaker
    {
        public class Store
        {
            public string this[string name]
            {
                get
                {
                    string file = Path.Combine(Paths.DataRoot, "tweaks.txt");
                    if (!File.Exists(file))
                        return null;
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && string.Compare(line.Substring(0, eq).Trim(), name, StringComparison.OrdinalIgnoreCase) == 0)
                            return line.Substring(eq + 1).Trim();
                    }
                    return null;
                }
            }
        }

        public static readonly Store Registry = new Store();
    }
}
