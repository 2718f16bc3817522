using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft
{
    /// <summary>
    /// The program's wrapper of the Windows calls it makes (user32). Under Mono the DLL is the stand-in in
    /// stubs/user32, mapped in the program's .config; what a call is for is done with Mono's own means where it can be.
    /// </summary>
    public static partial class WinApi
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        /// <summary>Brings the window to the front; a window of this program is activated by its form.</summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form != null)
                form.Activate();
            return NativeSetForegroundWindow(hWnd);
        }
    }
}
