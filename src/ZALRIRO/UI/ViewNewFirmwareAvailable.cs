/*
 * Lists the known devices whose firmware URL appears in a given URL list, without thumbnail
 * extras.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using ZALRIRO.Structs;
using ZALRIRO.UI.Sources.UI.Core;

using Melvinor.Collections;

namespace ZALRIRO.UI
{
    public partial class ViewNewFirmwareAvailable : UserControl
    {
        public ViewNewFirmwareAvailable()
        {
            InitializeComponent();
        }

        public void Initialize(UniqueDevices devices, UniqueList<string> urls)
        {
            _viewDevices.UiThumbConf = TileDeviceThumb.UiElem.None;
            System.Collections.Generic.IEnumerable<ZALRIRO.Structs.Device> knownDevicesCopy = devices.GetKnownDevicesCopy();
            foreach (string str in urls)
            {
                foreach (Device device in knownDevicesCopy)
                {
                    // Each device's URL is prepared with its product name before it is compared.
                    // If a device matches several entries in urls, UpdateWithItem is called once
                    // for each match.
                    if (ZALRIRO.UI.SettingsSupport.PrepareFirmwareUrl(device.FirmwareUrl, device.ProductName) == str)
                    {
                        _viewDevices.UpdateWithItem(device, false);
                    }
                }
            }
        }
    }
}
