/*
 * Firmware update remark page with styled HTML text and two choices. Continue closes it with
 * DialogResult.OK, and Quit closes it with Cancel. All labels and the title are replaced from the
 * wording table.
 */
using System.Windows.Forms;

using Oblenia.Wording;

using ZALRIRO.UI.Sources.UI.Core;

namespace ZALRIRO.UI.LionFirmwareUpdate
{
    public partial class Remark : ObleniaForm
    {
        public Remark()
        {
            this.InitializeComponent();
            _htmlText.Style = HtmlStyles.DefaultStyle;
            _htmlText.Message = CommonWording.UI_TEXT_FWU_LION_REMARK_CONTENT;
            _continueBtn.Text = CommonWording.UI_TEXT_FWU_LION_REMARK_CONTINUE;
            _quitBtn.Text = CommonWording.UI_TEXT_FWU_LION_REMARK_QUIT;
            Text = CommonWording.UI_TEXT_FWU_LION_REMARK_TITLE;
        }
    }
}
