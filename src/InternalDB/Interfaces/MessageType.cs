using System;

namespace InternalDB.Interfaces
{
    /// <summary>
    /// Kind of a message reported to the user. A flag set, because the progress view collects the kinds it was
    /// given (Internal = none). The other spellings callers use are aliases of the same value.
    /// </summary>
    [Flags]
    public enum MessageType
    {
        Internal = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        Success = 8,
        /// <summary>A failure that ends the whole job (own message box icon).</summary>
        Fatal = 16,
        /// <summary>Detail text below a message (own message box icon).</summary>
        Detail = 32,

        Unknown = Internal,
        Information = Info,
        Normal = Info,
        Notice = Info,
        Attention = Warning,
        WARNING = Warning,
        ERROR = Error,
        OK = Success,
        CONFIRM = Success
    }
}
