using System.ComponentModel;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Table layout of the settings pages. With HeightSizingAllowed its parent (the group box around it) takes the
    /// height the table's rows need.
    /// </summary>
    public class TableLayoutPanelEx : TableLayoutPanel
    {
        private bool _sizing;

        [DefaultValue(false)]
        public bool HeightSizingAllowed { get; set; }

        /// <summary>Fits the parent's height to the rows again, after a row changed its size.</summary>
        public void RefreshSize()
        {
            PerformLayout();
            FitParent();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            FitParent();
        }

        private void FitParent()
        {
            if (!HeightSizingAllowed || _sizing || Parent == null)
                return;
            _sizing = true;
            try
            {
                int frame = Parent.Height - Parent.DisplayRectangle.Height;
                int height = GetPreferredSize(new System.Drawing.Size(Width, 0)).Height + Margin.Vertical + frame;
                // the parent's own auto-sizing would undo this on every layout pass, and the two never settle
                Parent.AutoSize = false;
                if (Parent.Height != height)
                    Parent.Height = height;
            }
            finally
            {
                _sizing = false;
            }
        }
    }
}
