using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>The program's list view: ZALRIRO.UI.ListViewDoubleBuffered under the name the contact lists use.</summary>
    public class ListViewEx : ZALRIRO.UI.ListViewDoubleBuffered
    {
    }

    /// <summary>Tree view that draws double-buffered.</summary>
    public class TreeViewEx : TreeView
    {
        public TreeViewEx()
        {
            DoubleBuffered = true;
        }
    }
}
