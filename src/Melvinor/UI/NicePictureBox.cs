using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>Picture box that scales its picture smoothly.</summary>
    public class NicePictureBox : PictureBox
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            base.OnPaint(pe);
        }
    }

    /// <summary>Picture box of the product pictures; an animated picture plays (as PictureBox plays it).</summary>
    public class AnimatedPictureBox : NicePictureBox
    {
    }
}
