using System.Drawing;

namespace Microsoft.Shell32
{
    /// <summary>
    /// The shell's pictures of file system items. The shell's own folder icons (SHGetFileInfo) are drawn here the
    /// same size, so that they show where there is no Windows shell.
    /// </summary>
    public static class FileInfo
    {
        /// <summary>A 16x16 folder: closed, or open with its front flap folded down.</summary>
        public static Image GetSmallFolderIcon(bool closed)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Brush back = new SolidBrush(Color.FromArgb(224, 180, 60)))
            using (Brush front = new SolidBrush(Color.FromArgb(250, 210, 90)))
            {
                g.FillRectangle(back, 1, 2, 6, 2);
                g.FillRectangle(back, 1, 3, 14, 11);
                if (!closed)
                    g.FillPolygon(front, new Point[] { new Point(3, 7), new Point(16, 7), new Point(14, 14), new Point(1, 14) });
                else
                    g.FillRectangle(front, 1, 5, 14, 9);
                g.DrawRectangle(Pens.SaddleBrown, 1, 3, 14, 11);
            }
            return bmp;
        }
    }
}
