/*
 * Holds the CSS that the firmware update pages apply to their HTML text.
 */
namespace ZALRIRO.UI.LionFirmwareUpdate
{
    public class HtmlStyles
    {
        public const string DefaultStyle = "body{margin:10px} ol,ul{margin:10px 30px} ul{list-style:none} li{margin:5px 0} h2{font-size:14px;margin:5px 0}";
    }
}
