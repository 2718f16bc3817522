using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Melvinor.Middleware.PictureEditor
{
    /// <summary>
    /// Model behind PictureEditorControl: the selected area of a picture, rendered at the size the handset takes.
    /// </summary>
    public class PictureEditor
    {
        public enum StretchMode
        {
            /// <summary>keeps the aspect: the area's overhang is cut off</summary>
            ResizeToFill,
            /// <summary>the area is stretched to the picture size</summary>
            StretchWithoutPreserveAspectRatio,
        }

        public class Settings
        {
            /// <summary>size of the picture the handset gets (screensaver or caller picture)</summary>
            public SizeF PictureSize;
            /// <summary>the handset's screen</summary>
            public Size ScreenSize;
            /// <summary>selection, in pixels of the picture</summary>
            public RectangleF Area;
            public StretchMode StretchMode;
        }

        /// <summary>
        /// a copy of the picture at the given size (at least 1x1) to draw on the screen
        /// </summary>
        public static Bitmap CreateImageForPreview(Bitmap bmp, Size size, bool highQuality)
        {
            var preview = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(preview))
            {
                g.InterpolationMode = highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(bmp, new Rectangle(0, 0, preview.Width, preview.Height));
            }
            return preview;
        }

        /// <summary>
        /// the settings' area of the picture at the settings' picture size
        /// </summary>
        public Bitmap Render(Bitmap picture, Settings settings)
        {
            int w = Math.Max(1, (int)Math.Round(settings.PictureSize.Width));
            int h = Math.Max(1, (int)Math.Round(settings.PictureSize.Height));
            RectangleF src = settings.Area;
            if (settings.StretchMode == StretchMode.ResizeToFill)
            {
                float scale = Math.Max(w / src.Width, h / src.Height);
                var cut = new SizeF(w / scale, h / scale);
                src = new RectangleF(src.X + (src.Width - cut.Width) / 2, src.Y + (src.Height - cut.Height) / 2, cut.Width, cut.Height);
            }

            var result = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(picture, new Rectangle(0, 0, w, h), src, GraphicsUnit.Pixel);
            }
            return result;
        }
    }
}
