/*
 * Firmware-update failures that carry a user-facing message and a help context. The static fields
 * are templates; the public constructors copy a template's message and help context into a new
 * instance, optionally with a cause, so each throw can get its own object and inner exception.
 * Only the path with an inner exception passes the text to the base Exception. Without a cause,
 * Message keeps the base default and the text is available only through UiMessage.
 */
using System;
using InternalDB.Interfaces;
using Oblenia.Wording;

namespace Oblenia.Firmware
{
    public class FirmwareUpdateException : Exception
    {
        /// <summary>
        /// Several templates share one message and help context. ErrorGeneralException,
        /// HandsetTimeoutException, UnknowException, PortOperationException and SwitchRolesFailed
        /// all pair the update-failed text with the general error help, so copies of them have
        /// equal properties.
        /// </summary>
        public static readonly FirmwareUpdateException ErrorCrcException =
            new FirmwareUpdateException(CommonWording.HSUPD_CANNOT_DOWNLOAD_FILE, UserHelpContext.Device_FirmwareUpdate_FirmwareCrcError);

        public static readonly FirmwareUpdateException ErrorInterfaceException =
            new FirmwareUpdateException(CommonWording.HSUPD_UPDATE_ONLY_USB, UserHelpContext.Device_FirmwareUpdate_NotSupportedInterfaceError);

        public static readonly FirmwareUpdateException ErrorGeneralException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_GeneralError);

        /// <summary>
        /// The message joins two wording strings with a single space.
        /// </summary>
        public static readonly FirmwareUpdateException InternetConnectionException =
            new FirmwareUpdateException(CommonWording.HSUPD_ERROR_DOWNLOAD + " " + CommonWording.HSUPD_CHECK_INTERNET_CONNECTION, UserHelpContext.InternetConnectionCheck);

        public static readonly FirmwareUpdateException HandsetTimeoutException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_GeneralError);

        public static readonly FirmwareUpdateException FileOperationException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_FirmwareCrcError);

        public static readonly FirmwareUpdateException SecurityOperationException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_FirmwareCrcError);

        public static readonly FirmwareUpdateException UnknowException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_GeneralError);

        public static readonly FirmwareUpdateException WrongHSTypeException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_NOT_SUPPORTED, UserHelpContext.FirmwareUpdate_WrongHandsetType);

        public static readonly FirmwareUpdateException PortOperationException =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_GeneralError);

        public static readonly FirmwareUpdateException SwitchRolesFailed =
            new FirmwareUpdateException(CommonWording.HSUPD_FIRMWARE_UPDATE_FAILED, UserHelpContext.Device_FirmwareUpdate_GeneralError);

        public static readonly FirmwareUpdateException NoUpdateRequired =
            new FirmwareUpdateException(CommonWording.HSUPD_UPDATE_NOT_POSSIBLE_FIRMWARE_TOO_OLD, UserHelpContext.FirmwareUpdate_NoUpdateRequired);

        public static readonly FirmwareUpdateException TimeoutException =
            new FirmwareUpdateException(CommonWording.HSUPD_OPERATION_TIMEOUT, UserHelpContext.FirmwareUpdate_TimeoutException);

        public static readonly FirmwareUpdateException DownloadCanceledException =
            new FirmwareUpdateException(CommonWording.HSUPD_DOWNLOADING_FILE_CANCELLED, UserHelpContext.FirmwareUpdate_DownloadCanceledException);

        public static readonly FirmwareUpdateException MinorConnectionFailed =
            new FirmwareUpdateException(CommonWording.UI_LINK_CONNECTIONFAILED, UserHelpContext.CheckCableConnections);

        private UserHelpContext _helpContext;
        private string _uiMessage;

        public UserHelpContext HelpContext
        {
            get { return _helpContext; }
        }

        public string UiMessage
        {
            get { return _uiMessage; }
        }

        /// <summary>
        /// Leaves the base Exception with its default message; it is reached only through the
        /// two-argument private constructor.
        /// </summary>
        private FirmwareUpdateException() { }

        /// <summary>
        /// Passes the text to the base as Message together with the inner exception and also keeps
        /// it in _uiMessage; the three-argument constructor runs this first and then adds the help
        /// context.
        /// </summary>
        private FirmwareUpdateException(string message, Exception ex)
            : base(message, ex)
        {
            _uiMessage = message;
        }

        private FirmwareUpdateException(string uiMessage, UserHelpContext context, Exception ex)
            : this(uiMessage, ex)
        {
            _helpContext = context;
        }

        /// <summary>
        /// Creates instance with same UI message and help as <paramref name="exceptionType"/>
        /// but with inner <paramref name="internalEx"/> exception
        /// </summary>
        public FirmwareUpdateException(FirmwareUpdateException exceptionType, Exception internalEx)
            : this(exceptionType._uiMessage, exceptionType.HelpContext, internalEx)
        {

        }

        /// <summary>
        /// Creates instance with same UI message and help as <paramref name="exceptionType"/> without inner exception
        /// </summary>
        public FirmwareUpdateException(FirmwareUpdateException exceptionType)
            : this(exceptionType._uiMessage, exceptionType.HelpContext)
        {
        }

        /// <summary>
        /// Used for copies without a cause. It chains to the parameterless constructor, so the base
        /// Message is not taken from uiMessage and InnerException stays null.
        /// </summary>
        private FirmwareUpdateException(string uiMessage, UserHelpContext context)
            : this()
        {
            _uiMessage = uiMessage;
            _helpContext = context;
        }
    }
}
