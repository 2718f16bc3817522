using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Radio button shown as a picture with its text (a choice of the picture conversion page); the chosen one is
    /// highlighted.
    /// </summary>
    public class RadioButtonPicture : RadioButton
    {
        private static readonly Color Highlight = Color.FromArgb(255, 236, 204);

        /// <summary>Highlights the button when it is chosen.</summary>
        public void UpdateLook()
        {
            BackColor = Checked ? Highlight : Color.Transparent;
        }
    }
}
