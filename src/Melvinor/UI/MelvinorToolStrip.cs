using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// The program's tool strip: flat, without grip, drawn by MelvinorToolStripRenderer.
    /// </summary>
    public class MelvinorToolStrip : ToolStrip
    {
        public MelvinorToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            Renderer = new MelvinorToolStripRenderer();
        }
    }

    /// <summary>
    /// Tool strip without grip that takes the click which activates its window (the first click on an inactive
    /// window presses the button instead of only activating the window).
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int MA_ACTIVATEANDEAT = 2;
        private const int MA_ACTIVATE = 1;

        public ToolStripEx()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_MOUSEACTIVATE && m.Result == (System.IntPtr)MA_ACTIVATEANDEAT)
                m.Result = (System.IntPtr)MA_ACTIVATE;
        }
    }

    /// <summary>
    /// Flat renderer of the program's tool strips and menus.
    /// </summary>
    public class MelvinorToolStripRenderer : ToolStripProfessionalRenderer
    {
        public MelvinorToolStripRenderer()
        {
            RoundedEdges = false;
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
                base.OnRenderToolStripBorder(e);
        }

        /// <summary>The picture an item shows: pressed, hovered or its own.</summary>
        internal static Image StateImage(ToolStripItem item, Image image, Image active, Image hover)
        {
            if (item.Pressed && active != null)
                return active;
            if (item.Selected && hover != null)
                return hover;
            return image;
        }
    }
}
