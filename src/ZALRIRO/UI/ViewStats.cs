/*
 * Shows a handset's device details and storage usage, with captions taken from CommonWording. The
 * constructor builds the controls and then sets the captions. UpdateDeviceInfo fills the device
 * labels from a Device. The IHandsetContentView.Update implementation reads free and total space
 * from the handset's file system, then updates the space labels and the pie chart through
 * ThreadUtils.InvokeContextSync.
 */
using System.Windows.Forms;

using Melvinor.Contacts;
using Melvinor.Devices;
using Melvinor.Threading;

using ZALRIRO.Structs;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    public partial class ViewStats : UserControl, IHandsetContentView
    {
        public ViewStats()
        {
            InitializeComponent();

            // Captions can only be set once InitializeComponent has created the labels; until then
            // they show the designer text.
            UpdateWording();
        }

        #region Update languages

        public void UpdateWording()
        {
            _gbDevice.Text = CommonWording.UI_F_SET_TDEV_GDEV;
            _gbSpace.Text = CommonWording.UI_F_SET_TDEV_GSPACE;

            lblUsedSpace.Text = CommonWording.UI_F_SET_TDEV_GS_USED;
            lblFreeSpace.Text = CommonWording.UI_F_SET_TDEV_GS_FREE;
            lblCapacity.Text = CommonWording.UI_F_SET_TDEV_GS_TOTAL;

            _gbDevice.Text = CommonWording.UI_DW_SEARCH_CH_DEVICE;
            _lblHandsetCaption.Text = CommonWording.UI_HE_PROFILE_NAME;
            _lblDeviceTypeCaption.Text = CommonWording.UI_F_SET_TDEV_GD_TYPE;
            _lblSerialNumberCaption.Text = CommonWording.UI_F_SET_TDEV_GD_SN;
            _lblFirmwareVersion.Text = CommonWording.UI_F_SET_TDEV_GD_FW;
        }

        #endregion

        #region Update data

        /// <summary>
        /// The handset label shows the product name, followed by the DectName in brackets when that
        /// is non-empty.
        /// </summary>
        public void UpdateDeviceInfo(Device device)
        {
            if (string.IsNullOrEmpty(device.DectName))
            {
                _lblHandsetValue.Text = device.ProductName;
            }
            else
            {
                _lblHandsetValue.Text = device.ProductName + " [" + device.DectName + "]";
            }
            _lblDeviceTypeValue.Text = device.ProductName;
            _lblSerialNumberValue.Text = device.SerialNumber;
            _lblFirmwareVersionValue.Text = device.FirmwareVersion;
        }

        #endregion

        #region "Interface implementation"

        /// <summary>
        /// Space is read before the delegate runs; only the label and chart updates go through
        /// InvokeContextSync.
        /// </summary>
        void IHandsetContentView.Update(Handset h, bool live)
        {
            int memFree = h.FileSystem.GetFreeSpace();
            int memTotal = h.FileSystem.GetTotalSpace();

            ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(delegate()
            {
                // Each figure is cut to whole kB on its own, so a total of 10000 and free space of
                // 3000 give 9 kB capacity, 2 kB free and 9 - 2 = 7 kB used.
                lblCapacityValue.Text = (memTotal / 1024).ToString() + " kB";
                lblUsedSpaceValue.Text = (memTotal / 1024 - memFree / 1024).ToString() + " kB";
                lblFreeSpaceValue.Text = (memFree / 1024).ToString() + " kB";

                // The percentage uses the exact byte counts, so the same example gives 30. Float
                // division means a zero total gives a non-finite value rather than an exception.
                float pct = memFree * 100f / memTotal;
                pie3D1.PercentFree = pct;
            } 
            ));
        }


        string IHandsetContentView.Description
        {
            get { return "..."; }
        }

        #endregion
    }
}
