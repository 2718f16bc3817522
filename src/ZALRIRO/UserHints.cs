/*
 * Registry that maps each UserHelpContext value to the message text, severity and help topic shown
 * to the user for that situation. The static constructor fills the table once through the helper
 * s, reading the wording strings at that moment. GetHint and GetAllHints only read the table
 * afterwards. Entries are immutable UserHint objects shared by all callers. HelpTopic values come
 * from HelpIDs and can be passed to HelpFileContext to open the matching help page.
 */
using System;
using System.Collections.Generic;
using InternalDB.Interfaces;
using Oblenia.Wording;
using Melvinor.Diagnostics;
using ZALRIRO.UI;

namespace ZALRIRO
{
    /// <summary>
    /// Immutable record: all four fields are readonly and set only by the constructor, so one
    /// instance can be shared freely. HelpTopic may be null, as for the profile-unlock hints.
    /// </summary>
    public class UserHint
    {
        public readonly UserHelpContext UserHelpContext;
        public readonly String Message;
        public readonly string HelpTopic;
        public readonly MessageType MessageType;

        /// <summary>
        /// The parameter order differs from the field order: the message type comes before the help
        /// topic.
        /// </summary>
        public UserHint(UserHelpContext u, string m, MessageType mt, string ht)
        {
            UserHelpContext = u;
            MessageType = mt;
            HelpTopic = ht;
            Message = m;
        }
    }


    public static class UserHints
    {
        static Logger log = new Logger("Hint");

        /// <summary>
        /// Keyed by context, so each UserHelpContext has at most one hint; written only during the
        /// static constructor.
        /// </summary>
        private static Dictionary<UserHelpContext, UserHint> hints;

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a key that is already present. Registering
        /// the same context twice therefore makes the static constructor fail, and every later use
        /// of UserHints throws TypeInitializationException.
        /// </summary>
        private static void s(UserHelpContext uhc, string wording, MessageType mt, string ht)
        {
            hints.Add(uhc, new UserHint(uhc, wording, mt, ht));
        }

        /// <summary>
        /// Runs once before first use. Each wording value is read here and stored, so Message keeps
        /// the text of the culture active at that moment even if the culture changes later.
        /// </summary>
        static UserHints()
        {
            hints = new Dictionary<UserHelpContext, UserHint>();

            s(UserHelpContext.OBEX_ERROR, CommonWording.TRANSPORT_TRANSMISSION_ERROR, MessageType.Error, HelpIDs.TROUBLE_OBEX_ERROR);
            // Both proxy-unreachable contexts share wording and topic but stay separate keys, each
            // with its own UserHint instance.
            s(UserHelpContext.PCABPROXYS_UNREACHABLE, CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, HelpIDs.TROUBLE_OPERATION_TIMEOUT);
            s(UserHelpContext.PCABPROXYS_UNREACHABLE_UPDATE, CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, HelpIDs.TROUBLE_OPERATION_TIMEOUT);
            s(UserHelpContext.PP_DIRECTORY_NOT_FOUND, CommonWording.TRANSPORT_TIMEOUT, MessageType.Error, HelpIDs.TROUBLE_CONNECTION_TIMEOUT);
            s(UserHelpContext.NOT_A_HANDSET, CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, HelpIDs.TROUBLE_DEVICE_IS_NOT_HS);
            s(UserHelpContext.CANNOT_CONNECT_TO_PORT, CommonWording.TRANSPORT_NOT_BRUSSELS, MessageType.Error, HelpIDs.TROUBLE_DEVICE_IS_NOT_RECOGNIZED);
            s(UserHelpContext.CONNECTION_FAILED, CommonWording.UI_LINK_CONNECTIONFAILED, MessageType.Error, HelpIDs.TROUBLE_FULL_PORT_SCAN_FAILED);
            s(UserHelpContext.P30x_LINK_ERROR, CommonWording.TRANSPORT_IDLE_MODE, MessageType.Error, HelpIDs.TROUBLE_HS_MUST_BE_IN_IDDLE_MODE);
            s(UserHelpContext.PCABMGR_UNKNOWN, CommonWording.HSUPD_UNKNOWN_ERROR_2, MessageType.Error, HelpIDs.TROUBLE_PCABMGR);
            s(UserHelpContext.AC_NOT_VALID, CommonWording.UI_TEXT_AC_NOT_VALID, MessageType.Error, HelpIDs.TROUBLE_HS_AC_NOT_VALID);
            s(UserHelpContext.NO_FREE_MEMORY, CommonWording.TRANSPORT_CLIENT_SPACE, MessageType.Warning, HelpIDs.TROUBLE_NO_FREE_MEMORY);
            s(UserHelpContext.CTI_ENABLED, CommonWording.UI_CTI_ENABLED_HINT, MessageType.Info, HelpIDs.WINDOW_MAIN_CTI);
            s(UserHelpContext.CANNOT_READ_HANDSET, CommonWording.UI_TEXT_CANNOTREADHS, MessageType.Error, HelpIDs.TROUBLE_UNKNOWN_ERROR);
            s(UserHelpContext.UPDATE_CANNOT_DOWNLOAD_FIRMWARE_FILE, CommonWording.HSUPD_CANNOT_DOWNLOAD_FILE, MessageType.Error, HelpIDs.TROUBLE_CANNOT_DOWNLOAD_NEW_FIRMWARE);
            s(UserHelpContext.UPDATE_ONLY_USB, CommonWording.HSUPD_UPDATE_ONLY_USB, MessageType.Error, HelpIDs.TROUBLE_FIRMWARE_CAN_BE_UPDATED_ONLY_OVER_USB);
            s(UserHelpContext.UPDATE_CORRUPTED, CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, MessageType.Error, HelpIDs.TROUBLE_FIRMWARE_UPDATE_FAILED);
            // Built from two wording entries joined by a single space, so the message combines
            // both texts.
            s(UserHelpContext.UPDATE_DOWNLOAD_ERROR, CommonWording.HSUPD_ERROR_DOWNLOAD + " " + CommonWording.HSUPD_CHECK_INTERNET_CONNECTION, MessageType.Error, HelpIDs.TROUBLE_ERROR_DURING_DOWNLOAD_CHECK_YOUR_INTERNET_CONNECTION);
            s(UserHelpContext.UPDATE_NOT_IMPLEMENTED, CommonWording.HSUPD_FIRMWARE_UPDATE_NOT_SUPPORTED, MessageType.Error, HelpIDs.TROUBLE_THIS_HANDSET_DOES_NOT_SUPPORT_FIRMWARE_UPDATE);
            s(UserHelpContext.UPDATE_FIRMWARE_TOO_LOW, CommonWording.HSUPD_UPDATE_NOT_POSSIBLE_FIRMWARE_TOO_OLD, MessageType.Error, HelpIDs.TROUBLE_UPDATE_NOT_POSSIBLE_FIRMWARE_VERSION_IS_TOO_OLD);
            s(UserHelpContext.UPDATE_NEW_FIRMWARE_AVAILABLE, CommonWording.HSUPD_NEW_FIRMWARE_AVAILABLE, MessageType.Info, HelpIDs.INF_NEW_SOFTWARE_PUBLISHED);
            s(UserHelpContext.UPDATE_FW_INFO_EMERGENCY, CommonWording.HSUPD_EMERGENCY_MODE_DETECTED, MessageType.Info, HelpIDs.TROUBLE_EMERGENCY);
            s(UserHelpContext.HANDSET_FOR_UPDATE, CommonWording.HSUPD_THIS_HS_CAN_BE_UPDATED, MessageType.Info, HelpIDs.INF_HANDSET_FOR_UPDATE);
            s(UserHelpContext.UPDATE_TIMEOUT, CommonWording.HSUPD_OPERATION_TIMEOUT, MessageType.Error, HelpIDs.TROUBLE_OPERATION_TIMEOUT);
            s(UserHelpContext.UPDATE_UNKNOWN, CommonWording.UI_LINK_ERROR, MessageType.Error, HelpIDs.TROUBLE_UNKNOWN_ERROR);

            s(UserHelpContext.NO_INTERNET_ACCESS_ON_START_UPDATE, CommonWording.UI_LINK_ERROR, MessageType.Error, HelpIDs.TROUBLE_NO_INTERNET_ACCESS);

            s(UserHelpContext.UNKNOWN_HINT, CommonWording.UI_LINK_ERROR, MessageType.Error, HelpIDs.TROUBLE_UNKNOWN_ERROR);

            // No help topic for these two, so callers get a null HelpTopic. If that null reached
            // HelpFileContext.Show, it would open the help file itself rather than a page.
            s(UserHelpContext.UNLOCK_PROFILE, CommonWording.UI_G_WRONGPROFILE_USEDEVICEANYWAY, MessageType.Warning, null);
            s(UserHelpContext.UNLOCK_BUT_PROFILES_BROKEN, CommonWording.UI_G_WRONGPROFILE_GOTOPROFILESWINDOW, MessageType.Warning, null);

            // hints generated by Media Editor operations
            s(UserHelpContext.CANCELED, CommonWording.FUM_CANCELED, MessageType.Warning, HelpIDs.WINDOW_HANDSET_EXPLORER);
            s(UserHelpContext.FILEOP_ERROR, CommonWording.UI_HE_OPERATION_FAILED, MessageType.Error, HelpIDs.TROUBLE_FILEOP_ERROR);
            s(UserHelpContext.FILEOP_ERROR_UNKNOWN_FILE_FORMAT, CommonWording.FUM_BAD_FILE_FORMAT, MessageType.Error, HelpIDs.TROUBLE_MEDIA_BAD_FILE_FORMAT);
            s(UserHelpContext.FILEOP_ERROR_FILE_NOT_SUPPORTED, CommonWording.FUM_FILE_NOT_SUPPORTED, MessageType.Error, HelpIDs.TROUBLE_MEDIA_FILE_NOT_SUPPORTED);
            s(UserHelpContext.FILEOP_ERROR_CANNOT_READ_FILE, CommonWording.FUM_NO_FILE, MessageType.Error, HelpIDs.TROUBLE_MEDIA_CANNOT_READ_FILE);
            s(UserHelpContext.FILEOP_ERROR_INTERNAL, CommonWording.FUM_INTERNAL_ERROR, MessageType.Error, HelpIDs.TROUBLE_MEDIA_INTERNAL_ERROR);
            s(UserHelpContext.FILEOP_ERROR_FILE_ALREADY_EXISTS, CommonWording.FUM_FILE_ALREADY_EXISTS, MessageType.Error, HelpIDs.TROUBLE_MEDIA_FILE_ALREADY_EXISTS);
            // The conversion failure is reported with the MIDI-too-big wording and the matching
            // troubleshooting section.
            s(UserHelpContext.FILEOP_ERROR_CANNOT_CONVERT, CommonWording.FUM_MIDI_FILE_TOO_BIG, MessageType.Error, HelpIDs.TROUBLE_MEDIA_FILE_TOO_BIG);
            s(UserHelpContext.FILEOP_ERROR_RENAMING_CANNOT_TRANSFER, CommonWording.FUM_RENAMINGINHSE_RENAME_BACK_FIRST, MessageType.Warning, HelpIDs.TROUBLE_MEDIA_RENAMING_FILE_BEFORE_SENT);
            s(UserHelpContext.SAVE_FAILED, CommonWording.UI_HE_SAVE_FAILED, MessageType.Error, HelpIDs.TROUBLE_MEDIA_SAVE_TO_DISK_FAILED);
        }

        /// <summary>
        /// Returns null rather than throwing for a context that was never registered, so callers
        /// have to check the result.
        /// </summary>
        static public UserHint GetHint(UserHelpContext uhc)
        {
            UserHint uh = null;
            return hints.TryGetValue(uhc, out uh) ? uh : null;
        }

        /// <summary>
        /// Copies the values into a new array on each call, so changing the array leaves the table
        /// untouched. The order follows dictionary enumeration and is not guaranteed to match
        /// registration order.
        /// </summary>
        public static UserHint[] GetAllHints()
        {
            List<UserHint> l = new List<UserHint>();
            foreach (UserHint uh in hints.Values)
            {
                l.Add(uh);
            }
            return l.ToArray();
        }
    }
}
