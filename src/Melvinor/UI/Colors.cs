/*
 * Holds one shared set of named colours, reached through Colors.Current and read with the name
 * constants.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Melvinor.UI
{
    /// <summary>
    /// The colours of the current look, by name.
    /// </summary>
    public class Colors
    {
        /// <summary>
        /// These strings are both the dictionary keys and the names callers pass to the indexer.
        /// </summary>
        public const string SelectionFill = "SelectionFill";
        public const string SelectionFrame = "SelectionFrame";
        public const string SelectionLength = "SelectionLength";
        public const string SelectionLengthOverflow = "SelectionLengthOverflow";

        private static readonly Colors _current = new Colors();

        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>
        {
            { SelectionFill, Color.FromArgb(241, 141, 0) },
            { SelectionFrame, Color.FromArgb(241, 141, 0) },
            { SelectionLength, Color.White },
            { SelectionLengthOverflow, Color.Red },
        };

        public static Colors Current
        {
            get { return _current; }
        }

        public Color this[string name]
        {
            // A name missing from the dictionary throws KeyNotFoundException; there is no fallback
            // colour.
            get { return _colors[name]; }
        }
    }
}
