using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Double buffered panel that tells when it has painted, so that overlays go on top.
    /// </summary>
    public class FastPanel : Panel
    {
        public event PaintEventHandler Painted;

        public FastPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Painted != null) Painted(this, e);
        }
    }
}
