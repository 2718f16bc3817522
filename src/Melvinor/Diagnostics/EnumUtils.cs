using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Melvinor.Diagnostics
{
    /// <summary>
    /// Helpers to show enum values to the user.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// Format handler of a list control: an enum value shows as its name in words ("ResizeToFill": "Resize To Fill").
        /// </summary>
        public static void FormatEnumLabelForCombobox(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is Enum)
                e.Value = Regex.Replace(e.Value.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ").Replace('_', ' ');
        }
    }
}
