/*
 * Lets the user pick a device profile and hands it back through SelectedDevice with DialogResult
 * OK. Devices must be assigned before the form loads, because OnLoad calls UpdateView, which reads
 * it. Devices reach the shared Devices collection in three ways: USB arrival events, the
 * InstantDeviceFinder's DeviceFound event, and the live search dialog. Each of these merges into
 * Devices and then rebuilds the tile view. Choosing a tile, a notification task, a search that
 * returns exactly one device, and the Back action all end in FinishWithDevice, which stores the
 * device and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melvinor.Devices;
using Melvinor.Threading;
using Melvinor.UI;
using static Melvinor.Data.Products;
using Oblenia.Middleware;
using Oblenia.Wording;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
    public partial class FormProfiles : ObleniaFormTT
    {
        /// <summary>
        /// Set only by FinishWithDevice, and stays null until a choice is made; the Back path can
        /// also store null here.
        /// </summary>
        Device _device;

        public Device SelectedDevice
        {
            get { return _device; }
        }

        /// <summary>
        /// Shared collection behind every view. Callers treat a true result from AddOrMerge as "d
        /// itself was stored", and a false one as "an entry with that serial already exists".
        /// </summary>
        public UniqueDevices Devices;

        /// <summary>
        /// Captured once in OnLoad from the designer layout (421 - 362 = 59) so the Details and
        /// Groups views can restore the bottom panel after Thumb or Short collapsed it.
        /// </summary>
        int _bottomPanelHeight;

        public override string HelpTopic
        {
            get
            {
                return "Main_Application-Your_Melvinor_profiles_window.htm";
            }
        }

        public FormProfiles()
        {
            InitializeComponent();

            NtDeviceArrival += FormDevicesGroup_DeviceArrival;

            // Replaces the base header's right-hand buttons, leaving exactly Settings and Info.
            this.Header.ButtonsRight.Clear();

            this.Header.ButtonsRight.Add(MelvinorHeader.ButtonKind.Settings);
            this.Header.ButtonsRight.Add(MelvinorHeader.ButtonKind.Info);

            UA_Settings += FormDevicesGroup_UA_Settings;
        }

        private void FormDevicesGroup_UA_Settings(object sender, EventArgs e)
        {
            // The settings dialog is opened on the application settings page, which is both
            // selected and marked before the modal show; the using block disposes it once it
            // closes.
            using (FormSettings frmSett = new FormSettings(null))
            {
                frmSett.Select(typeof(ViewSettApplication));
                frmSett.Mark(typeof(ViewSettApplication));

                frmSett.ShowDialog(this);
            }
        }

        /// <summary>
        /// While the port is probed, the master panel is disabled and a wait cursor is shown; the
        /// finally block restores both on every exit path, including the early returns.
        /// </summary>
        private void FormDevicesGroup_DeviceArrival(object sender, UsbDeviceChangedEventArgs args)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                this._pnMaster.Enabled = false;

                string port = args.Port;

                // US16519 Don't cache devices because the user might plugin a different/new AC220SS-like device
                // this is the most common scenario that can happen

                // -> Slow test <-
                // Some Phones react slower on USB connection
                // to be safe try for 600ms
                Device d = null;

                // Up to three probes, with a 200 ms sleep after each miss, so a device that never
                // answers costs about 600 ms of sleeping plus the probe time.
                for (var i = 0; i < 3; i++)
                {
                    d = Oblenia.Middleware.DeviceFinderUsb.FastGetDeviceSafe(port);
                    if (d != null) break;
                    ThreadUtils.Sleep(200);
                }

                // Without a device or its capabilities the handler returns before UpdateView, so
                // the view is left unchanged.
                if (d == null) return;

                var caps = d.Caps;
                if (caps == null) return;

                // Devices in the Emergency state are merged without raising a notification.
                if ((d as Device).LastConnectionState == ZALRIRO.Structs.ConnSt.Emergency)
                {
                    // ignore -->
                    // do not Popup
                    // and do not include in Profiles
                    Devices.AddOrMerge(d as Device);
                }
                else
                {
                    // include dect/name in profile title, this is the way the user can identify different devices

                    Device dPrev = Program.FindDeviceBySerial((d as Device).SerialNumber);

                    // An unknown serial triggers a balloon notification; a known one is only
                    // merged, in the else branch.
                    if (dPrev == null)
                    {
                        string header = CommonWording.UI_TEXT_NEWMELVINOR;
                        string body = CommonWording.UI_TEXT_NEWMELVINOR_INFO + "\r\n" +
                                      CommonWording.UI_TEXT_NEWMELVINOR_HINT;

                        // Handed to the balloon. Each attempt opens a Handset on the same port,
                        // refreshes the essential info, prefers a non-empty DECT name as
                        // FriendlyName, merges the device and closes the form with it. Any
                        // exception starts the next of at most three attempts, and break ends the
                        // loop after the first success.
                        MethodInvoker onclickTask = () =>
                        {
                            for (var i = 0; i < 3; i++)
                            {
                                try
                                {
                                    // refresh newly plugged device
                                    Device dRefreshed = d as Device;

                                    using (Handset h = new Handset(port)) // this takes 250ms
                                    {
                                        Oblenia.Middleware.DeviceFinder.UpdateEssentialDeviceInfo(dRefreshed, h);
                                    }

                                    // if DECT name is not empty -> use it
                                    if (!String.IsNullOrEmpty(dRefreshed.DectName))
                                        dRefreshed.FriendlyName = dRefreshed.DectName;

                                    Devices.AddOrMerge(d as Device);

                                    FinishWithDevice(d as Device);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                                // Reached only when the attempt above did not throw.
                                break;
                            }
                        };

                        Program.ShowNotificationBaloon(header, body, ToolTipIcon.Info, onclickTask);
                    }
                    else
                    {
                        // A known serial still goes through AddOrMerge so the stored entry can
                        // pick up the fresh data.
                        Devices.AddOrMerge(d as Device);
                    }
                }

                // Runs for both the Emergency path and the normal path, but only after a device
                // with capabilities was found.
                UpdateView();
            }
            catch (Exception)
            {
            }
            finally
            {
                // An exception while re-enabling the panel is swallowed so the cursor below is
                // still reset.
                try
                {
                    this._pnMaster.Enabled = true;
                }
                catch (Exception)
                {
                }

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// The path is relative to the working directory; the sound plays only when DeviceFound
        /// adds a new device.
        /// </summary>
        System.Media.SoundPlayer sp = new System.Media.SoundPlayer("Media/Sounds/device_found.wav");


        // construct instance with demo devices of UI
        static Form DevGetDefaultInstance()
        {
            // Builds a form filled with twelve demo devices. The name and URL arrays are indexed
            // in step with the product list through idx, and n feeds the serial as eight hex
            // digits, for example n = 10 gives "DEMO0000000A".
            FormProfiles f = new FormProfiles { };

            ZALRIRO.Structs.UniqueDevices l = new ZALRIRO.Structs.UniqueDevices();

            int n = 0;
            int idx = 0;

            foreach (string s in new string[]{
                "DE700",
                "DE900",
                "DL500A",
                "DX600A",
                "DX800A",
                "S68H",
                "S79H",
                "SL37",
                "SL400H",
                "SL55",
                "SL56",
                "SL78H"
            })
            {
                ZALRIRO.Structs.Device d = new ZALRIRO.Structs.Device();
                d.DectName = "INT 1";

                d.FriendlyName = new string[]{
                    "Feynman",
                    "Hawking",
                    "Saturn Analog",
                    "Saturn ISDN",
                    "Saturn Tri",
                    "Jupiter",
                    "Gold",
                    "Mars",
                    "Diamond",
                    "Brussels",
                    "Brussels Bth",
                    "H1"
                }[idx];

                d.LastConnectionState = ZALRIRO.Structs.ConnSt.Success;

                d.ProductName = s;
                d.SerialNumber = "DEMO" + n.ToString("X8");
                n++;

                // The URL string is parsed by LinkAddress.FromString and turned back into a string
                // before it is stored.
                d.Url = Melvinor.Devices.LinkAddress.FromString(new string[]{
                    "oblenia-ip://192.168.2.1",
                    "oblenia-ip://192.168.2.1",
                    "oblenia-ip://192.168.2.1",
                    "oblenia-ip://192.168.2.1",
                    "oblenia-ip://192.168.2.1",
                    "oblenia-bt://(00-11-22-33-44-55)",
                    "oblenia-bt://(00-11-22-33-44-55)",
                    "oblenia-bt://(00-11-22-33-44-55)",
                    "oblenia-bt://(00-11-22-33-44-55)",
                    "oblenia-sp://COM1",
                    "oblenia-bt://(00-11-22-33-44-55)",
                    "oblenia-bt://(00-11-22-33-44-55)"
                }[idx]).ToString();

                l.AddOrMerge(d);
                idx++;
            }

            f.Devices = l;

            return f;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Must be read here, before any view change animates SplitterDistance away from the
            // designer value.
            _bottomPanelHeight = _container.Height - _container.SplitterDistance;

            // Device thumbs in this form show a remove button, which raises NtDeviceRemoveRequest.
            _view.UiThumbConf = TileDeviceThumb.UiElem.BtnRemove;

            _view.NtDeviceSelected += new EventHandler<ViewDevices.DeviceEventArgs>(_viewDevices_NtDeviceSelected);
            _view.NtDeviceRemoveRequest += new EventHandler<ViewDevices.DeviceEventArgs>(_viewDevices_NtDeviceRemoveRequest);

            // update only when view(s) change
            _view.NtViewChanged += _view_NtViewChanged;

            UpdateView();

            // Removed again in OnClosing. Unsubscribing with a new delegate works because delegate
            // equality compares the target and the method.
            InstantDeviceFinder.Instance.DeviceFound += new Oblenia.Middleware.DeviceFinder.DeviceFoundHandler(Instance_DeviceFound);

            _btnAddAnother.Image = Program.ImageCache["Media/Icons/icon_gsm.png"];

            this.Text = CommonWording.UI_F_DEVICES_CAPTION; //"Profiles";
            _btnAddAnother.Text = CommonWording.UI_F_PROFILES_ADDNEW; // "Add another Device";
            _lbHeader.Text = CommonWording.UI_F_PROFILES_SELECTDEVICE; //"Select your Device:";

            this.Activate();
        }

        void _view_NtViewChanged(object sender, EventArgs e)
        {
            // Thumb and Short slide the splitter to the full height over 400 ms, hiding Panel2
            // (its min size is 0). Details and Groups slide it back to Height -
            // _bottomPanelHeight, for example 421 - 59 = 362.
            switch (_view.CurrentView)
            {
                case ViewDevices.View.Thumb:
                case ViewDevices.View.Short:
                    {
                        Melvinor.UI.Animate.Blend(
                            400,
                            Melvinor.UI.Animate.Transition.LinearEaseInEaseOut,
                            this._container.SplitterDistance,
                            this._container.Height,
                            delegate(int val)
                            {
                                this._container.SplitterDistance = val;
                            },
                            this
                        );
                    }
                    break;

                case ViewDevices.View.Details:
                case ViewDevices.View.Groups:
                    {
                        Melvinor.UI.Animate.Blend(
                            400,
                            Melvinor.UI.Animate.Transition.LinearEaseInEaseOut,
                            this._container.SplitterDistance,
                            this._container.Height - _bottomPanelHeight,
                            delegate(int val)
                            {
                                this._container.SplitterDistance = val;
                            },
                            this
                        );
                    }
                    break;
            }
        }

        #region to remove a device
        void _viewDevices_NtDeviceRemoveRequest(object sender, ViewDevices.DeviceEventArgs e)
        {
            // The device is removed only after the user confirms with Yes.
            if (ObleniaMessageBox.Show(this,
                                CommonWording.UI_TEXT_PROFILEREMOVEINFO + "\r\n" +
                                CommonWording.UI_TEXT_PROFILEREMOVEHINT + "\r\n" +
                                CommonWording.UI_G_AREYOUSURE,
                                CommonWording.UI_G_WARNING,
                                ObleniaMessageBox.Buttons.YesNo,
                                MessageBoxIcon.Warning
                                ) == System.Windows.Forms.DialogResult.Yes)
            {
                _view.RemoveItem(e.Device); // without this we get a NullReferenceException as the item is still used by a mouse handler

                Program.RemoveDeviceFromProfiles(e.Device); // in the underlying device update the "InProfiles" part
            }
        }
        #endregion


        // update three kinds of view for all devices
        private void UpdateView()
        {
            // The whole view is rebuilt on every call. Fresh "new device" tiles are added to the
            // thumb and short lists, and selecting either of them opens the live search dialog.
            _view.Clear();

            TileItem lastT = new TileDeviceThumbNew();

            lastT.NtItemSelected += new EventHandler(UA_SearchForDevice);

            _view.Thumbs.Add(lastT);

            TileItem lastS = new TileDeviceShortNew();

            lastS.NtItemSelected += new EventHandler(UA_SearchForDevice);

            _view.Shorts.Add(lastS);

            var lst = Devices.GetKnownDevicesCopy();

            // has just all the profiles
            _view.UpdateWithCollection(lst);

            _view.UpdateView();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            InstantDeviceFinder.Instance.DeviceFound -= new Oblenia.Middleware.DeviceFinder.DeviceFoundHandler(Instance_DeviceFound);
        }

        private void Instance_DeviceFound(Oblenia.Middleware.DeviceFinder df, Device d)
        {
            // Devices without capabilities are ignored here, just as in the USB arrival handler.
            if (d == null || d.Caps == null)
                return;

            // Devices that are already known neither play the sound nor refresh the view.
            if (Devices.AddOrMerge(d))
            {
                sp.Play();

                // UpdateView is run through ThreadUtils.InvokeContextSync because it touches
                // controls.
                ThreadUtils.InvokeContextSync(() => UpdateView());
            }
        }

        void _viewDevices_NtDeviceSelected(object sender, ViewDevices.DeviceEventArgs e)
        {
            FinishWithDevice(e.Device);
        }

        /// <summary>
        /// Setting DialogResult before Close makes the caller's ShowDialog return OK; the caller
        /// then reads SelectedDevice.
        /// </summary>
        private void FinishWithDevice(Device d)
        {
            this._device = d;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void UA_SearchForDevice(object sender, EventArgs e)
        {
            using (FormSearchLive frm = new FormSearchLive())
            {
                try
                {
                    // Found devices are handled only when the search dialog returns OK; any
                    // exception below is swallowed.
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        List<Device> list = new List<Device>();

                        foreach (Device d in frm.FoundDevices)
                        {
                            if (Devices.AddOrMerge(d)) // maybe a real new one
                            {
                                list.Add(d);
                            }
                            else // in case a known one (with an updated HW/SW version)
                            {
                                // For a serial that is already known, the stored entry is used, so
                                // a later selection refers to the collection's own instance.
                                list.Add(Devices.FindBySerial(d.SerialNumber));
                            }
                        }

                        // Devices is saved even when the search found nothing new.
                        Devices.Serialize(Paths.DevicesStorageFileName);

                        UpdateView();

                        // Only a single result closes the form; zero or several results leave the
                        // user to pick a tile.
                        if (list.Count == 1)
                        {
                            FinishWithDevice(list[0]);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Closes with OK even when the saved serial matches no device, in which case
        /// SelectedDevice is null.
        /// </summary>
        private void FormDevicesGroup_UA_Back(object sender, EventArgs e)
        {
            // go back to the last device the user has used

            Device d = Program.FindDeviceBySerial(ZALRIRO.UI.Properties.Settings.Default.LastUsedDevice);

            // these can also be null; like if OBLENIA always started as page1 mainmenu

            FinishWithDevice(d);
        }
    }
}
