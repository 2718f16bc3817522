using System;

namespace Oblenia.Firmware
{
    /// <summary>
    /// Flags that indicate from which sources a updatable
    /// (firmware/software) item has been listed
    /// </summary>
    [Flags]
    public enum HeaderBinarySource
    {
        /// <summary>
        /// Zero means no source flag is set; since every value contains zero, HasFlag(Unknown) is
        /// always true.
        /// </summary>
        Unknown         = 0x0,
        
        /// <summary>
        /// This binary item come from a local config file
        /// </summary>
        Local           = 0x1,

        /// <summary>
        /// This firmware/software item is in the Firmware directory
        /// </summary>
        LocalFirmware   = 0x2,

        /// <summary>
        /// The binary item comes from update server
        /// </summary>
        Url             = 0x4
    }
}
