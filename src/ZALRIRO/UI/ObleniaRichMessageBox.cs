using System;
using System.Windows.Forms;
using ZALRIRO.UI.Sources.UI.Core;

namespace ZALRIRO.UI
{
    /// <summary>
    /// The program's message box for a message written in HTML (see ObleniaHtmlControl): its links call methods of the
    /// ScriptingObject, e.g. the help of the firmware update dialogs.
    /// </summary>
    public class ObleniaRichMessageBox : ObleniaMessageBox
    {
        public object ScriptingObject { get; set; }

        public new MessageBoxIcon Icon { get; set; }

        public string Style { get; set; }

        public string Message { get; set; }

        public new MessageBoxButtons Buttons { get; set; }

        /// <summary>Styled before its window is made: a style changed in OnLoad makes the window anew, and Mono leaves the old one on the screen.</summary>
        public ObleniaRichMessageBox()
        {
            SetDialogStyle(this);
        }

        /// <summary>The link target that calls a method of the ScriptingObject, e.g. "ShowHelp('FWU_NOTES')".</summary>
        public static string CreateScriptObjectCall(string call)
        {
            return ObleniaHtmlControl.ScriptCall + call;
        }

        protected override void OnLoad(EventArgs e)
        {
            LinkLabel text = new LinkLabel();
            text.AutoSize = true;
            ObleniaHtmlControl.Render(text, Message);
            text.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs le) { ObleniaHtmlControl.Follow(le.Link.LinkData as string, ScriptingObject); };
            Build(text, Text, Buttons == MessageBoxButtons.YesNo ? ObleniaMessageBox.Buttons.YesNo : ObleniaMessageBox.Buttons.OK, Icon, false);
            base.OnLoad(e);
        }
    }
}
