using System.Drawing;
using System.Windows.Forms;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Each object with this interface will have embedded a panel
    /// in the Settings dialog. There may also be associated menu
    /// entries on the tray icon's right button context menu. To
    /// use this feature, don't assign the SubMenuItems to the
    /// Submenu of the tray icon.
    /// </summary>
    public interface ISettingsPage
    {
        /// <summary>
        /// Not used at the moment
        /// </summary>
        Image Icon {get;}
        
        /// <summary>
        /// The label will be visible next to the submenu entry
        /// as well as next to the tree node in the Settings dialog.
        /// </summary>
        string Label {get;}

        /// <summary>
        /// The control that will be visible in the embedded panel
        /// in the Settings Window
        /// </summary>
        Control Control {get;}
        
        /// <summary>
        /// The Help Topic to show when the embedded panel becomes
        /// active
        /// </summary>
        string HelpTopic {get;}
        
        /// <summary>
        /// This method is invoked BEFORE the control may become
        /// visible. The most typical use is, to get its data from
        /// external source or simply to set the control correctly
        /// for the new page
        /// </summary>
        void OnEnter();
        
        /// <summary>
        /// This method is invoked when the page is left
        /// </summary>
        void OnLeave();
    }
}
