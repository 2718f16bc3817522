/*
 * Holds shared UI colors: two logo background shades (top and bottom) and one orange accent color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    static class Branding
    {
        public static Color c_logo_bg_top = Color.FromArgb(35,39,50);
    	public static Color c_logo_bg_btm = Color.FromArgb(87,95,106);
    	public static Color c_melvinor = Color.FromArgb(241, 141, 0);
    }
}
