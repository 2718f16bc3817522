/*
 * Draws a black rectangle for the handset screen, scaled to fit the control with a 10-pixel
 * margin, and centers a cached rendering of the edited picture on it. Callers set Picture and
 * PictureEditorSettings, then call OnPictureEdited or OnSettingsChanged to rebuild the cache;
 * painting only reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melvinor.Middleware.PictureEditor;

namespace Oblenia.MediaEditor.UI
{
    /// <summary>
    /// Shows the handset's screen with the edited picture on it as the handset will show it.
    /// </summary>
    public class HandsetScreenPreviewControl : UserControl
    {
        /// <summary>
        /// Owned by the control: disposed and replaced on each rebuild, and null while there is
        /// nothing to draw.
        /// </summary>
        private Bitmap _rendered;

        public PictureEditor.Settings PictureEditorSettings;
        public Bitmap Picture;

        public HandsetScreenPreviewControl()
        {
            // Double buffering and a full repaint on resize keep the drawing whole as the scale
            // changes with the size.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(35, 39, 50);
        }

        #region updates

        public void OnPictureEdited()
        {
            if (_rendered != null) _rendered.Dispose();
            _rendered = null;
            // Missing input or an empty Area leaves nothing rendered, so the screen shows plain
            // black.
            if (Picture != null && PictureEditorSettings != null && !PictureEditorSettings.Area.IsEmpty)
                _rendered = new PictureEditor().Render(Picture, PictureEditorSettings);
            Invalidate();
        }

        public void OnSettingsChanged()
        {
            OnPictureEdited();
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (PictureEditorSettings == null) return;

            // Without a screen size, the rounded picture size is used as the screen.
            Size screen = PictureEditorSettings.ScreenSize.IsEmpty ? Size.Round(PictureEditorSettings.PictureSize) : PictureEditorSettings.ScreenSize;
            if (screen.Width <= 0 || screen.Height <= 0) return;

            // The scale fits the screen inside the control less 20 pixels each way; e.g. a 220x300
            // control and a 100x100 screen give min(2, 2.8) = 2, so a 200x200 rectangle at (10,
            // 50).
            float f = Math.Min((Width - 20f) / screen.Width, (Height - 20f) / screen.Height);
            var rs = new RectangleF((Width - screen.Width * f) / 2, (Height - screen.Height * f) / 2, screen.Width * f, screen.Height * f);
            e.Graphics.FillRectangle(Brushes.Black, rs);
            if (_rendered != null)
            {
                // The rendering is scaled by the same factor, so a 50x40 render at f = 2 fills
                // 100x80, centered in the screen rectangle.
                float pw = _rendered.Width * f, ph = _rendered.Height * f;
                e.Graphics.DrawImage(_rendered, rs.X + (rs.Width - pw) / 2, rs.Y + (rs.Height - ph) / 2, pw, ph);
            }
            // The gray outline sits one pixel outside the screen rectangle.
            e.Graphics.DrawRectangle(Pens.Gray, rs.X - 1, rs.Y - 1, rs.Width + 1, rs.Height + 1);
        }
    }
}
