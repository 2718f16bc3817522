using System;

namespace Melvinor.Protocols.Obex
{
    /// <summary>
    /// A request the handset refused; the well-known refusals are kept as single objects, so callers compare them.
    /// </summary>
    public class ObexException : Exception
    {
        public static readonly ObexException DatabaseFull = new ObexException(0xE0, "Database full");
        public static readonly ObexException NotFound = new ObexException(0xC4, "Not found");

        private readonly byte _code;

        public ObexException(byte code, string message) : base(message)
        {
            _code = code;
        }

        public byte Code
        {
            get { return _code; }
        }

        /// <summary>The exception for a response code: the shared object where there is one.</summary>
        public static ObexException FromCode(byte code)
        {
            switch (code)
            {
                case 0xE0: return DatabaseFull;
                case 0xC4: return NotFound;
                default: return new ObexException(code, string.Format("OBEX response 0x{0:X2}", code));
            }
        }
    }

    /// <summary>
    /// The handset could not be brought into OBEX (it is busy on its line or switching its transport).
    /// </summary>
    public class ObexEntryException : Exception
    {
        public ObexEntryException(string message) : base(message)
        {
        }
    }
}
