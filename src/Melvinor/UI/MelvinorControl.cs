using System.ComponentModel;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// User control of the program's views. Unless EraseBackground is set, the background is painted together with
    /// the content into one buffer, so nothing flickers while it is redrawn.
    /// </summary>
    public class MelvinorControl : UserControl
    {
        private bool _eraseBackground;

        public MelvinorControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        [DefaultValue(false)]
        public bool EraseBackground
        {
            get { return _eraseBackground; }
            set
            {
                _eraseBackground = value;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, !value);
                Invalidate();
            }
        }
    }
}
