/*
 * Hidden top-level window that receives requests passed in as a string message and forwards them
 * to whichever device form is current. WndProc decodes a WM_COPYDATA string and splits it on '|'.
 * HandleCommandline then dispatches on the second element to CTI, dialling or file upload. A
 * registered private message is swallowed without default processing. BringCurrentFormToFront
 * raises the active device form, falling back to the CurrentForm field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ZALRIRO.UI;
using Melvinor.Diagnostics;

namespace ZALRIRO
{
    class ProgramForm : System.Windows.Forms.Form
    {

        static Logger log = new Logger("AppForm");

        /// <summary>
        /// The id is obtained by name at run time rather than fixed, so WndProc compares against it
        /// in the default branch; a non-constant value cannot be a case label.
        /// </summary>
        public readonly static int WM_OBLENIA_KILL = Microsoft.WinApi.RegisterWindowMessage("9DCAFCFE-EAD9-4cdf-8B9F-E6D40C26B48E").ToInt32();

        /// <summary>
        /// Becomes the form's Text, giving the hidden window a fixed caption.
        /// </summary>
        public static string GlobalCaption = "$ZALRIRO:2698b1fc-24e2-4915-969f-ff64ca0cf461";
        /// <summary>
        /// Assigned from outside; used only as the fallback in BringCurrentFormToFront when
        /// ViewDeviceActions has no current form.
        /// </summary>
        public Form CurrentForm;

        public class CommandLineAction
        {
            public const string Upload = "upload";
            public const string Dial = "dial";
            public const string CTI = "cti";
        }

        public ProgramForm()
        {
            // The form is never shown or listed in the taskbar.
            Visible = false;
            ShowInTaskbar = false;

            Icon = ZALRIRO.UI.Properties.Resources.ApplicationIcon;

            Text = GlobalCaption;
        }

        public void BringCurrentFormToFront()
        {
            Form f = ViewDeviceActions.CurrentForm;
            if (null != f)
                ObleniaForm.BringFormToFront(f);
            else
                ObleniaForm.BringFormToFront(CurrentForm);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case (int)Microsoft.WinApi.WindowMessages.WM_COPYDATA:
                    string args = Microsoft.WinApi.GetString(m.LParam);
                    if (!string.IsNullOrEmpty(args))
                    {
                        // For "x|dial|5551234" the split gives ["x","dial","5551234"];
                        // HandleCommandline skips element 0 and element 1 picks the action.
                        string[] strings = args.Split(new char[] { '|' });
                        HandleCommandline(strings);
                    }
                    break;
                default:
                    if (m.Msg == WM_OBLENIA_KILL)
                    {
                        // Returns before base.WndProc, so this message gets no default handling at
                        // all.
                        return;
                    }
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Needs at least two elements; a single element or an unknown action does nothing. The
        /// target form is looked up at call time, so a request that arrives while another form is
        /// current gets a warning for cti and dial and is dropped for upload.
        /// </summary>
        public void HandleCommandline(string[] args)
        {
            if (args.Length > 1)
            {
                switch (args[1])
                {
                    case CommandLineAction.CTI:
                        // Here UA_Dial is called with no number; the same no-profile warning as
                        // for dial appears when the telephony form isn't current.
                        if (ViewDeviceActions.CurrentForm is FormTelephony)
                        {
                            (ViewDeviceActions.CurrentForm as FormTelephony).UA_Dial(null);
                        }
                        else
                        {
                            ObleniaMessageBox.Show(null, Oblenia.Wording.CommonWording.UI_CTI_NO_CTI_PROFILE, Oblenia.Wording.CommonWording.UI_G_WARNING, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case CommandLineAction.Upload:
                        List<string> filenames = new List<string>();
                        // Every element from index 2 on is a file name. With fewer than three
                        // elements, or with a form other than the file explorer current, nothing
                        // happens.
                        if (args.Length > 2)
                        {
                            for (int i = 2; i < args.Length; i++) filenames.Add(args[i]);
                            if (ViewDeviceActions.CurrentForm is FormFileExplorer)
                                (ViewDeviceActions.CurrentForm as FormFileExplorer).StartFilesTransfer(filenames.ToArray());

                        }

                        break;
                    case CommandLineAction.Dial:
                        // Only args[2] is used as the number and further elements are ignored;
                        // without a number no warning appears either.
                        if (args.Length > 2)
                        {
                            if (ViewDeviceActions.CurrentForm is FormTelephony)
                            {
                                string number = args[2];
                                (ViewDeviceActions.CurrentForm as FormTelephony).UA_Dial(number);
                            }
                            else
                            {
                                ObleniaMessageBox.Show(null, Oblenia.Wording.CommonWording.UI_CTI_NO_CTI_PROFILE, Oblenia.Wording.CommonWording.UI_G_WARNING, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Exclamation);
                            }

                        }
                        break;
                    default: break;
                }

            }
        }

    }
}
