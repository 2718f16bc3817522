using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// UserControl with the brushed steel ("inox") background, which can be turned off,
    /// and a way to run code on its UI thread.
    /// </summary>
    public class InoxUserControl : UserControl
    {
        private bool _inoxEnabled = true;

        public bool InoxEnabled
        {
            get { return _inoxEnabled; }
            set
            {
                _inoxEnabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// runs mi on the control's UI thread: queued from other threads, at once on it
        /// </summary>
        public void InvokeWithinUI(MethodInvoker mi)
        {
            if (InvokeRequired)
                BeginInvoke(mi);
            else
                mi();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!_inoxEnabled || ClientRectangle.Height == 0 || ClientRectangle.Width == 0)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (var b = new LinearGradientBrush(ClientRectangle, Color.FromArgb(236, 238, 240), Color.FromArgb(188, 192, 198), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(b, ClientRectangle);
            }
        }
    }
}
