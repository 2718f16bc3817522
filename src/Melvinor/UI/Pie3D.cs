/*
 * Draws a tilted pie chart whose free share starts at angle 0 and runs clockwise. Below it, DEPTH
 * copies of the same ellipse are shifted down in darker shades to form the side wall.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// A tilted pie of the memory: the free part green, the used part blue.
    /// </summary>
    public class Pie3D : Control
    {
        private const int DEPTH = 12;
        private float _percentFree;

        public Pie3D()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>Free part in percent (0..100).</summary>
        [DefaultValue(0f)]
        public float PercentFree
        {
            get { return _percentFree; }
            set
            {
                // NaN becomes 0 and other values are clamped, so 150 gives 100 and -3 gives 0.
                _percentFree = float.IsNaN(value) ? 0 : Math.Max(0, Math.Min(100, value));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The top ellipse leaves DEPTH + 5 pixels below it for the side layers, and Math.Max
            // keeps both sizes at least 1 on a tiny control.
            Rectangle top = new Rectangle(2, 2, Math.Max(1, Width - 5), Math.Max(1, Height - DEPTH - 5));
            // Converts the percentage to degrees: 25 percent gives 90.
            float free = 360f * _percentFree / 100f;

            using (Brush used = new SolidBrush(Color.SteelBlue), usedSide = new SolidBrush(Color.FromArgb(40, 80, 120)),
                freeTop = new SolidBrush(Color.YellowGreen), freeSide = new SolidBrush(Color.OliveDrab))
            {
                // Layers are painted from the deepest up, so each one covers all but the bottom
                // rim of the one before it, and the top face is painted last.
                for (int d = DEPTH; d > 0; d--)
                {
                    Rectangle rc = top;
                    rc.Offset(0, d);
                    g.FillPie(usedSide, rc, free, 360f - free);
                    // A zero sweep for the free share is skipped.
                    if (free > 0)
                        g.FillPie(freeSide, rc, 0, free);
                }
                g.FillPie(used, top, free, 360f - free);
                if (free > 0)
                    g.FillPie(freeTop, top, 0, free);
            }
        }
    }
}
