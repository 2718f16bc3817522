using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// A borderless window whose whole look is a picture the form renders itself (SetSkin), shown with an overall
    /// opacity. A layer above the form's controls shows the picture; a click on it goes to the control below.
    /// </summary>
    public class SkinnedForm : Form
    {
        private readonly SkinLayer _layer = new SkinLayer();

        public SkinnedForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            _layer.Dock = DockStyle.Fill;
            Controls.Add(_layer);
        }

        public void SetSkin(Bitmap skin, byte opacity)
        {
            Image old = _layer.Skin;
            _layer.Skin = new Bitmap(skin);
            if (old != null)
                old.Dispose();
            Opacity = opacity / 255.0;
            _layer.Invalidate();
        }

        private class SkinLayer : Control
        {
            private const int WM_PAINT = 0x000F;

            private bool _onScreen;

            public Image Skin;

            protected override void WndProc(ref Message m)
            {
                _onScreen = m.Msg == WM_PAINT;
                base.WndProc(ref m);
                _onScreen = false;
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // the form also draws its controls into the picture (DrawToBitmap): the layer is not part of it
                if (!_onScreen)
                    return;
                e.Graphics.Clear(Parent.BackColor);
                if (Skin != null)
                    e.Graphics.DrawImage(Skin, 0, 0);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                foreach (Control c in Parent.Controls)
                {
                    if (c != this && c.Visible && c.Bounds.Contains(e.Location))
                    {
                        InvokeOnClick(c, EventArgs.Empty);
                        return;
                    }
                }
            }
        }
    }
}
