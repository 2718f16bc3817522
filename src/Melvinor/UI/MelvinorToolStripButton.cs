using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Tool strip button that shows ImageHover while the mouse is over it and ImageActive while it is pressed.
    /// </summary>
    public class MelvinorToolStripButton : ToolStripButton
    {
        [DefaultValue(null)]
        public Image ImageActive { get; set; }

        [DefaultValue(null)]
        public Image ImageHover { get; set; }

        public override Image Image
        {
            get { return MelvinorToolStripRenderer.StateImage(this, base.Image, ImageActive, ImageHover); }
            set { base.Image = value; }
        }
    }

    /// <summary>
    /// Menu item with the hover and pressed pictures of MelvinorToolStripButton.
    /// </summary>
    public class MelvinorToolStripMenuItem : ToolStripMenuItem
    {
        [DefaultValue(null)]
        public Image ImageActive { get; set; }

        [DefaultValue(null)]
        public Image ImageHover { get; set; }

        public override Image Image
        {
            get { return MelvinorToolStripRenderer.StateImage(this, base.Image, ImageActive, ImageHover); }
            set { base.Image = value; }
        }
    }
}
