/*
 * Names the hint and help topic for each message or finished job, grouped by area: connection,
 * telephony, firmware update, files, contact synchronisation and file transfer. Most members take
 * implicit values counted up from Unknown. The alias lines reuse an earlier member's value, so
 * several spellings lead to one hint.
 */
namespace InternalDB.Interfaces
{
    /// <summary>
    /// Context of a message or of a finished job: which hint (UserHints) and which help topic belong to it.
    /// Unknown (0) means no context: a window closes itself after a sub-dialog only for another value.
    /// Spellings callers use for the same context are aliases of one value.
    /// </summary>
    public enum UserHelpContext
    {
        /// <summary>
        /// Every no-context spelling below is an alias of 0, so a caller passing any of them reads
        /// as having no context.
        /// </summary>
        Unknown = 0,
        None = Unknown,
        NONE = Unknown,
        NoContext = Unknown,
        NOID = Unknown,
        Empty = Unknown,
        NotSet = Unknown,

        #region connection and transport

        /// <summary>
        /// Values run on implicitly from here. TSPMissed is 1 because the alias just above equals
        /// 0, and each later member without an initializer is one more than the member before it.
        /// Inserting a member therefore changes the number of every member after it.
        /// </summary>
        TSPMissed,
        CONNECTIVITY_CONNECTING_EXCEPTION,
        CONNECTIVITY_BLOCKED_RETRY,
        OBEX_ERROR,
        PCABPROXYS_UNREACHABLE,
        PCABPROXYS_UNREACHABLE_UPDATE,
        PP_DIRECTORY_NOT_FOUND,
        NOT_A_HANDSET,
        CANNOT_CONNECT_TO_PORT,
        CONNECTION_FAILED,
        /// <summary>
        /// An alias placed after its target does not shift the count: P30x_LINK_ERROR gets
        /// CONNECTION_FAILED plus one.
        /// </summary>
        HANDSET_NOT_FOUND = CONNECTION_FAILED,
        P30x_LINK_ERROR,
        TSP_ERROR_TransportIsIdle = P30x_LINK_ERROR,
        PCABMGR_UNKNOWN,
        AC_NOT_VALID,
        NO_FREE_MEMORY,
        CANNOT_READ_HANDSET,
        CannotReadHandset = CANNOT_READ_HANDSET,
        TransportBluetoothSwitching,
        ConnectionToIncompatibleProfileError,
        HandsetLost,
        CheckCableConnections,
        InternetConnectionCheck,
        CommonReturnHelp,
        UNKNOWN_HINT,
        UNLOCK_PROFILE,
        UNLOCK_BUT_PROFILES_BROKEN,

        #endregion

        #region telephony

        CTI_ENABLED,
        CtiNotCompatible,
        UserAcRequired,
        NoCti,
        NoTapiState,
        NoCtiEndless,
        NoCtiDevice,
        CtiApplicationNotFunctional,
        NeedOnline,
        EnableExtContact,
        GotoSetMergeOptions,

        #endregion

        #region firmware update

        UPDATE_CANNOT_DOWNLOAD_FIRMWARE_FILE,
        UPDATE_ONLY_USB,
        UPDATE_CORRUPTED,
        UPDATE_DOWNLOAD_ERROR,
        UPDATE_NOT_IMPLEMENTED,
        UPDATE_FIRMWARE_TOO_LOW,
        UPDATE_NEW_FIRMWARE_AVAILABLE,
        UPDATE_FW_INFO_EMERGENCY,
        /// <summary>
        /// The same pattern applies here: HANDSET_FOR_UPDATE is UPDATE_FW_INFO_EMERGENCY plus one,
        /// and the alias after it takes its value.
        /// </summary>
        EMERGENCY_MODE = UPDATE_FW_INFO_EMERGENCY,
        HANDSET_FOR_UPDATE,
        HANDSET_NEW_FIRMWARE_AVAILABLE = HANDSET_FOR_UPDATE,
        UPDATE_TIMEOUT,
        UPDATE_UNKNOWN,
        NO_INTERNET_ACCESS_ON_START_UPDATE,
        FW_UNKNOWN,
        FW_NOT_FOUND,
        FW_LEN_INVALID,
        FW_UPDATE_FAILED,
        FWU_NOTES,
        Emergency,
        NOEMERGENCY,
        MANUAL_FW_UPDATE,
        NoHandsetSupport,
        Device_FirmwareUpdate_FirmwareCrcError,
        Device_FirmwareUpdate_GeneralError,
        Device_FirmwareUpdate_NotSupportedInterfaceError,
        FirmwareUpdate_DownloadCanceledException,
        FirmwareUpdate_NoUpdateRequired,
        FirmwareUpdate_TimeoutException,
        FirmwareUpdate_WrongHandsetType,

        #endregion

        #region files and media

        CANCELED,
        FILEOP_ERROR,
        FILEOP_ERROR_UNKNOWN_FILE_FORMAT,
        FILEOP_ERROR_FILE_NOT_SUPPORTED,
        FILEOP_ERROR_CANNOT_READ_FILE,
        FILEOP_ERROR_INTERNAL,
        FILEOP_ERROR_FILE_ALREADY_EXISTS,
        FILEOP_ERROR_CANNOT_CONVERT,
        FILEOP_ERROR_RENAMING_CANNOT_TRANSFER,
        SAVE_FAILED,
        ERROR_COPY_CANCEL,
        ERROR_COPY_FIND,
        ERROR_COPY_SPACE,
        ERROR_DELETE,
        ERROR_DELETE_CANCEL,
        ERROR_DOWNLOAD,
        ERROR_DOWNLOAD_CANCEL,
        TryOneOf_1303_1804,
        TryOneOf_1732_2204,
        TryOneOf_2411_2204,

        #endregion

        #region contact synchronisation

        ContactsRetrieving,
        Initialization,
        ReadWriteOperation,
        InvalidOutlookAndGontact,
        InvalidSettingsContact,
        UserChoiceSource,
        UserChoiceSourceGC,
        UserChoiceSourceCommonProvider,
        UserChoiceContactsToResolve,
        /// <summary>
        /// Because aliases share a value, a switch cannot list an alias and its target as separate
        /// cases, and Enum.ToString may give either name.
        /// </summary>
        ConflictResolution = UserChoiceContactsToResolve,
        UserNotEnoughSpaceOnHandset,
        HSStoreFailed = UserNotEnoughSpaceOnHandset,
        UserClipProblem,
        BigPhoto = UserClipProblem,

        #endregion

        #region file transfer: the errors of FileTransferException are the media editor's hints (UserHints)

        /// <summary>
        /// These lines only alias file operation errors. MISSING and READFAIL both map to
        /// FILEOP_ERROR_CANNOT_READ_FILE, so they cannot be told apart.
        /// </summary>
        BASE_NEW_AUDIOFILE_FAIL = FILEOP_ERROR,
        CONTACT_NEW_AUDIOFILE_ALREADYEXISTS = FILEOP_ERROR_FILE_ALREADY_EXISTS,
        CONTACT_NEW_AUDIOFILE_CORRUPT = FILEOP_ERROR_UNKNOWN_FILE_FORMAT,
        CONTACT_NEW_AUDIOFILE_INTERNAL = FILEOP_ERROR_INTERNAL,
        CONTACT_NEW_AUDIOFILE_INVALID = FILEOP_ERROR_FILE_NOT_SUPPORTED,
        CONTACT_NEW_AUDIOFILE_MISSING = FILEOP_ERROR_CANNOT_READ_FILE,
        CONTACT_NEW_AUDIOFILE_READFAIL = FILEOP_ERROR_CANNOT_READ_FILE,
        /// <summary>
        /// A member added after this one without an initializer would get
        /// FILEOP_ERROR_CANNOT_CONVERT plus one, which is the value of
        /// FILEOP_ERROR_RENAMING_CANNOT_TRANSFER. New members therefore belong in a block that ends
        /// with a non-alias.
        /// </summary>
        CONTACT_NEW_AUDIOFILE_TOOLARGE = FILEOP_ERROR_CANNOT_CONVERT

        #endregion
    }
}
