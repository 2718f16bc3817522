/*
 * Central table of the help-file name and the topic pages used to open context help.
 * HelpFileContext.HelpFile joins HELP_FILE_NAME with the application path and a culture folder.
 * The remaining constants are topic strings handed to HelpFileContext.Show or stored in UserHints
 * entries. A topic is a page name inside the help file, optionally followed by "#" and an anchor
 * that selects a section of that page. Several constants share one value and therefore open the
 * same place.
 */
namespace ZALRIRO
{
	public class HelpIDs
	{
		/// <summary>
		/// Only a file name; HelpFileContext.HelpFile prefixes the application path and a
		/// culture-name folder, so each language has its own copy under this name.
		/// </summary>
		public const string HELP_FILE_NAME = "MelvinorQuickSync.chm";
        public const string WINDOW_MAIN = "index.htm";
        /// <summary>
        /// F1Filter falls back to this topic when no control in the focused chain implements
        /// IHelpContext, so changing WINDOW_MAIN also changes the F1 default.
        /// </summary>
        public const string DEFAULT = WINDOW_MAIN;
        public const string WINDOW_HANDSET_EXPLORER = "Main_Application-Upload_File.htm";
        public const string WINDOW_MAIN_CTI = "Main_Application-CTI.htm";
        public const string WINDOW_DISCOVERY_WIZARD_MAIN = "Main_Application-DiscoveryWizard.htm";
        /// <summary>
        /// Same value as WINDOW_DISCOVERY_WIZARD_MAIN, so both open the same discovery wizard page.
        /// </summary>
        public const string WINDOW_DISCOVERY_WIZARD_MAIN_ADD_MANUALLY = "Main_Application-DiscoveryWizard.htm";
        public const string WINDOW_SYNCHRONIZATION_INTRODUCTION = "Main_Application-Synchronization-Introduction.htm";
        public const string WINDOW_HANDSETMEDIAEDITOR_RINGTONE = "Main_Application-HandsetMediaEditor_Ringtone.htm";
        public const string WINDOW_HANDSETMEDIAEDITOR_PICTURE = "Main_Application-HandsetMediaEditor_Picture.htm";
        public const string TAB_AREA_CODES = "Main_Application-Settings-Area_codes_tab.htm";
        /// <summary>
        /// The picture conversion constant maps to the file upload tab page and the ringtone
        /// conversion constant to the audio upload tab page.
        /// </summary>
        public const string TAB_FILE_CONVERSION_PICTURE = "Main_Application-Settings-File_upload_tab.htm";
        public const string TAB_FILE_CONVERSION_RINGTONE = "Main_Application-Settings-Audio_upload_tab.htm";
        public const string TAB_CONTACTS_SYNC = "Main_Application-Settings-Contacts_tab.htm";
        public const string TAB_ABOUT = "Main_Application-Settings-About_tab.htm";
        public const string DLG_FILTER_CONTACTS = "Main_Application-Synchronization-Filtering.htm";
        public const string DLG_CONFLICT_RESOLVING = "Main_Application-Synchronization-Conflict_Resolving.htm";
        public const string INF_CONNECTING_HANDSET = "Main_Application-Connecting_handset.htm";
        /// <summary>
        /// Troubleshooting entries point into one shared page. The text after "#" names an anchor
        /// within that page, so renaming an anchor in the help file means changing the matching
        /// constant here.
        /// </summary>
        public const string TROUBLE_DEVICE_IS_NOT_HS = "Main_Application-Troubleshooting.htm#0_troubleshooting_DEVICE_IS_NOT_HS";
        public const string TROUBLE_BAD_SYSTEM_PIN = "Main_Application-Troubleshooting.htm#0_troubleshooting_BAD_SYSTEM_PIN";
        public const string TROUBLE_DEVICE_IS_NOT_RECOGNIZED = "Main_Application-Troubleshooting.htm#0_troubleshooting_DEVICE_IS_NOT_RECOGNIZED";
        public const string TROUBLE_FULL_PORT_SCAN_FAILED = "Main_Application-Troubleshooting.htm#0_troubleshooting_FULL_PORT_SCAN_FAILED";
        public const string TROUBLE_CONNECTION_TIMEOUT = "Main_Application-Troubleshooting.htm#0_troubleshooting_CONNECTION_TIMEOUT";
        public const string TROUBLE_HS_MUST_BE_IN_IDDLE_MODE = "Main_Application-Troubleshooting.htm#0_troubleshooting_HS_MUST_BE_IN_IDDLE_MODE";

        // help ids for supported errors
        public const string TROUBLE_NO_FREE_MEMORY = "Main_Application-Troubleshooting.htm#0_troubleshooting_NO_FREE_MEMORY";
        public const string TROUBLE_MEDIA_BAD_FILE_FORMAT = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_BAD_FILE_FORMAT";
        public const string TROUBLE_UNKNOWN_ERROR = "Main_Application-Troubleshooting.htm#0_troubleshooting_UNKNOWN";
        /// <summary>
        /// Shares the value of TROUBLE_UNKNOWN_ERROR, so an internal media error opens the generic
        /// unknown-error section.
        /// </summary>
        public const string TROUBLE_MEDIA_INTERNAL_ERROR = "Main_Application-Troubleshooting.htm#0_troubleshooting_UNKNOWN";
        public const string TROUBLE_MEDIA_CANNOT_READ_FILE = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_CANNOT_READ_FILE";
        public const string TROUBLE_MEDIA_FILE_NOT_SUPPORTED = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_FILE_NOT_SUPPORTED";
        public const string TROUBLE_MEDIA_RENAMING_FILE_BEFORE_SENT = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_RENAMING_FILE_BEFORE_SENT";
        public const string TROUBLE_MEDIA_FILE_ALREADY_EXISTS = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_FILE_ALREADY_EXISTS";
        /// <summary>
        /// The anchor names a MIDI section even though the constant name is generic; UserHints
        /// pairs it with the MIDI-too-big wording for FILEOP_ERROR_CANNOT_CONVERT.
        /// </summary>
        public const string TROUBLE_MEDIA_FILE_TOO_BIG = "Main_Application-Troubleshooting.htm#0_troubleshooting_MEDIA_MIDI_FILE_TOO_BIG";
        /// <summary>
        /// This anchor lacks the MEDIA_ prefix its neighbours use; it has to match the anchor name
        /// in the help file exactly as written.
        /// </summary>
        public const string TROUBLE_MEDIA_SAVE_TO_DISK_FAILED = "Main_Application-Troubleshooting.htm#0_troubleshooting_SAVE_TO_DISK_FAILED";


        public const string TROUBLE_OBEX_ERROR = "Main_Application-Troubleshooting.htm#0_troubleshooting_OBEX_ERROR_1";    
        public const string TROUBLE_FILEOP_ERROR = "Main_Application-Troubleshooting.htm#0_troubleshooting_OPERATION_FAILED";
        public const string TROUBLE_NO_INTERNET_ACCESS = "Main_Application-Troubleshooting.htm#0_troubleshooting_CHECK_YOUR_INTERNET_ACCESS";
        /// <summary>
        /// Both upload-failure topics carry no anchor, so they open the troubleshooting page at its
        /// top.
        /// </summary>
        public const string TROUBLE_ALL_FILES_UPLOAD_FAILED = "Main_Application-Troubleshooting.htm";
        public const string TROUBLE_ONE_OF_FILES_UPLOAD_FAILED = "Main_Application-Troubleshooting.htm";
        public const string TROUBLE_CTI_NO_TAPI = "Main_Application-Troubleshooting.htm#0_troubleshooting_CTI_NO_TAPI";
        /// <summary>
        /// Points at the CTI page rather than at a troubleshooting section.
        /// </summary>
        public const string TROUBLE_CTI_NO_PROFILE_SELECTED = "Main_Application-CTI.htm";

        public const string TROUBLE_CANNOT_DOWNLOAD_NEW_FIRMWARE = "Main_Application-Troubleshooting.htm#0_troubleshooting_CANNOT_DOWNLOAD_NEW_FIRMWARE";
        public const string TROUBLE_FIRMWARE_CAN_BE_UPDATED_ONLY_OVER_USB = "Main_Application-Troubleshooting.htm#0_troubleshooting_FIRMWARE_CAN_BE_UPDATED_ONLY_OVER_USB";
        public const string TROUBLE_FIRMWARE_UPDATE_FAILED = "Main_Application-Troubleshooting.htm#0_troubleshooting_FIRMWARE_UPDATE_FAILED";
        public const string TROUBLE_ERROR_DURING_DOWNLOAD_CHECK_YOUR_INTERNET_CONNECTION = "Main_Application-Troubleshooting.htm#0_troubleshooting_ERROR_DURING_DOWNLOAD_CHECK_YOUR_INTERNET_CONNECTION";
        public const string TROUBLE_RECONNECTION_FAILED = "Main_Application-Troubleshooting.htm#0_troubleshooting_RECONNECTION_FAILED";
        public const string TROUBLE_THIS_HANDSET_DOES_NOT_SUPPORT_FIRMWARE_UPDATE = "Main_Application-Troubleshooting.htm#0_troubleshooting_THIS_HANDSET_DOES_NOT_SUPPORT_FIRMWARE_UPDATE";
        public const string TROUBLE_UPDATE_NOT_POSSIBLE_FIRMWARE_VERSION_IS_TOO_OLD = "Main_Application-Troubleshooting.htm#0_troubleshooting_UPDATE_NOT_POSSIBLE_FIRMWARE_VERSION_IS_TOO_OLD";
        /// <summary>
        /// The anchor carries an UPDATE_ prefix, yet UserHints uses this topic both for update
        /// timeouts and for the two unreachable-proxy contexts.
        /// </summary>
        public const string TROUBLE_OPERATION_TIMEOUT = "Main_Application-Troubleshooting.htm#0_troubleshooting_UPDATE_OPERATION_TIMEOUT";
        /// <summary>
        /// INF_NEW_SOFTWARE_PUBLISHED and INF_HANDSET_FOR_UPDATE share this firmware-update page;
        /// TROUBLE_EMERGENCY opens an anchored section of the same page.
        /// </summary>
        public const string INF_NEW_SOFTWARE_PUBLISHED = "Main_Application-Firmware-Update.htm";
        public const string TROUBLE_EMERGENCY = "Main_Application-Firmware-Update.htm#0_FIRMWARE_UPDATE_EMERGENCY"; 
        public const string TROUBLE_PCABMGR = "Main_Application-Troubleshooting.htm#0_troubleshooting_PCAB_UNKNOWN_ERROR_1";
        public const string INF_HANDSET_FOR_UPDATE = "Main_Application-Firmware-Update.htm";
        public const string TROUBLE_HS_AC_NOT_VALID = "Main_Application-Troubleshooting.htm#0_troubleshooting_AC_NOT_VALID";
        public const string WINDOW_DISCOVERY_WIZARD_BLUETOOTH_PAIRING = "Main_Application-DiscoveryWizard_BluetoothPairing.htm";

        public const string TAB_SETTINGS_FIRMWARE_UPDATE = "Main_Application-Settings-Firmware_update_tab.htm";
        public const string TAB_SETTINGS_PC_CONTACTS = "Main_Application-Settings-PC-Contacts_tab.htm";
        public const string WINDOW_YOUR_MELVINOR_PROFILES = "Main_Application-Your_Melvinor_profiles_window.htm";
        
	}
}
