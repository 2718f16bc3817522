/*
 * Hides the tab strip at run time by answering TCM_ADJUSTRECT with 1 instead of letting the base
 * control shrink the page rectangle for the tabs. In the designer the message goes through, so the
 * tabs stay usable there.
 */
using System;
using System.Windows.Forms;
using ZALRIRO.UI;

namespace ZALRIRO.UI
{
    public class TablessTabControl : System.Windows.Forms.TabControl
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == (int)TabControlWithoutTabsWM.TCM_ADJUSTRECT)
            {
                if (!this.DesignMode)
                {
                    m.Result = (IntPtr)1;
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
