/*
 * A settings page where the user picks the PC contact source and folder for one device; each
 * choice is written straight into a per-device UserActionConfig.ContactSource. OnLoad wires the
 * combo handlers and then calls RefreshDropdowns, whose binding and selection fire
 * SetContactsFolders. SetContactsFolders caches the provider's ProviderInfo, fills the folder list
 * and starts a status refresh through UpdateProviderStatus. The refresh result arrives in
 * OnProviderStatusRefreshed, which runs its control updates through ThreadUtils.InvokeContextSync.
 * That result sets the authorization group's text and shows the allow or revoke buttons.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Oblenia.Wording;
using Oblenia.Middleware;
using InternalDB.Interfaces;
using Oblenia.Middleware.Contacts;
using Melvinor.Contacts;
using Melvinor.UI;
using Melvinor.Runtime;
using Melvinor.Threading;
using Newtonsoft.Json.Linq;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Settings of PC contact sources
    /// </summary>
    public class ViewSettContactSource : UserControl, ISettingsPage
    {
        /// <summary>
        /// Replaced or cleared each time SetContactsFolders runs, and stays null when the selected
        /// source has no provider info; the status and button handlers all check it for null first.
        /// </summary>
        private ProviderInfo _providerInfo;
        /// <summary>
        /// Static, so the icon is created once and shared by every instance of the page.
        /// </summary>
        private static readonly Image icon = UI.ViewSettings.CreateIcon(@"icon_phb");
        private ZALRIRO.Structs.Device _device;
        /// <summary>
        /// Provider and Folder are written the moment the user changes either combo box; nothing
        /// here batches or defers the save.
        /// </summary>
        private UserActionConfig.ContactSource _cfg;
        private IContainer components;

        private Label _lbstSource;
        private Label _lbstFolder;
        private ComboBox _cbContactSource;
        private GroupBox _gbGeneral;
        private Label _lbstPrompt;
        private TableLayoutPanelEx tableLayoutPanelEx1;
        private TableLayoutPanel _layout;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private ComboBox _cbSourceFolder;
        private GroupBox _gbAuthorization;
        private Label _folderMelvinorLabel;
        private Button _allowAccessButton;
        private Label _additionalInfoLabel;
        private Button _revokeAccessButton;
        private Line3D line3D1;
        private Panel _loadingPanel;
        private Label _refreshingStatusLabel;
        private ProgressBar _loadingProgressBar;
        /// <summary>
        /// The last status seen by OnProviderStatusRefreshed; null until the first callback, which
        /// lets that first result always update the UI.
        /// </summary>
        private ProviderState? _lastProviderStatus = null;
        /// <summary>
        /// Guards the compare-and-store of _lastProviderStatus in OnProviderStatusRefreshed.
        /// </summary>
        private object syncObject = new object();

        /// <summary>
        /// Builds the controls only; _device and _cfg stay null unless the device constructor is
        /// used.
        /// </summary>
        public ViewSettContactSource()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ViewSettContactSource(ZALRIRO.Structs.Device device)
            : this()
        {
            _device = device;
            // The config is keyed by the device serial number, so each device keeps its own source
            // and folder.
            _cfg = new UserActionConfig.ContactSource(_device.SerialNumber);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _lbstSource.Text = CommonWording.UI_F_SET_TCNT_CNT;
            _lbstFolder.Text = CommonWording.UI_F_LBL_FOLDERS;
            _gbGeneral.Text = CommonWording.UI_G_GENERAL;
            _lbstPrompt.Text = CommonWording.UI_F_SET_TCNT_CNTEXP;
            _allowAccessButton.Text = CommonWording.UI_GC_ALLOW_ACCESS;
            _revokeAccessButton.Text = CommonWording.UI_GC_REVOKE_ACCESS;
            _refreshingStatusLabel.Text = CommonWording.UI_G_PLEASE_WAIT;
            _folderMelvinorLabel.Text = CommonWording.UI_GC_GROUP_REMARK;

            // Fixed text, not taken from CommonWording like the other captions.
            _gbAuthorization.Text = "Google";

            _cbContactSource.DisplayMember = Melvinor.UI.Utils.LookUpItemDisplay;
            _cbContactSource.ValueMember = Melvinor.UI.Utils.LookUpItemValue;

            _cbSourceFolder.DisplayMember = Melvinor.UI.Utils.LookUpItemDisplay;
            _cbSourceFolder.ValueMember = Melvinor.UI.Utils.LookUpItemValue;

            // Subscribed before RefreshDropdowns so that the binding and selection done there run
            // SetContactsFolders and fill the folder list.
            _cbContactSource.SelectedIndexChanged += new EventHandler(_cbContactSource_SelectedIndexChanged);
            _cbSourceFolder.SelectedIndexChanged += new EventHandler(_cbSourceFolder_SelectedIndexChanged);

            // RefreshDropdowns can already start a status refresh through SetContactsFolders; this
            // call covers the case where no source gets selected and hides the authorization
            // group.
            RefreshDropdowns();
            UpdateProviderStatus();
        }

        /// <summary>
        /// Refresh combo boxes.
        /// </summary>
        private void RefreshDropdowns()
        {
            // Retrieve the configured provider
            string selectedProvider = _cfg.Provider;
            // A missing provider falls back to the default and is saved straight away.
            if (String.IsNullOrEmpty(selectedProvider))
            {
                selectedProvider = UserActionConfig.ContactSource.DefaultProvider;
                _cfg.Provider = selectedProvider;
            }

            // Retrieve contact sources
            var ccsList = ContactsSourceInfoCollection.Enumerate(true, true);

            // Check if list is empty
            _cbContactSource.Enabled = (ccsList.Count > 0);
            // The folder combo follows the source combo, so both are disabled together when there
            // are no sources.
            _cbSourceFolder.Enabled = _cbContactSource.Enabled;
            if (ccsList.Count == 0)
            {
                // No contact sources available, bind empty list
                _cbContactSource.DataSource = null;
                _cbSourceFolder.DataSource = null;

                return;
            }

            // Attach to contact source dropdown
            string selectedFolder = _cfg.Folder;
            // The saved folder was read before this binding because the binding can select an
            // item, and the resulting SetContactsFolders and folder-combo handler can overwrite
            // _cfg.Folder.
            _cbContactSource.DataSource = Melvinor.UI.Utils.LookUpItems<ContactsSourceInfo>.
                FromRange(ccsList, cs => cs.Name);

            // Select the stored contact source index
            for (int i = 0; i < ccsList.Count; ++i)
            {
                // Matches on Path, the same value SetContactsFolders stores as Provider; with no
                // match the selection is left as the binding set it.
                if (ccsList[i].Path == selectedProvider)
                {
                    // Restores the folder saved before binding so the coming SelectedIndexChanged
                    // finds it. Example: stored source at index 2, binding selected 0 and saved a
                    // folder of source 0; the folder is reset, then index 2 loads its own folder.
                    // When i already equals the index, no event fires and nothing is restored.
                    if (i != _cbContactSource.SelectedIndex)
                        _cfg.Folder = selectedFolder;
                    _cbContactSource.SelectedIndex = i;
                    return;
                }
            }
        }

        void _cbSourceFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null when the folder combo is unbound or has no selection; the config is then left
            // unchanged.
            ContactsFolder selectedFolder = _cbSourceFolder.SelectedValue as ContactsFolder;
            if (selectedFolder == null)
                return;

            ContactsSourceInfo selectedProvider = _cbContactSource.SelectedValue as ContactsSourceInfo;
            if (selectedProvider == null)
                return;

            // ManagerFolderID is the key SetContactsFolders matches against when it restores the
            // selection.
            _cfg.Folder = selectedFolder.ManagerFolderID;
        }

        void _cbContactSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetContactsFolders();
        }

        private void SetProviderInfo(ProviderInfo providerInfo)
        {
            _providerInfo = providerInfo;
        }

        private void ClearProviderInfo()
        {
            _providerInfo = null;
        }

        /// <summary>
        /// Completion callback given to RefreshStatus. _providerInfo is copied to a local once, so
        /// a later ClearProviderInfo cannot null it partway through this method.
        /// </summary>
        private void OnProviderStatusRefreshed(object obj)
        {
            ProviderInfo providerInfo = _providerInfo;
            if (providerInfo == null)
                return;
            bool shouldRefresh = true;
            lock (syncObject)
            {
                if (providerInfo.ProviderStatusChecker != null)
                {
                    // Unchanged, non-null state skips the redraw. Example: Authenticated followed
                    // by Authenticated; the second callback only hides the loading panel.
                    if (_lastProviderStatus == providerInfo.ProviderStatusChecker.State && _lastProviderStatus != null)
                    {
                        shouldRefresh = false;
                    }
                    _lastProviderStatus = providerInfo.ProviderStatusChecker.State;
                }
            }
            // No checker or no change: only the loading panel is hidden.
            if (providerInfo.ProviderStatusChecker == null || !shouldRefresh)
            {
                ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(() =>
                {
                    _loadingPanel.Visible = false;
                }));
                return;
            }
            ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(() =>
            {
                ProviderState status = providerInfo.ProviderStatusChecker.State;
                ChangeAuthenticationButtonsVisible(status);
                string accountName = providerInfo.ProviderStatusChecker.AccountName;

                switch (status)
                {
                    case ProviderState.Authenticated:
                        _additionalInfoLabel.Text = string.Format(CommonWording.UI_GC_CONNECTED_ACCOUNT, accountName);
                        _folderMelvinorLabel.Visible = true;
                        break;
                    case ProviderState.Unauthenticated:
                        _additionalInfoLabel.Text = string.Format(CommonWording.UI_GC_NOT_CONNECTED_MSG);
                        _folderMelvinorLabel.Visible = false;
                        break;
                    // Any state other than the two above also shows a message box, once for each
                    // callback that reports a changed state.
                    default:
                        // error
                        _additionalInfoLabel.Text = CommonWording.UI_GC_CHECK_INTERNET;
                        ObleniaMessageBox.Show(CommonWording.UI_GC_CHECK_INTERNET);
                        break;
                }
                _loadingPanel.Visible = false;
            }));
        }

        /// <summary>
        /// Both buttons share one position, so visibility picks the one that shows; Error shows
        /// both, and any state not listed leaves them as they were.
        /// </summary>
        private void ChangeAuthenticationButtonsVisible(ProviderState state)
        {
            switch (state)
            {
                case ProviderState.Authenticated:
                    _allowAccessButton.Visible = false;
                    _revokeAccessButton.Visible = true;
                    break;
                case ProviderState.Unauthenticated:
                    _allowAccessButton.Visible = true;
                    _revokeAccessButton.Visible = false;
                    break;
                case ProviderState.Error:
                    _allowAccessButton.Visible = true;
                    _revokeAccessButton.Visible = true;
                    break;
            }
        }

		string ISettingsPage.HelpTopic
		{
			get { return "Main_Application-Settings-PC-Contacts_tab.htm"; }
		}

        string ISettingsPage.Label
        {
            get { return CommonWording.UI_F_SET_TCNT_CNT; }
        }

        Image ISettingsPage.Icon
        {
            get { return icon; }
        }

        Control ISettingsPage.Control
        {
            get { return this; }
        }

        public void OnEnter()
        {
            if (null == _device)
                return;
        }

        public void OnLeave()
        {
        }

        /// <summary>
        /// Insert contacts folders into combobox.
        /// </summary>
        private void SetContactsFolders()
        {
            // Clear old group info
            ClearProviderInfo();
            // The cleared provider info means a source without one keeps the authorization group
            // hidden.
            ContactsSourceInfo selectedProvider = _cbContactSource.SelectedValue as ContactsSourceInfo;
            if (selectedProvider == null)
                return;
            _cfg.Provider = selectedProvider.Path;
            string selectFolderId = _cfg.Folder;

            // Create a dummy contact manager and attach it
            PipedContactManager contactManager = _cfg.CreateDummyContactManager(selectedProvider.Path);
            // A manager that is null or reports Exists as false leaves the folder combo unbound.
            if (contactManager != null && contactManager.Exists)
            {
                ProviderInfo providerInfo = contactManager.GetProviderInfo();
                if (providerInfo != null)
                {
                    SetProviderInfo(providerInfo);
                }

                ContactsFolders folders = contactManager.GetFolders();
                // Names longer than 26 characters are cut to 23 plus "...", so a 30-character name
                // is shown as 26 characters.
                _cbSourceFolder.DataSource = Melvinor.UI.Utils.LookUpItems<ContactsFolder>.
                    FromRange(folders, cf => (cf.Name.Length <= 26) ? cf.Name : string.Format("{0}...", cf.Name.Substring(0, 23)));

                // With no saved folder, or none that matches, the combo keeps whatever item the
                // binding selected, and its handler may already have saved that folder.
                if (!String.IsNullOrEmpty(selectFolderId))
                {
                    for (int i = 0; i < folders.Count; ++i)
                    {
                        if (folders[i].ManagerFolderID == selectFolderId)
                        {
                            _cbSourceFolder.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                _cbSourceFolder.DataSource = null;
            }

            UpdateProviderStatus();
        }

        private void UpdateProviderStatus()
        {
            // The group is shown only when the provider has a status checker; the same test gates
            // the refresh.
            _gbAuthorization.Visible = _providerInfo != null && _providerInfo.ProviderStatusChecker != null;
            if (_providerInfo != null && _providerInfo.ProviderStatusChecker != null)
            {
                _loadingPanel.Visible = true;
                // The loading panel stays up until OnProviderStatusRefreshed hides it.
                _providerInfo.ProviderStatusChecker.RefreshStatus(OnProviderStatusRefreshed);
            }
        }

        /// <summary>
        /// Revoke reports back through OnRevoked. The folder list is cleared at once, and a status
        /// refresh is requested right away, before the revoke completes.
        /// </summary>
        private void _revokeAccessButton_Click(object sender, EventArgs e)
        {
            if (this._providerInfo != null && this._providerInfo.Authenticator != null)
            {
                _loadingPanel.Visible = true;
                _providerInfo.Authenticator.Revoke(OnRevoked);
                //clear folders
                _cbSourceFolder.DataSource = null;
            }
            UpdateProviderStatus();
        }

        /// <summary>
        /// Runs the UI work through InvokeContextSync, then hides the panel and asks for a fresh
        /// status after the revoke.
        /// </summary>
        private void OnRevoked()
        {
            ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(() =>
            {
                _loadingPanel.Visible = false;
                UpdateProviderStatus();
            }));
        }

        /// <summary>
        /// Authenticate takes no callback. SetContactsFolders then reloads the provider info and
        /// folders and requests a refresh itself, so the status is requested twice.
        /// </summary>
        private void _allowAccessButton_Click(object sender, EventArgs e)
        {
            if (this._providerInfo != null && this._providerInfo.Authenticator != null)
            {
                _providerInfo.Authenticator.Authenticate();
                SetContactsFolders();
            }
            UpdateProviderStatus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Captions set here start with "?" and are replaced in OnLoad; _additionalInfoLabel
        /// changes only when a status callback arrives. The loading panel starts hidden and fills
        /// the authorization group when shown.
        /// </summary>
        private void InitializeComponent()
        {
            this._gbGeneral = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelEx1 = new Melvinor.UI.TableLayoutPanelEx();
            this._lbstPrompt = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._lbstSource = new System.Windows.Forms.Label();
            this._cbContactSource = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this._cbSourceFolder = new System.Windows.Forms.ComboBox();
            this._lbstFolder = new System.Windows.Forms.Label();
            this._layout = new System.Windows.Forms.TableLayoutPanel();
            this._gbAuthorization = new System.Windows.Forms.GroupBox();
            this._loadingPanel = new System.Windows.Forms.Panel();
            this._refreshingStatusLabel = new System.Windows.Forms.Label();
            this._loadingProgressBar = new System.Windows.Forms.ProgressBar();
            this._revokeAccessButton = new System.Windows.Forms.Button();
            this._allowAccessButton = new System.Windows.Forms.Button();
            this.line3D1 = new Melvinor.UI.Line3D();
            this._folderMelvinorLabel = new System.Windows.Forms.Label();
            this._additionalInfoLabel = new System.Windows.Forms.Label();
            this._gbGeneral.SuspendLayout();
            this.tableLayoutPanelEx1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this._layout.SuspendLayout();
            this._gbAuthorization.SuspendLayout();
            this._loadingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbGeneral
            // 
            this._gbGeneral.AutoSize = true;
            this._gbGeneral.Controls.Add(this.tableLayoutPanelEx1);
            this._gbGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbGeneral.Location = new System.Drawing.Point(3, 3);
            this._gbGeneral.Name = "_gbGeneral";
            this._gbGeneral.Size = new System.Drawing.Size(395, 118);
            this._gbGeneral.TabIndex = 6;
            this._gbGeneral.TabStop = false;
            this._gbGeneral.Text = "?General";
            // 
            // tableLayoutPanelEx1
            // 
            this.tableLayoutPanelEx1.AutoSize = true;
            this.tableLayoutPanelEx1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEx1.ColumnCount = 1;
            this.tableLayoutPanelEx1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEx1.Controls.Add(this._lbstPrompt, 0, 0);
            this.tableLayoutPanelEx1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanelEx1.Controls.Add(this.tableLayoutPanel4, 0, 2);
            this.tableLayoutPanelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEx1.HeightSizingAllowed = true;
            this.tableLayoutPanelEx1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelEx1.Name = "tableLayoutPanelEx1";
            this.tableLayoutPanelEx1.RowCount = 4;
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelEx1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelEx1.Size = new System.Drawing.Size(389, 99);
            this.tableLayoutPanelEx1.TabIndex = 7;
            // 
            // _lbstPrompt
            // 
            this._lbstPrompt.AutoSize = true;
            this._lbstPrompt.Location = new System.Drawing.Point(3, 0);
            this._lbstPrompt.Name = "_lbstPrompt";
            this._lbstPrompt.Size = new System.Drawing.Size(381, 13);
            this._lbstPrompt.TabIndex = 6;
            this._lbstPrompt.Text = "?Please choose one of PC contacts database for synchronization with handset.";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel3.Controls.Add(this._lbstSource, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._cbContactSource, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(383, 27);
            this.tableLayoutPanel3.TabIndex = 8;
            // 
            // _lbstSource
            // 
            this._lbstSource.AutoSize = true;
            this._lbstSource.Location = new System.Drawing.Point(3, 0);
            this._lbstSource.Name = "_lbstSource";
            this._lbstSource.Size = new System.Drawing.Size(87, 13);
            this._lbstSource.TabIndex = 3;
            this._lbstSource.Text = "?Contact Source";
            // 
            // _cbContactSource
            // 
            this._cbContactSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cbContactSource.DropDownHeight = 180;
            this._cbContactSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbContactSource.FormattingEnabled = true;
            this._cbContactSource.IntegralHeight = false;
            this._cbContactSource.Location = new System.Drawing.Point(200, 3);
            this._cbContactSource.Name = "_cbContactSource";
            this._cbContactSource.Size = new System.Drawing.Size(180, 21);
            this._cbContactSource.TabIndex = 5;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel4.Controls.Add(this._cbSourceFolder, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this._lbstFolder, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 49);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(383, 27);
            this.tableLayoutPanel4.TabIndex = 9;
            // 
            // _cbSourceFolder
            // 
            this._cbSourceFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cbSourceFolder.DropDownHeight = 180;
            this._cbSourceFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbSourceFolder.FormattingEnabled = true;
            this._cbSourceFolder.IntegralHeight = false;
            this._cbSourceFolder.Location = new System.Drawing.Point(200, 3);
            this._cbSourceFolder.Name = "_cbSourceFolder";
            this._cbSourceFolder.Size = new System.Drawing.Size(180, 21);
            this._cbSourceFolder.TabIndex = 4;
            // 
            // _lbstFolder
            // 
            this._lbstFolder.AutoSize = true;
            this._lbstFolder.Location = new System.Drawing.Point(3, 0);
            this._lbstFolder.Name = "_lbstFolder";
            this._lbstFolder.Size = new System.Drawing.Size(42, 13);
            this._lbstFolder.TabIndex = 2;
            this._lbstFolder.Text = "?Folder";
            // 
            // _layout
            // 
            this._layout.AutoSize = true;
            this._layout.ColumnCount = 1;
            this._layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layout.Controls.Add(this._gbAuthorization, 0, 1);
            this._layout.Controls.Add(this._gbGeneral, 0, 0);
            this._layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._layout.Location = new System.Drawing.Point(0, 0);
            this._layout.Name = "_layout";
            this._layout.RowCount = 3;
            this._layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._layout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._layout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._layout.Size = new System.Drawing.Size(401, 341);
            this._layout.TabIndex = 7;
            // 
            // _gbAuthorization
            // 
            this._gbAuthorization.AutoSize = true;
            this._gbAuthorization.Controls.Add(this._loadingPanel);
            this._gbAuthorization.Controls.Add(this._revokeAccessButton);
            this._gbAuthorization.Controls.Add(this._allowAccessButton);
            this._gbAuthorization.Controls.Add(this.line3D1);
            this._gbAuthorization.Controls.Add(this._folderMelvinorLabel);
            this._gbAuthorization.Controls.Add(this._additionalInfoLabel);
            this._gbAuthorization.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbAuthorization.Location = new System.Drawing.Point(3, 127);
            this._gbAuthorization.Name = "_gbAuthorization";
            this._gbAuthorization.Size = new System.Drawing.Size(395, 142);
            this._gbAuthorization.TabIndex = 0;
            this._gbAuthorization.TabStop = false;
            this._gbAuthorization.Text = "?Authorization";
            // 
            // _loadingPanel
            // 
            this._loadingPanel.Controls.Add(this._refreshingStatusLabel);
            this._loadingPanel.Controls.Add(this._loadingProgressBar);
            this._loadingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._loadingPanel.Location = new System.Drawing.Point(3, 16);
            this._loadingPanel.Margin = new System.Windows.Forms.Padding(0);
            this._loadingPanel.Name = "_loadingPanel";
            this._loadingPanel.Size = new System.Drawing.Size(389, 123);
            this._loadingPanel.TabIndex = 12;
            this._loadingPanel.Visible = false;
            // 
            // _refreshingStatusLabel
            // 
            this._refreshingStatusLabel.AutoSize = true;
            this._refreshingStatusLabel.Location = new System.Drawing.Point(9, 3);
            this._refreshingStatusLabel.Name = "_refreshingStatusLabel";
            this._refreshingStatusLabel.Size = new System.Drawing.Size(95, 13);
            this._refreshingStatusLabel.TabIndex = 1;
            this._refreshingStatusLabel.Text = "?Refreshing status";
            // 
            // _loadingProgressBar
            // 
            this._loadingProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._loadingProgressBar.Location = new System.Drawing.Point(10, 22);
            this._loadingProgressBar.Margin = new System.Windows.Forms.Padding(0);
            this._loadingProgressBar.Name = "_loadingProgressBar";
            this._loadingProgressBar.Size = new System.Drawing.Size(369, 23);
            this._loadingProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this._loadingProgressBar.TabIndex = 0;
            // 
            // _revokeAccessButton
            // 
            this._revokeAccessButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._revokeAccessButton.Location = new System.Drawing.Point(263, 22);
            this._revokeAccessButton.Name = "_revokeAccessButton";
            this._revokeAccessButton.Size = new System.Drawing.Size(120, 25);
            this._revokeAccessButton.TabIndex = 4;
            this._revokeAccessButton.Text = "?Revoke access";
            this._revokeAccessButton.UseVisualStyleBackColor = true;
            this._revokeAccessButton.Click += new System.EventHandler(this._revokeAccessButton_Click);
            // 
            // _allowAccessButton
            // 
            this._allowAccessButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._allowAccessButton.Location = new System.Drawing.Point(263, 22);
            this._allowAccessButton.Name = "_allowAccessButton";
            this._allowAccessButton.Size = new System.Drawing.Size(120, 25);
            this._allowAccessButton.TabIndex = 6;
            this._allowAccessButton.Text = "?Allow access";
            this._allowAccessButton.UseVisualStyleBackColor = true;
            this._allowAccessButton.Click += new System.EventHandler(this._allowAccessButton_Click);
            // 
            // line3D1
            // 
            this.line3D1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.line3D1.Location = new System.Drawing.Point(12, 62);
            this.line3D1.Margin = new System.Windows.Forms.Padding(7);
            this.line3D1.MinimumSize = new System.Drawing.Size(2, 2);
            this.line3D1.Name = "line3D1";
            this.line3D1.Size = new System.Drawing.Size(369, 2);
            this.line3D1.TabIndex = 8;
            // 
            // _folderMelvinorLabel
            // 
            this._folderMelvinorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._folderMelvinorLabel.Location = new System.Drawing.Point(18, 68);
            this._folderMelvinorLabel.Name = "_folderMelvinorLabel";
            this._folderMelvinorLabel.Size = new System.Drawing.Size(360, 58);
            this._folderMelvinorLabel.TabIndex = 7;
            this._folderMelvinorLabel.Text = "?We created new group “Melvinor” in your Google Contacts. \r\nContacts will be synch" +
    "ronized to selected group. Contacts that you want to synchronize with your Gigas" +
    "et phone add to this group.";
            // 
            // _additionalInfoLabel
            // 
            this._additionalInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._additionalInfoLabel.Location = new System.Drawing.Point(9, 26);
            this._additionalInfoLabel.Name = "_additionalInfoLabel";
            this._additionalInfoLabel.Size = new System.Drawing.Size(250, 36);
            this._additionalInfoLabel.TabIndex = 5;
            this._additionalInfoLabel.Text = "?Computer is connected to Google Account";
            // 
            // ViewSettContactSource
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.Controls.Add(this._layout);
            this.Name = "ViewSettContactSource";
            this.Size = new System.Drawing.Size(401, 341);
            this._gbGeneral.ResumeLayout(false);
            this._gbGeneral.PerformLayout();
            this.tableLayoutPanelEx1.ResumeLayout(false);
            this.tableLayoutPanelEx1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this._layout.ResumeLayout(false);
            this._layout.PerformLayout();
            this._gbAuthorization.ResumeLayout(false);
            this._loadingPanel.ResumeLayout(false);
            this._loadingPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
