using System;
using System.Collections.Generic;

namespace Melvinor.Protocols.AT
{
    /// <summary>
    /// The answer of the handset to one AT command: the text lines before the final result code, and that code.
    /// </summary>
    public class Result
    {
        #region Data

        private readonly List<string> _lines = new List<string>();

        #endregion

        #region Properties

        public List<string> Lines
        {
            get { return _lines; }
        }

        /// <summary>OK, ERROR, +CME ERROR: ... or BUSY</summary>
        public string Code { get; set; }

        public bool IsOK
        {
            get { return Code == "OK"; }
        }

        /// <summary>True for the final result codes that end an answer.</summary>
        public static bool IsFinal(string line)
        {
            return line == "OK" || line == "ERROR" || line == "BUSY" || line.StartsWith("+CME ERROR");
        }

        #endregion

        public override string ToString()
        {
            return string.Join("\r\n", _lines.ToArray());
        }
    }
}
