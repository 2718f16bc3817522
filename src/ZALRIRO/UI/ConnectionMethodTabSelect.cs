/*
 * Provides a WinForms control for choosing how to connect to a device: a row of four toggle
 * buttons (Bluetooth, USB, TCP, COM) sits above a tab control whose pages each hold hint texts and
 * a search/connect panel. Clicking a button selects the matching tab page and unclicks the other
 * buttons. Search-again and connect clicks on each page are raised again as FilteredSearchAgain
 * and ManualConnect, tagged with that page's interface. The Device_AvailableInterface_* flags
 * enable the buttons and decide which tab is selected first. The Hardware_Has* flags fill
 * present/missing words into the hint texts. All the flags only store a value, so
 * SetInterfaceAvailability and SetWording must be called again after they change.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO.Ports;

using Melvinor.Lib.UI;

using Oblenia.Wording;

using static ZALRIRO.UI.Products;

#endregion

namespace ZALRIRO.UI
{
    public class ConnectionMethodTabSelect : UserControl
    {
        #region Public Events
        /// <summary>
        /// Raised with the interface whose page asked for a new search, so a listener can limit the
        /// search to that interface.
        /// </summary>
        public delegate void FilteredSearchAgainCallback(ConnectionInterface SearchedInterface);
        public event FilteredSearchAgainCallback FilteredSearchAgain;

        /// <summary>
        /// Raised when a page's connect button is used; connectionParameter is passed through
        /// unchanged from that page's control.
        /// </summary>
        public delegate void ManualConnectDataCallback(ConnectionInterface DeviceInterface, string connectionParameter);
        public event ManualConnectDataCallback ManualConnect;
        #endregion 

        #region internal trigger based upon results
        /// <summary>
        /// Public, so the owner can raise the event as well; the null check makes this a no-op when
        /// nobody has subscribed.
        /// </summary>
        public void TriggerSearchAgain(ConnectionInterface SearchInterface)
        {
            if (FilteredSearchAgain != null) 
                FilteredSearchAgain(SearchInterface);
        }

        public void TriggerManualConnect(ConnectionInterface DeviceInterface, string data)
        {
            if (ManualConnect != null)
                ManualConnect(DeviceInterface, data);
        }
        #endregion

        /// <summary>
        /// Holds the four tab buttons so UnclickButtons can walk them. A button added later must
        /// also get a ConnectionInterface Tag and be listed here, or it will never be unclicked.
        /// </summary>
        List<Custom3StateButton> _buttonslist=new List<Custom3StateButton>();


        #region Public Override
        /// <summary>
        /// Tags are set before anything calls UnclickButtons, because it compares Tags. All
        /// availability flags are still false at this point, so SetInterfaceAvailability disables
        /// every button and neither selection call changes the tab; the designer's index 0 stays
        /// selected.
        /// </summary>
        public ConnectionMethodTabSelect()
        {
            InitializeComponent();

            _button_BTH.Tag = ConnectionInterface.BTH;
            _button_COM.Tag = ConnectionInterface.COM;
            _button_TCP.Tag = ConnectionInterface.TCP;
            _button_USB.Tag = ConnectionInterface.USB;

            _buttonslist.Add(_button_BTH);
            _buttonslist.Add(_button_COM);
            _buttonslist.Add(_button_TCP);
            _buttonslist.Add(_button_USB);
        
            SetInterfaceAvailability();

            SetWording();
            SelectFirstAvailableTabPane();

            // Each page's search and connect controls are bound to a fixed interface here; the
            // handlers below only add that interface and pass the call on.
            _saa_BTH.ButtonClick_SearchAgain += new System.EventHandler(_saa_BTH_ButtonClick_SearchAgain);
            _saa_COM.ButtonClick_SearchAgain += new System.EventHandler(_saa_COM_ButtonClick_SearchAgain);
            _saa_TCP.ButtonClick_SearchAgain += new System.EventHandler(_saa_TCP_ButtonClick_SearchAgain);
            _saa_USB.ButtonClick_SearchAgain += new System.EventHandler(_saa_USB_ButtonClick_SearchAgain);

            _saa_BTH.ButtonClick_Connect += new SearchAndAdvancedControl.ConnectManuallyDataCallback(_saa_BTH_ButtonClick_Connect);
            _saa_COM.ButtonClick_Connect += new SearchAndAdvancedControl.ConnectManuallyDataCallback(_saa_COM_ButtonClick_Connect);
            _saa_TCP.ButtonClick_Connect += new SearchAndAdvancedControl.ConnectManuallyDataCallback(_saa_TCP_ButtonClick_Connect);
            _saa_USB.ButtonClick_Connect += new SearchAndAdvancedControl.ConnectManuallyDataCallback(_saa_USB_ButtonClick_Connect);
        }
        #endregion

        #region EventHandlers and Callbacks

        #region From SearchAndAdvancedControl and its Callbacks
        void _saa_USB_ButtonClick_SearchAgain(object sender, EventArgs e)
        {
            TriggerSearchAgain(ConnectionInterface.USB);
        }

        void _saa_USB_ButtonClick_Connect(string UserData)
        {
            TriggerManualConnect(ConnectionInterface.USB, UserData);
        }

        void _saa_TCP_ButtonClick_Connect(string UserData)
        {
            TriggerManualConnect(ConnectionInterface.TCP, UserData);
        }

        void _saa_COM_ButtonClick_Connect(string UserData)
        {
            TriggerManualConnect(ConnectionInterface.COM, UserData);
        }

        void _saa_BTH_ButtonClick_Connect(string UserData)
        {
            TriggerManualConnect(ConnectionInterface.BTH, UserData);
        }

        void _saa_TCP_ButtonClick_SearchAgain(object sender, EventArgs e)
        {
            TriggerSearchAgain(ConnectionInterface.TCP);
        }

        void _saa_COM_ButtonClick_SearchAgain(object sender, EventArgs e)
        {
            TriggerSearchAgain(ConnectionInterface.COM);
        }

        void _saa_BTH_ButtonClick_SearchAgain(object sender, EventArgs e)
        {
            TriggerSearchAgain(ConnectionInterface.BTH);
        }

        #endregion
        #endregion

        #region Supporting methods
        /// <summary>
        /// Same as passing true: the chosen tab's button is also clicked.
        /// </summary>
        public void SelectFirstAvailableTabPane()
        {
            SelectFirstAvailableTabPane(true);
        }

        /// <summary>
        /// Refresh repaints the control, and Update then forces any region still invalid to paint
        /// at once, before control returns to the caller.
        /// </summary>
        public void RefreshControl()
        {
            this.Refresh();
            this.Update(); 
        }
        /// <summary>
        /// Checks in the order BTH, USB, TCP, COM, which is not the on-screen order (BTH, USB, TCP,
        /// COM in columns 0 to 3 matches, but COM is tried last). Example: USB and COM available
        /// gives tab index 1 and clicks the USB button. If no flag is set, nothing changes.
        /// </summary>
        public void SelectFirstAvailableTabPane(bool DoButtonClick)
        {
            if (Device_AvailableInterface_BTH)
            {
                SwitchToPanel(ConnectionInterface.BTH);
                if (DoButtonClick)
                    _button_BTH.DoClick();

                return;
            }

            if (Device_AvailableInterface_USB)
            {
                SwitchToPanel(ConnectionInterface.USB);
                if (DoButtonClick)
                    _button_USB.DoClick();

                return;
            }

            if (Device_AvailableInterface_TCP)
            {
                SwitchToPanel(ConnectionInterface.TCP);
                if (DoButtonClick)
                    _button_TCP.DoClick();

                return;
            }

            // Last candidate, so it needs no return.
            if (Device_AvailableInterface_COM)
            {
                SwitchToPanel(ConnectionInterface.COM);
                if (DoButtonClick)
                    _button_COM.DoClick();
            }
        }

        /// <summary>
        /// Rebuilds all four pages from CommonWording. Each grid is cleared first, so calling this
        /// again replaces the rows instead of appending them. Example: with Hardware_HasBT false,
        /// "$STATUS_BTH" in the first Bluetooth hint becomes the UI_G_MISSING text.
        /// </summary>
        public void SetWording()
        {
            // The same small info icon prefixes every hint row on every page.
            Bitmap IconPresent = Properties.Resources.icon_inf_sm;


            string bgstring, missstring;

            bgstring =CommonWording.UI_G_PRESENT;
            missstring = CommonWording.UI_G_MISSING;
            
            //BTH
            _texts_BTH.Clear();
            _button_BTH.ButtonText = CommonWording.UI_TEXT_CONNIF_BTH;
            _texts_BTH.AddRow(IconPresent,
                                CommonWording.UI_F_DW_HINTS_BT1.Replace("$STATUS_BTH", Hardware_HasBT ? bgstring : missstring));
            _texts_BTH.AddRow(IconPresent,
                                CommonWording.UI_F_DW_HINTS_BT2);
            _texts_BTH.AddRow(IconPresent,
                                CommonWording.UI_F_DW_HINTS_BT3);

            _saa_BTH.ButtonText_Advanced = CommonWording.UI_F_DW_ADVANCED;
            _saa_BTH.ButtonText_SearchAgain = CommonWording.UI_F_DW_SEARCHAGAIN;
            _saa_BTH.ButtonText_Connect = CommonWording.UI_M_CONNECT;
            _saa_BTH.ConnectionText = CommonWording.UI_F_DW_HINTS_BT4;

            // Each page's grid is resized only after all of its rows have been added.
            _texts_BTH.AutoresizeGrid();

            // USB
            _texts_USB.Clear();
            _button_USB.ButtonText = CommonWording.UI_TEXT_CONNIF_USB;
            _texts_USB.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_USB1);
            _texts_USB.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_USB2);
            _texts_USB.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_USB3);
            _texts_USB.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_USB4);
            
            _saa_USB.ButtonText_Advanced = CommonWording.UI_F_DW_ADVANCED;
            _saa_USB.ButtonText_SearchAgain = CommonWording.UI_F_DW_SEARCHAGAIN;
            _saa_USB.ButtonText_Connect = CommonWording.UI_M_CONNECT;
            _saa_USB.ConnectionText = CommonWording.UI_F_DW_HINTS_USB5;
            
            _texts_USB.AutoresizeGrid();

            // TCP
            _texts_TCP.Clear();
            _button_TCP.ButtonText = CommonWording.UI_TEXT_CONNIF_TCP;
            // The network and internet placeholders are filled separately, so one can read present
            // while the other reads missing.
            _texts_TCP.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_IP1.Replace("$STATUS_NET", Hardware_HasNetwork ? bgstring : missstring));
            _texts_TCP.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_IP2.Replace("$STATUS_WEB",Hardware_HasInternet ? bgstring : missstring));
            _texts_TCP.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_IP3);
            _texts_TCP.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_IP4);
               
            _saa_TCP.ButtonText_Advanced = CommonWording.UI_F_DW_ADVANCED;
            _saa_TCP.ButtonText_SearchAgain = CommonWording.UI_F_DW_SEARCHAGAIN;
            _saa_TCP.ButtonText_Connect = CommonWording.UI_M_CONNECT;
            _saa_TCP.ConnectionText = CommonWording.UI_F_DW_HINTS_IP5;
            _texts_TCP.AutoresizeGrid();
            
            // COM
            _texts_COM.Clear();
            // A fixed suffix is added to the localized COM text, as in the designer's default
            // caption.
            _button_COM.ButtonText = CommonWording.UI_TEXT_CONNIF_COM+" (Slim-Lumberg)";
            _texts_COM.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_SP1);
            _texts_COM.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_SP2);
            _texts_COM.AddRow(IconPresent, CommonWording.UI_F_DW_HINTS_SP3);
            
            _saa_COM.ButtonText_Advanced = CommonWording.UI_F_DW_ADVANCED;
            _saa_COM.ButtonText_SearchAgain = CommonWording.UI_F_DW_SEARCHAGAIN;
            _saa_COM.ButtonText_Connect = CommonWording.UI_M_CONNECT;
            _saa_COM.ConnectionText = CommonWording.UI_F_DW_HINTS_SP4;
            
            _texts_COM.AutoresizeGrid();
        }

        #region Setting availability of Available Interfaces and corresponding tabs
        public void SetInterfaceAvailability()
        {
            SetInterfaceAvailability(true);
        }

        /// <summary>
        /// Only enables or disables the buttons; tab pages are never hidden. Passing false leaves
        /// the current tab and the pressed states unchanged.
        /// </summary>
        public void SetInterfaceAvailability(bool SelectFirstAvailableInterface)
        {
            _button_BTH.Enabled = Device_AvailableInterface_BTH;

            _button_COM.Enabled = Device_AvailableInterface_COM;

            _button_TCP.Enabled = Device_AvailableInterface_TCP;

            _button_USB.Enabled = Device_AvailableInterface_USB;
            if(SelectFirstAvailableInterface)
                SelectFirstAvailableTabPane();
        }

        #endregion
        #region Supporting methods
        /// <summary>
        /// Unclicks every listed button whose Tag differs from IgnoredButton. The ignored one keeps
        /// its state, and buttons without an interface Tag are skipped.
        /// </summary>
        public void UnclickButtons(ConnectionInterface IgnoredButton)
        {
            foreach (Custom3StateButton csb in _buttonslist)
            {
                if (csb.Tag is ConnectionInterface && ((ConnectionInterface)csb.Tag) != IgnoredButton)
                    csb.UnClick();
            }

        }
        #endregion
        #endregion 

        #region Setter/Getter methods
        #region Device Availability Setters/Getters

        public bool Device_AvailableInterface_TCP
        {
            get { return _hasTCP; }
            set { _hasTCP = value; }
        }

        public bool Device_AvailableInterface_BTH
        {
            get { return _hasBTH; }
            set { _hasBTH = value; }
        }


        /// <summary>
        /// Every interface starts unavailable until an owner sets the properties.
        /// </summary>
        bool _hasCOM = false, _hasUSB = false, _hasTCP = false, _hasBTH = false;

        public bool Device_AvailableInterface_COM
        {
            get { return _hasCOM; }
            set { _hasCOM = value; }
        }

        public bool Device_AvailableInterface_USB
        {
            get { return _hasUSB; }
            set { _hasUSB = value; }
        }
        #endregion

        #region Hardware Availability Setters/Getters
        /// <summary>
        /// These flags are read only by SetWording, to choose between the present and missing
        /// words.
        /// </summary>
        public bool Hardware_HasInternet
        {
            get { return _hardware_HasInternet; }
            set { _hardware_HasInternet = value; }
        }

        public bool Hardware_HasNetwork
        {
            get { return _hardware_HasNetwork; }
            set { _hardware_HasNetwork = value; }
        }

        public bool Hardware_HasBT
        {
            get { return _hardware_HasBT; }
            set { _hardware_HasBT = value; }
        }

        bool _hardware_HasInternet = false, _hardware_HasNetwork = false, _hardware_HasBT = false;
        #endregion
        #endregion

        #region Selection Handlers
        private void SwitchToPanel(ConnectionInterface PanelID)
        {
            SwitchToPanel(PanelID, true);
        }

        /// <summary>
        /// Maps each interface to its page index (BTH 0, USB 1, TCP 2, COM 3). This must match the
        /// order in which pages are added to _tabs_Conn in InitializeComponent. An unknown value
        /// leaves the tab unchanged but still unclicks every button whose Tag differs from it.
        /// </summary>
        private void SwitchToPanel(ConnectionInterface PanelID, bool UnclickButtonsOnSwitch)
        {
            switch (PanelID)
            {
                case ConnectionInterface.BTH:
                    _tabs_Conn.SelectedIndex = 0;
                    
                    break;
                case ConnectionInterface.COM:
                    _tabs_Conn.SelectedIndex = 3;
                    
                    break;
                case ConnectionInterface.TCP:
                    _tabs_Conn.SelectedIndex = 2;
                    
                    break;
                case ConnectionInterface.USB:
                    _tabs_Conn.SelectedIndex = 1;
                    
                    break;
                default:
                    break;
            }

            if (UnclickButtonsOnSwitch)
                UnclickButtons(PanelID);
        }

        /// <summary>
        /// Wired in InitializeComponent. These handlers only switch pages and clear the other
        /// buttons; they do not raise FilteredSearchAgain or ManualConnect.
        /// </summary>
        private void _button_USB_Click(Custom3StateButton sender)
        {
            SwitchToPanel(ConnectionInterface.USB);
        }

        private void _button_BTH_Click(Custom3StateButton sender)
        {
            SwitchToPanel(ConnectionInterface.BTH);
        }

        private void _button_TCP_Click(Custom3StateButton sender)
        {
            SwitchToPanel(ConnectionInterface.TCP);
        }

        private void _button_COM_Click(Custom3StateButton sender)
        {
            SwitchToPanel(ConnectionInterface.COM);
        }
        #endregion

        #region MIESMUSCHELS

        /// <summary>
        /// Empty handlers. Of these, only ConnectionMethodTabSelect_Load_1 is attached (to Load).
        /// </summary>
        private void label5_Click(object sender, EventArgs e)
        {

        }

        private void ConnectionMethodTabSelect_Load(object sender, EventArgs e)
        {

        }

        private void ConnectionMethodTabSelect_Load_1(object sender, EventArgs e)
        {
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns imageList1, which is created with this container, so Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Custom3StateButton _button_COM;
        private Custom3StateButton _button_BTH;
        private Custom3StateButton _button_USB;
        private Custom3StateButton _button_TCP;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel _panel_MainContainer;
        private TablessTabControl _tabs_Conn;
        private System.Windows.Forms.TabPage _tab_BTH;
        private System.Windows.Forms.TabPage _tab_USB;
        private System.Windows.Forms.TabPage _tab_TCP;
        private System.Windows.Forms.TabPage _tab_COM;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private GridImageList _texts_BTH;
        private SearchAndAdvancedControl _saa_BTH;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private GridImageList _texts_USB;
        private SearchAndAdvancedControl _saa_USB;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private GridImageList _texts_TCP;
        private SearchAndAdvancedControl _saa_TCP;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private GridImageList _texts_COM;
        private SearchAndAdvancedControl _saa_COM;

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: an outer two-row table has a 55-pixel button row and a tab area below
        /// it. The buttons sit in columns BTH 0, USB 1, TCP 2, COM 3, and each button's Click is
        /// wired to its handler. Each tab page stacks a hint grid above a search/connect control.
        /// The "?"-prefixed designer captions are placeholders that SetWording overwrites. Only the
        /// TCP grid has GridAutoresize set to true.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionMethodTabSelect));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._button_BTH = new Custom3StateButton();
            this._button_COM = new Custom3StateButton();
            this._button_TCP = new Custom3StateButton();
            this._button_USB = new Custom3StateButton();
            this._panel_MainContainer = new System.Windows.Forms.Panel();
            this._tabs_Conn = new TablessTabControl();
            this._tab_BTH = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._texts_BTH = new GridImageList();
            this._saa_BTH = new SearchAndAdvancedControl();
            this._tab_USB = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this._texts_USB = new GridImageList();
            this._saa_USB = new SearchAndAdvancedControl();
            this._tab_TCP = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this._texts_TCP = new GridImageList();
            this._saa_TCP = new SearchAndAdvancedControl();
            this._tab_COM = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this._texts_COM = new GridImageList();
            this._saa_COM = new SearchAndAdvancedControl();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this._panel_MainContainer.SuspendLayout();
            this._tabs_Conn.SuspendLayout();
            this._tab_BTH.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._tab_USB.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this._tab_TCP.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this._tab_COM.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._panel_MainContainer, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(628, 327);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.Controls.Add(this._button_BTH, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._button_COM, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._button_TCP, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._button_USB, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(622, 49);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // _button_BTH
            // 
            this._button_BTH.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._button_BTH.ButtonImage = Properties.Resources.icon_bth;
            this._button_BTH.ButtonImage_Height = 41;
            this._button_BTH.ButtonImage_Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._button_BTH.ButtonImage_Width = 35;
            this._button_BTH.ButtonText = "?Bluetooth";
            this._button_BTH.ButtonText_FontBold = false;
            this._button_BTH.ButtonText_FontSize = 8.25F;
            this._button_BTH.Color_HoverOver = System.Drawing.Color.Orange;
            this._button_BTH.Color_MainControl = System.Drawing.Color.White;
            this._button_BTH.Dock = System.Windows.Forms.DockStyle.Fill;
            this._button_BTH.IsToggleButton = true;
            this._button_BTH.Location = new System.Drawing.Point(3, 3);
            this._button_BTH.Name = "_button_BTH";
            this._button_BTH.Pressed = false;
            this._button_BTH.Size = new System.Drawing.Size(149, 43);
            this._button_BTH.TabIndex = 6;
            this._button_BTH.Click += new Custom3StateButton.ControlEvent(this._button_BTH_Click);
            // 
            // _button_COM
            // 
            this._button_COM.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._button_COM.ButtonImage = Properties.Resources.icon_com;
            this._button_COM.ButtonImage_Height = 41;
            this._button_COM.ButtonImage_Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._button_COM.ButtonImage_Width = 35;
            this._button_COM.ButtonText = "?Serial Port (Slim-Lumberg)";
            this._button_COM.ButtonText_FontBold = false;
            this._button_COM.ButtonText_FontSize = 8.25F;
            this._button_COM.Color_HoverOver = System.Drawing.Color.Orange;
            this._button_COM.Color_MainControl = System.Drawing.Color.White;
            this._button_COM.Dock = System.Windows.Forms.DockStyle.Fill;
            this._button_COM.IsToggleButton = true;
            this._button_COM.Location = new System.Drawing.Point(468, 3);
            this._button_COM.Name = "_button_COM";
            this._button_COM.Pressed = false;
            this._button_COM.Size = new System.Drawing.Size(151, 43);
            this._button_COM.TabIndex = 6;
            this._button_COM.Click += new Custom3StateButton.ControlEvent(this._button_COM_Click);
            // 
            // _button_TCP
            // 
            this._button_TCP.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._button_TCP.ButtonImage = Properties.Resources.icon_tcp;
            this._button_TCP.ButtonImage_Height = 41;
            this._button_TCP.ButtonImage_Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._button_TCP.ButtonImage_Width = 35;
            this._button_TCP.ButtonText = "?IP Network connection";
            this._button_TCP.ButtonText_FontBold = false;
            this._button_TCP.ButtonText_FontSize = 8.25F;
            this._button_TCP.Color_HoverOver = System.Drawing.Color.Orange;
            this._button_TCP.Color_MainControl = System.Drawing.Color.White;
            this._button_TCP.Dock = System.Windows.Forms.DockStyle.Fill;
            this._button_TCP.IsToggleButton = true;
            this._button_TCP.Location = new System.Drawing.Point(313, 3);
            this._button_TCP.Name = "_button_TCP";
            this._button_TCP.Pressed = false;
            this._button_TCP.Size = new System.Drawing.Size(149, 43);
            this._button_TCP.TabIndex = 6;
            this._button_TCP.Click += new Custom3StateButton.ControlEvent(this._button_TCP_Click);
            // 
            // _button_USB
            // 
            this._button_USB.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._button_USB.ButtonImage = ((System.Drawing.Image)(resources.GetObject("_button_USB.ButtonImage")));
            this._button_USB.ButtonImage_Height = 41;
            this._button_USB.ButtonImage_Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._button_USB.ButtonImage_Width = 35;
            this._button_USB.ButtonText = "?USB Cable";
            this._button_USB.ButtonText_FontBold = false;
            this._button_USB.ButtonText_FontSize = 8.25F;
            this._button_USB.Color_HoverOver = System.Drawing.Color.Orange;
            this._button_USB.Color_MainControl = System.Drawing.Color.White;
            this._button_USB.Dock = System.Windows.Forms.DockStyle.Fill;
            this._button_USB.IsToggleButton = true;
            this._button_USB.Location = new System.Drawing.Point(158, 3);
            this._button_USB.Name = "_button_USB";
            this._button_USB.Pressed = false;
            this._button_USB.Size = new System.Drawing.Size(149, 43);
            this._button_USB.TabIndex = 6;
            this._button_USB.Click += new Custom3StateButton.ControlEvent(this._button_USB_Click);
            // 
            // _panel_MainContainer
            // 
            this._panel_MainContainer.Controls.Add(this._tabs_Conn);
            this._panel_MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel_MainContainer.Location = new System.Drawing.Point(3, 58);
            this._panel_MainContainer.Name = "_panel_MainContainer";
            this._panel_MainContainer.Size = new System.Drawing.Size(622, 266);
            this._panel_MainContainer.TabIndex = 1;
            // 
            // _tabs_Conn
            // 
            this._tabs_Conn.Controls.Add(this._tab_BTH);
            this._tabs_Conn.Controls.Add(this._tab_USB);
            this._tabs_Conn.Controls.Add(this._tab_TCP);
            this._tabs_Conn.Controls.Add(this._tab_COM);
            this._tabs_Conn.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabs_Conn.Location = new System.Drawing.Point(0, 0);
            this._tabs_Conn.Name = "_tabs_Conn";
            this._tabs_Conn.SelectedIndex = 0;
            this._tabs_Conn.Size = new System.Drawing.Size(622, 266);
            this._tabs_Conn.TabIndex = 0;
            // 
            // _tab_BTH
            // 
            this._tab_BTH.BackColor = System.Drawing.Color.White;
            this._tab_BTH.Controls.Add(this.tableLayoutPanel3);
            this._tab_BTH.ForeColor = System.Drawing.Color.Black;
            this._tab_BTH.Location = new System.Drawing.Point(4, 22);
            this._tab_BTH.Name = "_tab_BTH";
            this._tab_BTH.Padding = new System.Windows.Forms.Padding(3);
            this._tab_BTH.Size = new System.Drawing.Size(614, 240);
            this._tab_BTH.TabIndex = 0;
            this._tab_BTH.Text = "BTH";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this._texts_BTH, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._saa_BTH, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(608, 234);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // _texts_BTH
            // 
            this._texts_BTH.Dock = System.Windows.Forms.DockStyle.Fill;
            this._texts_BTH.GridAutoresize = false;
            this._texts_BTH.Location = new System.Drawing.Point(3, 3);
            this._texts_BTH.Name = "_texts_BTH";
            this._texts_BTH.Size = new System.Drawing.Size(602, 23);
            this._texts_BTH.TabIndex = 0;
            // 
            // _saa_BTH
            // 
            this._saa_BTH.ButtonText_Advanced = "?Advanced";
            this._saa_BTH.ButtonText_Connect = "?Connect";
            this._saa_BTH.ButtonText_SearchAgain = "?Search Again";
            this._saa_BTH.ConnectionText = "TEXT_";
            this._saa_BTH.Dock = System.Windows.Forms.DockStyle.Fill;
            this._saa_BTH.Location = new System.Drawing.Point(3, 32);
            this._saa_BTH.MinimumSize = new System.Drawing.Size(350, 90);
            this._saa_BTH.Name = "_saa_BTH";
            this._saa_BTH.Size = new System.Drawing.Size(602, 199);
            this._saa_BTH.TabIndex = 1;
            // 
            // _tab_USB
            // 
            this._tab_USB.BackColor = System.Drawing.Color.White;
            this._tab_USB.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._tab_USB.Controls.Add(this.tableLayoutPanel4);
            this._tab_USB.Location = new System.Drawing.Point(4, 22);
            this._tab_USB.Name = "_tab_USB";
            this._tab_USB.Padding = new System.Windows.Forms.Padding(3);
            this._tab_USB.Size = new System.Drawing.Size(614, 240);
            this._tab_USB.TabIndex = 1;
            this._tab_USB.Text = "USB";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this._texts_USB, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._saa_USB, 0, 1);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(608, 234);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // _texts_USB
            // 
            this._texts_USB.Dock = System.Windows.Forms.DockStyle.Fill;
            this._texts_USB.GridAutoresize = false;
            this._texts_USB.Location = new System.Drawing.Point(3, 3);
            this._texts_USB.Name = "_texts_USB";
            this._texts_USB.Size = new System.Drawing.Size(602, 23);
            this._texts_USB.TabIndex = 0;
            // 
            // _saa_USB
            // 
            this._saa_USB.ButtonText_Advanced = "?Advanced";
            this._saa_USB.ButtonText_Connect = "?Connect";
            this._saa_USB.ButtonText_SearchAgain = "?Search Again";
            this._saa_USB.ConnectionText = "TEXT_";
            this._saa_USB.Dock = System.Windows.Forms.DockStyle.Fill;
            this._saa_USB.Location = new System.Drawing.Point(3, 32);
            this._saa_USB.MinimumSize = new System.Drawing.Size(350, 90);
            this._saa_USB.Name = "_saa_USB";
            this._saa_USB.Size = new System.Drawing.Size(602, 199);
            this._saa_USB.TabIndex = 1;
            // 
            // _tab_TCP
            // 
            this._tab_TCP.AutoScroll = true;
            this._tab_TCP.BackColor = System.Drawing.Color.White;
            this._tab_TCP.Controls.Add(this.tableLayoutPanel5);
            this._tab_TCP.Location = new System.Drawing.Point(4, 22);
            this._tab_TCP.Name = "_tab_TCP";
            this._tab_TCP.Padding = new System.Windows.Forms.Padding(3);
            this._tab_TCP.Size = new System.Drawing.Size(614, 240);
            this._tab_TCP.TabIndex = 2;
            this._tab_TCP.Text = "TCP";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this._texts_TCP, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this._saa_TCP, 0, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(608, 234);
            this.tableLayoutPanel5.TabIndex = 2;
            // 
            // _texts_TCP
            // 
            this._texts_TCP.Dock = System.Windows.Forms.DockStyle.Fill;
            this._texts_TCP.GridAutoresize = true;
            this._texts_TCP.Location = new System.Drawing.Point(3, 3);
            this._texts_TCP.Name = "_texts_TCP";
            this._texts_TCP.Size = new System.Drawing.Size(602, 23);
            this._texts_TCP.TabIndex = 0;
            // 
            // _saa_TCP
            // 
            this._saa_TCP.ButtonText_Advanced = "?Advanced";
            this._saa_TCP.ButtonText_Connect = "?Connect";
            this._saa_TCP.ButtonText_SearchAgain = "?Search Again";
            this._saa_TCP.ConnectionText = "TEXT_";
            this._saa_TCP.Dock = System.Windows.Forms.DockStyle.Fill;
            this._saa_TCP.Location = new System.Drawing.Point(3, 32);
            this._saa_TCP.MinimumSize = new System.Drawing.Size(350, 90);
            this._saa_TCP.Name = "_saa_TCP";
            this._saa_TCP.Size = new System.Drawing.Size(602, 199);
            this._saa_TCP.TabIndex = 1;
            // 
            // _tab_COM
            // 
            this._tab_COM.BackColor = System.Drawing.Color.White;
            this._tab_COM.Controls.Add(this.tableLayoutPanel6);
            this._tab_COM.Location = new System.Drawing.Point(4, 22);
            this._tab_COM.Name = "_tab_COM";
            this._tab_COM.Padding = new System.Windows.Forms.Padding(3);
            this._tab_COM.Size = new System.Drawing.Size(614, 240);
            this._tab_COM.TabIndex = 3;
            this._tab_COM.Text = "COM";
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this._texts_COM, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this._saa_COM, 0, 1);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.Size = new System.Drawing.Size(608, 234);
            this.tableLayoutPanel6.TabIndex = 2;
            // 
            // _texts_COM
            // 
            this._texts_COM.Dock = System.Windows.Forms.DockStyle.Fill;
            this._texts_COM.GridAutoresize = false;
            this._texts_COM.Location = new System.Drawing.Point(3, 3);
            this._texts_COM.Name = "_texts_COM";
            this._texts_COM.Size = new System.Drawing.Size(602, 23);
            this._texts_COM.TabIndex = 0;
            // 
            // _saa_COM
            // 
            this._saa_COM.ButtonText_Advanced = "?Advanced";
            this._saa_COM.ButtonText_Connect = "?Connect";
            this._saa_COM.ButtonText_SearchAgain = "?Search Again";
            this._saa_COM.ConnectionText = "TEXT_";
            this._saa_COM.Dock = System.Windows.Forms.DockStyle.Fill;
            this._saa_COM.Location = new System.Drawing.Point(3, 32);
            this._saa_COM.MinimumSize = new System.Drawing.Size(350, 90);
            this._saa_COM.Name = "_saa_COM";
            this._saa_COM.Size = new System.Drawing.Size(602, 199);
            this._saa_COM.TabIndex = 1;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icon_inf_sm.png");
            // 
            // ConnectionMethodTabSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConnectionMethodTabSelect";
            this.Size = new System.Drawing.Size(628, 327);
            this.Load += new System.EventHandler(this.ConnectionMethodTabSelect_Load_1);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this._panel_MainContainer.ResumeLayout(false);
            this._tabs_Conn.ResumeLayout(false);
            this._tab_BTH.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this._tab_USB.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this._tab_TCP.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this._tab_COM.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
