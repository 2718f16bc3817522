/*
 * Walks the user through adding a device on one form with two panels: product tiles first, then a
 * connection panel with interface tabs, the live search view and a Back button. Choosing a tile
 * parses that product's interface codes, sets up the tabs and starts a search. The device is then
 * either picked from the results or reached by a typed address. Both routes end in
 * FinishWithDevices, which fills FoundDevices and closes with OK. Any running search is aborted on
 * Back and again whenever the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Oblenia.Middleware;
using Oblenia.Wording;
using ZALRIRO.Structs;
using static ZALRIRO.UI.Products;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Adds a device: the user chooses the product, then how it is connected; the device is searched on the
    /// product's connections (ViewSearchLive) and chosen from the results, or connected manually by its address. The
    /// window closes with OK and the device(s) in FoundDevices.
    /// </summary>
    public class FormSearchLive : ObleniaForm
    {
        #region fields

        private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("FormSearchLive");

        private DeviceCollection _found = new DeviceCollection();
        private Panel _pnProducts;
        private Label _lbProducts;
        private FlowLayoutPanel _flProducts;
        private Panel _pnConnection;
        private Label _lbConnection;
        private Button _btnBack;
        private ConnectionMethodTabSelect _tabSelect;
        private ViewSearchLive _viewSearch;

        #endregion

        public FormSearchLive()
        {
            InitializeComponent();

            Text = CommonWording.UI_DW_CAPTION;
            _lbProducts.Text = CommonWording.UI_F_DW_CHOOSEPRODUCT;
            _lbConnection.Text = CommonWording.UI_F_DW_CHOOSECONNECTION;
            // An ampersand marks an access key on a button, so it is removed here: "&Previous"
            // shows as "Previous".
            _btnBack.Text = CommonWording.UI_G_PREV.Replace("&", "");

            foreach (string entry in Products.ProductsList)
            {
                // An entry is a product name, optionally followed by a colon and comma-separated
                // interface codes. "Name:USB,TCP" gives a tile "Name" with USB and TCP, and an
                // entry without a colon gives a tile with no interfaces.
                string[] data = entry.Split(':');
                string[] interfaces = data.Length > 1 ? data[1].Split(',') : new string[0];
                var tile = new TileProduct(data[0], interfaces);
                tile.NtItemSelected += delegate { SelectProduct(interfaces); };
                _flProducts.Controls.Add(tile);
            }

            _tabSelect.FilteredSearchAgain += delegate(ConnectionInterface ci) { _viewSearch.RunSearch(false, ci); };
            _tabSelect.ManualConnect += _tabSelect_ManualConnect;
            _viewSearch.NtDeviceSelected += delegate { FinishWithDevices(_viewSearch.SelectedDevices); };
            // Back stops the search first, so it does not keep running behind the product list.
            _btnBack.Click += delegate
            {
                _viewSearch.AbortSearch();
                _pnConnection.Visible = false;
                _pnProducts.Visible = true;
            };
        }

        /// <summary>The devices the user added.</summary>
        public DeviceCollection FoundDevices
        {
            get { return _found; }
        }

        public override string HelpTopic
        {
            get { return HelpIDs.WINDOW_DISCOVERY_WIZARD_MAIN; }
        }

        #region steps

        /// <summary>Offers the product's connections (codes of Products.ConnectionInterface) and searches on them.</summary>
        private void SelectProduct(string[] interfaces)
        {
            var list = new List<ConnectionInterface>();
            foreach (string s in interfaces)
                list.Add((ConnectionInterface)Enum.Parse(typeof(ConnectionInterface), s));

            // All four flags are reassigned on every call, so choosing another product after Back
            // leaves nothing over from the previous one.
            _tabSelect.Device_AvailableInterface_BTH = list.Contains(ConnectionInterface.BTH);
            _tabSelect.Device_AvailableInterface_USB = list.Contains(ConnectionInterface.USB);
            _tabSelect.Device_AvailableInterface_TCP = list.Contains(ConnectionInterface.TCP);
            _tabSelect.Device_AvailableInterface_COM = list.Contains(ConnectionInterface.COM);
            _tabSelect.Hardware_HasBT = Hardware.HasBluetoothInterface;
            _tabSelect.Hardware_HasNetwork = Hardware.HasNetworkAccess;
            _tabSelect.Hardware_HasInternet = Hardware.HasInternetAccess;
            _tabSelect.SetWording();
            _tabSelect.SetInterfaceAvailability();

            _pnProducts.Visible = false;
            _pnConnection.Visible = true;

            _viewSearch.RunSearch(false, list.ToArray());
        }

        /// <summary>Connects to the address the user typed on the connection's tab.</summary>
        private void _tabSelect_ManualConnect(ConnectionInterface ci, string address)
        {
            // d stays null when ci is none of the four cases, which leads to the "no devices"
            // message below.
            Device d = null;
            Cursor = Cursors.WaitCursor;
            try
            {
                switch (ci)
                {
                    case ConnectionInterface.TCP:
                        // the serial is read only once the PIN is in: until then the PIN is kept under the address
                        d = DeviceFinderTcp.FastGetDeviceSafe(address, new Hardware.ObleniaAuthorizer(new Device { SerialNumber = address }));
                        // The PIN is read under the typed address and copied under the serial the
                        // device reported, so a later lookup by serial (as FormTcpAuth does) finds
                        // it. Nothing is copied when either value is empty.
                        string pin = new UserActionConfig.Connection(address).SystemPIN;
                        if (d != null && !string.IsNullOrEmpty(d.SerialNumber) && !string.IsNullOrEmpty(pin))
                            new UserActionConfig.Connection(d.SerialNumber).SystemPIN = pin;
                        break;
                    case ConnectionInterface.USB:
                        d = DeviceFinderUsb.FastGetDeviceSafe(address);
                        break;
                    case ConnectionInterface.COM:
                        d = DeviceFinderSpp.FastGetDeviceSafe(address);
                        break;
                    case ConnectionInterface.BTH:
                        d = DeviceFinder.FastGetUniDeviceSafe(address);
                        break;
                }
            }
            finally
            {
                // Restoring the cursor in finally keeps the wait cursor from sticking when a
                // finder throws; the exception still leaves this method.
                Cursor = Cursors.Default;
            }

            // A device without Caps counts as not found, the same as no device at all.
            if (d == null || d.Caps == null)
            {
                log.WriteInfo("nothing usable at {0}", address);
                ObleniaMessageBox.Show(this, CommonWording.UI_DW_TEXT_NO_DEVICES, CommonWording.UI_DW_TEXT_ERROR,
                    ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning);
                return;
            }
            FinishWithDevices(new Device[] { d });
        }

        private void FinishWithDevices(IEnumerable<Device> devices)
        {
            // A fresh collection is made on each call, so a collection handed out earlier by
            // FoundDevices is not changed.
            _found = new DeviceCollection();
            _found.AddRange(devices);
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _viewSearch.AbortSearch();
            base.OnFormClosing(e);
        }

        #endregion

        /// <summary>
        /// Docking is laid out from the last added control to the first, so each panel adds its
        /// Fill control first. The headers take the top, the Back button the bottom, and the
        /// product list or search view fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            _pnProducts = new Panel();
            _lbProducts = new Label();
            _flProducts = new FlowLayoutPanel();
            _pnConnection = new Panel();
            _lbConnection = new Label();
            _btnBack = new Button();
            _tabSelect = new ConnectionMethodTabSelect();
            _viewSearch = new ViewSearchLive();
            SuspendLayout();

            Font header = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold);
            _lbProducts.AutoSize = true;
            _lbProducts.Dock = DockStyle.Top;
            _lbProducts.Font = header;
            _flProducts.AutoScroll = true;
            _flProducts.Dock = DockStyle.Fill;
            _pnProducts.Dock = DockStyle.Fill;
            _pnProducts.Controls.Add(_flProducts);
            _pnProducts.Controls.Add(_lbProducts);

            _lbConnection.AutoSize = true;
            _lbConnection.Dock = DockStyle.Top;
            _lbConnection.Font = header;
            _tabSelect.Dock = DockStyle.Top;
            _viewSearch.Dock = DockStyle.Fill;
            _btnBack.Dock = DockStyle.Bottom;
            _btnBack.Height = 30;
            _pnConnection.Dock = DockStyle.Fill;
            _pnConnection.Visible = false;
            _pnConnection.Controls.Add(_viewSearch);
            _pnConnection.Controls.Add(_btnBack);
            _pnConnection.Controls.Add(_tabSelect);
            _pnConnection.Controls.Add(_lbConnection);

            _pnMaster.BackColor = Color.White;
            _pnMaster.Padding = new Padding(12);
            _pnMaster.Controls.Add(_pnConnection);
            _pnMaster.Controls.Add(_pnProducts);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(670, 900);
            MinimumSize = new Size(670, 600);
            Name = "FormSearchLive";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
