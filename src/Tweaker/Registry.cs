namespace ZALRIRO.UI
{
    /// <summary>
    /// Tweaks for support and development, e.g. Registry["FWU-BluetoothAllowed"] = "yes": string values under the
    /// program's key of the current user's registry (Oblenia.Wording.Settings.RegistryPath; Mono keeps its registry
    /// under ~/.mono/registry). A value not set is null.
    /// </summary>
    public static class Tweaker
    {
        public class Values
        {
            public string this[string name]
            {
                get
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Oblenia.Wording.Settings.RegistryPath))
                        return key == null ? null : key.GetValue(name) as string;
                }
            }
        }

        public static readonly Values Registry = new Values();
    }
}
