/*
 * Routes F1 key presses and explicit hint requests to pages of a compiled HTML help file. F1Filter
 * catches the F1 key-down message and maps the window handle to the nearest managed control. It
 * then walks up the control parents to the first one that implements IHelpContext and asks it for
 * its hint. HelpFileContext is one such implementation: it holds a help file and topic and opens
 * them through Show. When no control in the chain supplies a context, the default topic of the
 * localized help file is shown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZALRIRO
{
    public class HelpFileContext : IHelpContext
    {
        static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("HelpFileContext");

        /// <summary>
        /// Two imports of the same native entry point. This one passes the last argument as an
        /// integer; the overload below passes it as a Unicode string, which is how Show hands over
        /// a topic page name.
        /// </summary>
        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
        public static extern int HtmlHelp(IntPtr caller,
            string file, uint command, int data);

        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode)]
        protected static extern int HtmlHelp(IntPtr caller,
            string file, uint command, string str);

        private string _topic;
        private string _helpfile;
        private bool _showDetails;

        public static string HelpFile
        {
            get
            {
				// Builds the localized help path from AppPath, a folder named after the culture,
				// and the file name; with a culture Name of "de-DE" this gives
				// AppPath\de-DE\MelvinorQuickSync.chm.
				string helpFile = "" + ZALRIRO.UI.Paths.AppPath + "\\" + Oblenia.Wording.CommonWording.Culture.Name + "\\" + HelpIDs.HELP_FILE_NAME;
                return helpFile;
            }
        }

        public HelpFileContext(string helpfile, string topic)
        {
            _topic = topic;
            _helpfile = helpfile;
        }

        private enum HH_DISPLAY_TOPIC : int
        {
            HH_DISPLAY_TOPIC = 0x0000,
            HH_DISPLAY_TOC = 0x0001,
            HH_DISPLAY_INDEX = 0x0002,
            HH_DISPLAY_SEARCH = 0x0003,
            HH_HELP_CONTEXT = 0x000F,
            HH_CLOSE_ALL = 0x0012,
        }

        // If the topic string is null or empty, the help file itself is opened
		public static void Show(Control ctrl, string helpfile, string topic)
		{
            // No owner window handle is passed to the native call, so ctrl only matters in the
            // fallback branch below.
            IntPtr h = System.IntPtr.Zero;
            if (!string.IsNullOrEmpty(topic))
			{
                // Command HH_DISPLAY_TOPIC (0) opens the topic page inside helpfile; a topic may
                // carry a "#anchor" suffix, as the HelpIDs values do.
                HtmlHelp(h, helpfile, (uint)HH_DISPLAY_TOPIC.HH_DISPLAY_TOPIC, topic);
                return;
            }
            System.Windows.Forms.Help.ShowHelp(ctrl, helpfile);
        }

        #region IHelpContext Members

        /// <summary>
        /// Passes no parent control, so the help window opens without an owner in both branches of
        /// Show.
        /// </summary>
        public void GiveHint()
        {
            Show(null, _helpfile, _topic);
        }
        #endregion
    }

    internal class F1Filter : System.Windows.Forms.IMessageFilter
    {
        static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("F1F");

        [DllImport("user32", EntryPoint = "GetParent")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        #region IMessageFilter Members

        const int WM_KEYDOWN = 0x100;
        const int VK_F1 = 0x70;

        /// <summary>
        /// Returning true consumes the F1 key-down so it is not dispatched further; every other
        /// message returns false and is processed normally.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                    if (m.WParam == (IntPtr)VK_F1)
                    {
                        ShowHelp(GetControlFromHandle(m.HWnd));
                        return (true);
                    }
                    break;

                default:
                    break;
            }
            return (false);
        }
        #endregion

        /// <summary>
        /// Climbs the native parent chain recursively until a handle belongs to a managed Control.
        /// It returns null on a zero handle, which is what GetParent yields past the top window, or
        /// when a handle reports itself as its own parent; either case ends the recursion.
        /// </summary>
        private Control GetControlFromHandle(IntPtr h)
        {
            if (h == IntPtr.Zero)
                return null;

            Control ctl = Control.FromHandle(h);

            if (null != ctl)
                return ctl;

            IntPtr pt = GetParent(h);

            if (h == pt)
                return null;

            return GetControlFromHandle(pt);
            
        }

        private void ShowHelp(Control ctrl)
        {
            IHelpContext ihlpcont = GetHelpContext(ctrl);
            if (null != ihlpcont)
            {
                ihlpcont.GiveHint();
                return;
            }
            // Fallback when nothing in the chain offers a context: index.htm, through
            // HelpIDs.DEFAULT, in the culture-specific help file.
            HelpFileContext.Show(null, HelpFileContext.HelpFile, HelpIDs.DEFAULT); 
        }

        /// <summary>
        /// The nearest ancestor wins: the focused control is checked first, then each Parent in
        /// turn; the result is null when none implements IHelpContext or ctl is null.
        /// </summary>
        private static IHelpContext GetHelpContext(Control ctl)
        {
            while (ctl != null)
            {
                IHelpContext ihlpcont = ctl as IHelpContext;
                if (null != ihlpcont)
                    return ihlpcont;

                ctl = ctl.Parent;
            }
            return null;
        }


    }
}
