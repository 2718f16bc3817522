using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>Check box of the settings pages.</summary>
    public class CheckBoxEx : CheckBox
    {
    }

    /// <summary>Radio button of the settings pages.</summary>
    public class RadioButtonEx : RadioButton
    {
    }
}
