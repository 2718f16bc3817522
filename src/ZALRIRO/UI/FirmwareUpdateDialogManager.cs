/*
 * Shows firmware-update messages to the user. ShowDialog picks a wording text for each dialog
 * kind, fills in its placeholders and opens it in a rich HTML message box. That box uses this
 * object as its scripting object, so help links written into the text call back into ShowHelp.
 * Placeholders are filled in a fixed order: the caller's message first, then help calls, then
 * ${key} wording tokens, so tokens inside the caller's message are resolved too. SimpleTaskDialog
 * is a plain form of stacked buttons; SelfTest fills it with one button per dialog kind so each
 * dialog can be previewed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using InternalDB.Interfaces;
using Oblenia.Firmware;
using Oblenia.Wording;

using Melvinor.Diagnostics;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Provides means of displaying messages to the user on state of firmware upgrade.
    /// </summary>
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class FirmwareUpdateDialogManager
    {
        private static Logger log = new Logger("UI-FUD");

        /// <summary>
        /// Creates the one instance on first read and returns that same object afterwards; the
        /// constructor is private, so this property is the only way to get an instance.
        /// </summary>
        public static FirmwareUpdateDialogManager Instance
        {   get
            {   if(null == _instance)
                    _instance = new FirmwareUpdateDialogManager();
                return _instance;
            }
        }
        private static FirmwareUpdateDialogManager _instance = null;

        private FirmwareUpdateDialogManager()
        {}

        /// <summary>
        /// Called from script inside the message box with a UserHelpContext name, in the form
        /// ImprintHelpCall writes it.
        /// </summary>
        public void ShowHelp(string szUHC)
        {
            // Enum.Parse throws if the name is not a member of UserHelpContext.
            UserHelpContext uhc = (UserHelpContext)Enum.Parse(typeof(UserHelpContext), szUHC);
            UserHint hint = UserHints.GetHint(uhc);
            // When UserHints has no hint for the context, the help file opens at index.htm
            // instead.
            HelpFileContext.Show(null, HelpFileContext.HelpFile, hint != null ? hint.HelpTopic : "index.htm");
        }

        /// <summary>
        /// CSS handed to every rich message box: it styles emphasis, bordered key caps, red list
        /// items and links.
        /// </summary>
        public string Style
        {
            get
            {
                return "em{font-weight:bold;font-style:italic;}span.key{border:1px solid #000000;padding-left:5px;padding-right:5px;font-weight:bold;font-size:7.25pt;}li{color:#ff0000;}ul{display:inline}a, a:link, a:visited, a:hover, a:active {color: #0000ff; font-weight:normal;}a:hover{color: #8080ff; font-weight:normal;}";
            }
        }
        public string Caption
        {
            get
            {
                return CommonWording.HSUPD_FIRMWARE_UPDATE;
            }
        }

        private void ValidateMessage(string msg)
        {
        }

        /// <summary>
        /// Shows msg modally, centred on screen, with the shared caption and style, and returns the
        /// button the user pressed.
        /// </summary>
        private DialogResult ShowRichMessageBox(string msg, MessageBoxButtons btn, MessageBoxIcon icon)
        {
            ValidateMessage(msg);

            // ScriptingObject is this COM-visible manager, which is what lets the script calls
            // built by ImprintHelpCall reach ShowHelp.
            return new ObleniaRichMessageBox()
            {
                ScriptingObject = this,

                StartPosition = FormStartPosition.CenterScreen,
                Icon = icon,
                Style = this.Style,
                Text = this.Caption,
                Message = msg,

                Buttons = btn
            }.ShowDialog();
        }

        /// <summary>
        /// Information and Detail share the Asterisk icon; any MessageType without a case here gets
        /// no icon.
        /// </summary>
        private MessageBoxIcon MessageTypeToMessageBoxIcon(MessageType mt)
        {
            switch (mt)
            {   case MessageType.Fatal:
                    return MessageBoxIcon.Hand;
                case MessageType.Information:
                    return MessageBoxIcon.Asterisk;
                case MessageType.Detail:
                    return MessageBoxIcon.Asterisk;
                case MessageType.Error:
                    return MessageBoxIcon.Exclamation;
                default:
                    return MessageBoxIcon.None;
            }
        }

        /// <summary>
        /// Replaces every occurrence of callEntry with a double-quoted script call to ShowHelp. The
        /// context name is passed in single quotes so it does not end the outer double-quoted
        /// string. If callEntry does not occur, the text comes back unchanged.
        /// </summary>
        private string ImprintHelpCall(string msg, string callEntry, UserHelpContext uhc)
        {
            return msg.Replace( callEntry, "\"" + ObleniaRichMessageBox.CreateScriptObjectCall("ShowHelp('"+uhc.ToString()+"')") + "\"");
        }

        private string ImprintMessage(string msg, string msgEntry, string text)
        {
            return msg.Replace(msgEntry, text);
        }

        /// <summary>
        /// Replaces ${key} tokens with the CommonWording resource of that key in the wording
        /// culture. Each pass takes the first token found and replaces all of its occurrences, so
        /// the loop runs once per distinct key. For "${A} ${B} ${A}", pass one fills both A tokens
        /// and pass two fills B; on pass three the match fails, its group value is empty, and the
        /// loop ends.
        /// </summary>
        private string ImprintWording(string msg)
        {
            // \w+ accepts only letters, digits and underscores, so a token such as ${A-B} is not
            // matched and stays in the text.
            Regex rx = new Regex(@"\$\{(?<uid>\w+)\}");

            while(true)
            {
                Match m = rx.Match(msg);
                string uid = m.Groups["uid"].Value;
                if(string.IsNullOrEmpty(uid))
                    break;
                msg = msg.Replace("${"+uid+"}", CommonWording.ResourceManager.GetString(uid, CommonWording.Culture));
            }

            return msg;
        }

        /// <summary>
        /// What msg means depends on the dialog. It is discarded for Disclaimer,
        /// HandsetNotSupported and UseWebGui, shown as it is for Success, and inserted at
        /// $EXCEPTION_MESSAGE for the error kinds. Unknown, or any kind without a case, returns
        /// Cancel and shows nothing.
        /// </summary>
        public DialogResult ShowDialog(FUD dialog, string msg, MessageType mt, UserHelpContext uhc)
        {
            switch (dialog)
            {   case FUD.Disclaimer:
                    msg = CommonWording.UI_FUD_DISCLAIMER;
                    msg = ImprintHelpCall(msg, HelpCallEntry.szFwUpd, uhc);
                    // Disclaimer is the only dialog with Yes/No buttons; every other dialog here
                    // offers OK only.
                    return ShowRichMessageBox(msg, MessageBoxButtons.YesNo, MessageTypeToMessageBoxIcon(mt));
                case FUD.HandsetNotSupported:
                    msg = CommonWording.UI_FUD_HS_NOT_SUPPORTED;
                    msg = ImprintHelpCall(msg, HelpCallEntry.szTroubleshoot, uhc);
                    return ShowRichMessageBox(msg, MessageBoxButtons.OK, MessageTypeToMessageBoxIcon(mt));
                case FUD.UseWebGui:
                    msg = CommonWording.UI_FUD_ONLY_WEB_GUI_UPDATE;
                    msg = ImprintHelpCall(msg, HelpCallEntry.szTroubleshoot, uhc);
                    return ShowRichMessageBox(msg, MessageBoxButtons.OK, MessageTypeToMessageBoxIcon(mt));
                case FUD.Success:
                    // Success bypasses the rich box, so no placeholders are filled, and the icon
                    // is always Information whatever mt says.
                    return ObleniaMessageBox.Show(null, msg, this.Caption, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Information);
                case FUD.MinorError:
                    // Minor errors skip ImprintWording, so any ${key} tokens in this text or in
                    // msg stay as written.
                    msg = ImprintMessage(CommonWording.UI_FUD_MINOR_ERROR, Label.szMessage, msg);
                    msg = ImprintHelpCall(msg, HelpCallEntry.szTroubleshoot, uhc);
                    return ShowRichMessageBox(msg, MessageBoxButtons.OK, MessageTypeToMessageBoxIcon(mt));
                case FUD.MajorError:
                {   // replace basic placeholder with wording
                    // The caller's message is inserted before ImprintWording runs, so ${key}
                    // tokens inside it are resolved as well.
                    string m = CommonWording.UI_FUD_FATAL_ERROR;
                    msg = ImprintMessage(m, Label.szMessage, msg);
                    // imprint help calls
                    msg = ImprintHelpCall(msg, HelpCallEntry.szTroubleshoot, uhc);
                    // The emergency link always opens the Emergency topic; uhc affects only the
                    // troubleshooting link.
                    msg = ImprintHelpCall(msg, HelpCallEntry.szEmergency, UserHelpContext.Emergency);
                    // imprint all wording keys
                    msg = ImprintWording(msg);
                    return ShowRichMessageBox(msg, MessageBoxButtons.OK, MessageTypeToMessageBoxIcon(mt));
                }
                case FUD.MajorErrorNoEmergency:
                {   // replace basic placeholder with wording
                    // Same steps as MajorError with a different base text. If that text lacks the
                    // emergency placeholder, the emergency replacement leaves it unchanged.
                    string m = CommonWording.UI_FUD_FATAL_ERROR_NO_EMERGENCY;
                    msg = ImprintMessage(m, Label.szMessage, msg);
                    // imprint help calls
                    msg = ImprintHelpCall(msg, HelpCallEntry.szTroubleshoot, uhc);
                    msg = ImprintHelpCall(msg, HelpCallEntry.szEmergency, UserHelpContext.Emergency);
                    // imprint all wording keys
                    msg = ImprintWording(msg);
                    return ShowRichMessageBox(msg, MessageBoxButtons.OK, MessageTypeToMessageBoxIcon(mt));
                }
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Builds a form with one button per dialog kind; each click shows that dialog through the
        /// shared instance with sample values.
        /// </summary>
        public Form SelfTest()
        {
            SimpleTaskDialog std = new SimpleTaskDialog();
            // Passing null as msg works here because Disclaimer, HandsetNotSupported and UseWebGui
            // replace msg with their own wording.
            std.AddButton("$Disclaimer", delegate() { Instance.ShowDialog(FUD.Disclaimer, null, MessageType.Information, UserHelpContext.MANUAL_FW_UPDATE); });
            std.AddButton("$Handset does not support FWUPD", delegate() { Instance.ShowDialog(FUD.HandsetNotSupported, null, MessageType.Error, UserHelpContext.NoHandsetSupport); });
            std.AddButton("$Update only via Web GUI", delegate() { Instance.ShowDialog(FUD.UseWebGui, null, MessageType.Error, UserHelpContext.None); });
            std.AddButton("$FWUPD Success", delegate() { Instance.ShowDialog(FUD.Success, CommonWording.HSUPD_HS_FIRMWARE_UPDATE_SUCCESSFUL, MessageType.Information, UserHelpContext.None); });
            // The error buttons take the message and help context from the predefined exception
            // objects, so the shown text matches what those exceptions carry.
            std.AddButton("$Minor Error (ErrorCrcException)", delegate() { var e = FirmwareUpdateException.ErrorCrcException; Instance.ShowDialog(FUD.MinorError, e.UiMessage, MessageType.Error, e.HelpContext); });
            std.AddButton("$Major Error (ErrorGeneralException)", delegate() { var e = FirmwareUpdateException.ErrorGeneralException; Instance.ShowDialog(FUD.MajorError, e.UiMessage, MessageType.Fatal, e.HelpContext); });
            std.AddButton("$Major Error NoEmg (ErrorGeneralException)", delegate() { var e = FirmwareUpdateException.ErrorGeneralException; Instance.ShowDialog(FUD.MajorErrorNoEmergency, e.UiMessage, MessageType.Fatal, e.HelpContext); });

            return std;
        }

        public enum FUD
        {
            /// <summary>
            /// Unknown has no case in ShowDialog and yields Cancel.
            /// </summary>
            Unknown = 0
            , Disclaimer                // informational
            , HandsetNotSupported       // informational
            , Success                   // update successful
            , MinorError                // update error but main app does not need to be re-started
            , MajorError                // cannot connect to handset, HSMA
            , MajorErrorNoEmergency
            , UseWebGui                 // redirect to Web GUI
        }

        /// <summary>
        /// Placeholders searched for in the wording texts; ImprintHelpCall replaces each one with a
        /// ShowHelp script call.
        /// </summary>
        private class HelpCallEntry
        {
            public static readonly string szFwUpd = "$APPLICATION_MANUAL_FW_UPDATE";
            public static readonly string szTroubleshoot = "$APPLICATION_MANUAL_TROUBLESHOOT";
            public static readonly string szEmergency = "$APPLICATION_MANUAL_EMERGENCY";
        }
        private class Label
        {
            /// <summary>
            /// Marks where the caller's message goes in the minor and fatal error texts.
            /// </summary>
            public static readonly string szMessage = "$EXCEPTION_MESSAGE";
        }
    }
        
    /// <summary>
    /// Form that lists buttons from top to bottom and runs a delegate on each click.
    /// </summary>
    public class SimpleTaskDialog : Form
    {
        public class ButtonDescriptor
        {
            public string label;
            public EventHandler action;

            public ButtonDescriptor(string t, EventHandler a)
            {
                label = t;
                action = a;
            }
        }

        public class ButtonCollection : System.Collections.Generic.List<ButtonDescriptor>
        {}

        /// <summary>
        /// Buttons must be added before the form loads: OnLoad builds the controls once from this
        /// list, so later additions never appear.
        /// </summary>
        private ButtonCollection _buttons = new ButtonCollection();

        public SimpleTaskDialog()
        {}

        public void AddButton(string label, MethodInvoker mi)
        {
            // Adapts the parameterless delegate to a Click handler; sender and event arguments are
            // ignored.
            ButtonDescriptor bd = new ButtonDescriptor(label, delegate(object sender, EventArgs args) { mi.Invoke(); });
            Buttons.Add(bd);
        }
        public ButtonCollection Buttons {get{return _buttons;}}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Removes any existing controls so the flow panel is the form's only child.
            this.Controls.Clear();
            FlowLayoutPanel flp = new FlowLayoutPanel();
            flp.Dock = DockStyle.Fill;
            this.Controls.Add(flp);

            int width = 0;
            foreach(ButtonDescriptor bd in _buttons)
            {   Button bt = new Button();
                bt.Text = bd.label;
                // Doubles the default button height.
                bt.Height *= 2;
                bt.Click += bd.action;
                flp.Controls.Add(bt);
                // A flow break after each button places the next one on its own row.
                flp.SetFlowBreak(bt, true);
                // The width is set after the panel is docked and added, so its client width
                // matches the form; subtracting 10 leaves room for the margins.
                bt.Width = flp.ClientRectangle.Width - 10;
                // Despite its name, width sums each button's height plus its vertical margins.
                // With the default 23-pixel height doubled to 46 and 3-pixel margins, each button
                // adds 52, so seven buttons give 364.
                width += bt.Height + bt.Margin.Top + bt.Margin.Bottom;
            }

            // Keeps the current width and makes the client area just tall enough for every button.
            ClientSize = new System.Drawing.Size(ClientSize.Width, width);
        }
    }
}
