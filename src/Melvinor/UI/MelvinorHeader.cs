/*
 * Draws a frameless form's title bar as a vertical gradient holding the form's icon, its caption
 * and a row of buttons laid out leftward from the right edge. Mouse moves update the hovered
 * button index and repaint only when it changes. A left press outside any button starts dragging
 * the whole form, and the release ends the drag. A release over a button without a drag raises
 * NtButtonClick with that button's kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// The title bar of a frameless MelvinorForm: icon, caption and the buttons on the right. Dragging it moves the form.
    /// </summary>
    public class MelvinorHeader : Control
    {
        public enum ButtonKind
        {
            Close,
            DialogClose,
            Minimize,
            Settings,
            Info,
            Contacts
        }

        #region fields

        public const int HEADER_HEIGHT = 40;
        private const int BUTTON_WIDTH = 26;

        private static readonly Color ColorTop = Color.FromArgb(35, 39, 50);
        private static readonly Color ColorBottom = Color.FromArgb(87, 95, 106);

        private readonly List<ButtonKind> _buttonsRight = new List<ButtonKind>();
        private int _hot = -1;
        private Point _dragStart;
        private bool _dragging;

        #endregion

        public MelvinorHeader()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.Top;
            Height = HEADER_HEIGHT;
        }

        /// <summary>Buttons shown from the right edge, the first one rightmost.</summary>
        public List<ButtonKind> ButtonsRight
        {
            get { return _buttonsRight; }
        }

        /// <summary>
        /// Starting from an empty delegate lets the event be raised without a null check, even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<HeaderButtonEventArgs> NtButtonClick = delegate { };

        #region layout and painting

        private Rectangle ButtonBounds(int index)
        {
            // Slots step 28 pixels (26 wide plus a 2-pixel gap) from a 6-pixel right margin; with
            // Width 400, index 0 spans x 366 to 392 and index 1 starts at 338, all at y 8 and 22
            // high.
            return new Rectangle(Width - (index + 1) * (BUTTON_WIDTH + 2) - 6, 8, BUTTON_WIDTH, 22);
        }

        /// <summary>
        /// Returns the index into _buttonsRight of the slot under p, or -1 when p is over no slot.
        /// </summary>
        private int ButtonAt(Point p)
        {
            for (int i = 0; i < _buttonsRight.Count; i++)
                if (ButtonBounds(i).Contains(p))
                    return i;
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var br = new LinearGradientBrush(ClientRectangle, ColorTop, ColorBottom, LinearGradientMode.Vertical))
                g.FillRectangle(br, ClientRectangle);

            Form form = FindForm();
            int x = 10;
            if (form != null && form.Icon != null)
            {
                // The 16-pixel icon at y 12 sits centred in the 40-pixel bar, and the caption then
                // starts 22 pixels further right.
                g.DrawIcon(form.Icon, new Rectangle(x, 12, 16, 16));
                x += 22;
            }
            using (var font = new Font(Font.FontFamily, 10f, FontStyle.Bold))
            {
                string caption = form != null ? form.Text : Text;
                // The caption ends at the leftmost button, which is the last index; with no
                // buttons, index -1 gives Width - 6. Math.Max stops a narrow bar from producing a
                // negative width.
                Rectangle rc = new Rectangle(x, 0, Math.Max(0, ButtonBounds(_buttonsRight.Count - 1).Left - x), Height);
                TextRenderer.DrawText(g, caption, font, rc, Color.White,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }

            for (int i = 0; i < _buttonsRight.Count; i++)
                PaintButton(g, _buttonsRight[i], ButtonBounds(i), i == _hot);
        }

        private void PaintButton(Graphics g, ButtonKind kind, Rectangle rc, bool hot)
        {
            if (hot)
                using (var br = new SolidBrush(Color.FromArgb(80, Color.White)))
                    g.FillRectangle(br, rc);
            using (var pen = new Pen(Color.White, 2f))
            {
                int cx = rc.Left + rc.Width / 2, cy = rc.Top + rc.Height / 2;
                switch (kind)
                {
                    case ButtonKind.Close:
                    case ButtonKind.DialogClose:
                        g.DrawLine(pen, cx - 5, cy - 5, cx + 5, cy + 5);
                        g.DrawLine(pen, cx - 5, cy + 5, cx + 5, cy - 5);
                        break;
                    case ButtonKind.Minimize:
                        g.DrawLine(pen, cx - 5, cy + 5, cx + 5, cy + 5);
                        break;
                    default:
                        // Settings shows "S", Info shows "i", and every other kind reaching this
                        // branch (Contacts) shows "C".
                        string glyph = kind == ButtonKind.Settings ? "S" : kind == ButtonKind.Info ? "i" : "C";
                        using (var bold = new Font(Font, FontStyle.Bold))
                            TextRenderer.DrawText(g, glyph, bold, rc, Color.White,
                                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                        break;
                }
            }
        }

        #endregion

        #region mouse

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Form form = FindForm();
            if (_dragging && form != null)
            {
                // e is relative to this control, which moves with the form, so shifting the form
                // by the offset from the press point keeps the grabbed pixel under the cursor. The
                // early return leaves hover unchanged during a drag.
                form.Location = new Point(form.Left + e.X - _dragStart.X, form.Top + e.Y - _dragStart.Y);
                return;
            }
            int hot = ButtonAt(e.Location);
            if (hot != _hot)
            {
                _hot = hot;
                // Repainting only when the hovered index changes avoids a redraw on every mouse
                // move.
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hot = -1;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A press on a button does not start a drag, so its release can count as a click.
            if (e.Button == MouseButtons.Left && ButtonAt(e.Location) < 0)
            {
                _dragging = true;
                _dragStart = e.Location;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any release after a drag start, even one without movement, only ends the drag and
            // raises no click.
            if (_dragging)
            {
                _dragging = false;
                return;
            }
            int i = ButtonAt(e.Location);
            // The release position alone picks the button, so a press on one button and a release
            // on another reports the second.
            if (e.Button == MouseButtons.Left && i >= 0)
                NtButtonClick(this, new HeaderButtonEventArgs(_buttonsRight[i]));
        }

        #endregion
    }

    public class HeaderButtonEventArgs : EventArgs
    {
        public readonly MelvinorHeader.ButtonKind Button;

        public HeaderButtonEventArgs(MelvinorHeader.ButtonKind button)
        {
            Button = button;
        }
    }
}
