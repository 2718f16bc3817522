using System;
using System.Windows.Forms;

namespace Microsoft
{
    public static partial class WinApi
    {
        public const int WM_LBUTTONDOWN = 0x0201;

        /// <summary>
        /// The window the user works in: the program's active form, as the window manager tells Mono; where there is
        /// no window manager (Xvfb) the form opened last of those shown and enabled (a modal dialog over its owner).
        /// </summary>
        public static IntPtr GetForegroundWindow()
        {
            Form form = Form.ActiveForm;
            for (int i = Application.OpenForms.Count - 1; form == null && i >= 0; i--)
            {
                Form f = Application.OpenForms[i];
                if (f.Visible && f.Enabled)
                    form = f;
            }
            return (form != null && form.IsHandleCreated) ? form.Handle : IntPtr.Zero;
        }
    }
}
