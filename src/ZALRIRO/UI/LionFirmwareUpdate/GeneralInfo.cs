/*
 * Modal page that shows the general information text of the firmware update as styled HTML. Its
 * title, content and Continue label come from the wording table, and Continue closes the page with
 * OK.
 */
using System.Windows.Forms;

using Oblenia.Wording;

using ZALRIRO.UI.Sources.UI.Core;

namespace ZALRIRO.UI.LionFirmwareUpdate
{
    public partial class GeneralInfo : ObleniaForm
    {
        public GeneralInfo()
        {
            InitializeComponent();
            _htmlText.Style = HtmlStyles.DefaultStyle;
            Text = CommonWording.UI_TEXT_FWU_LION_GENERALINFO_TITLE;
            _htmlText.Message = CommonWording.UI_TEXT_FWU_LION_GENERALINFO_CONTENT;
            _continueBtn.Text = CommonWording.UI_TEXT_FWU_LION_GENERALINFO_CONTINUE;
        }
    }
}
