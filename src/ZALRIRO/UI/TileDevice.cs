/*
 * Shows one Device as a tile, with a debug context menu whose three items act on that device. Each
 * handler parses the device's Url into a LinkAddress. Test Connection opens a link, disposes it at
 * once and reports success or the exception message. The pair and auth items open their dialog
 * only when the address protocol matches, and call the overridable UpdateView hook after the
 * dialog returns OK.
 */
using System;
using System.Windows.Forms;
using Melvinor.UI;

namespace ZALRIRO.UI
{
    public class TileDevice : TileItem
    {
        /// <summary>
        /// Null when the parameterless constructor is used; every menu handler reads its Url, so
        /// the tile must be built with a device.
        /// </summary>
        protected ZALRIRO.Structs.Device _device;
        public  ZALRIRO.Structs.Device Device { get { return _device; } }

        public TileDevice() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this(), so the menu is built before the device is stored.
        /// </summary>
        public TileDevice(ZALRIRO.Structs.Device dd) : this()
        {
            _device = dd;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set on load, so the menu draws with the Melvinor renderer rather than the default.
            this._cmDebugTest.Renderer = new Melvinor.UI.MelvinorToolStripRenderer();
        }

        private System.Windows.Forms.ContextMenuStrip _cmDebugTest;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem _miTestConnection;
        private System.Windows.Forms.ToolStripMenuItem _miPerfBthPair;
        private System.Windows.Forms.ToolStripMenuItem _miPerfTcpAuth;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._cmDebugTest = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._miTestConnection = new System.Windows.Forms.ToolStripMenuItem();
            this._miPerfBthPair = new System.Windows.Forms.ToolStripMenuItem();
            this._miPerfTcpAuth = new System.Windows.Forms.ToolStripMenuItem();
            this._cmDebugTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cm
            // 
            this._cmDebugTest.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._miTestConnection,
            this._miPerfBthPair,
            this._miPerfTcpAuth});
            this._cmDebugTest.Name = "_cm";
            this._cmDebugTest.Size = new System.Drawing.Size(179, 92);
            // 
            // _miTestConnection
            // 
            this._miTestConnection.Name = "_miTestConnection";
            this._miTestConnection.Size = new System.Drawing.Size(178, 22);
            this._miTestConnection.Text = "$Test Connection";
            this._miTestConnection.Click += new System.EventHandler(this._miTestConnection_Click);
            // 
            // _miPerfBthPair
            // 
            this._miPerfBthPair.Name = "_miPerfBthPair";
            this._miPerfBthPair.Size = new System.Drawing.Size(178, 22);
            this._miPerfBthPair.Text = "$Perform BthPair...";
            this._miPerfBthPair.Click += new System.EventHandler(this._miPerfBthPair_Click);
            // 
            // _miPerfTcpAuth
            // 
            this._miPerfTcpAuth.Name = "_miPerfTcpAuth";
            this._miPerfTcpAuth.Size = new System.Drawing.Size(178, 22);
            this._miPerfTcpAuth.Text = "$Perform TcpAuth...";
            this._miPerfTcpAuth.Click += new System.EventHandler(this._miPerfTcpAuth_Click);
            // 
            // TileDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "TileDevice";
            this.Size = new System.Drawing.Size(148, 148);
            this._cmDebugTest.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Empty hook that subclasses override; it runs after a pair or auth dialog closes with OK.
        /// </summary>
        public virtual void UpdateView() {
        }

        private void _miTestConnection_Click(object sender, EventArgs ea)
        {
            var fa = this.FindForm();

            var rawAdr = Melvinor.Devices.LinkAddress.FromString(_device.Url);
            // The parsed address is turned back into a string to pick the link provider.
            var dl = Melvinor.Devices.LinkProvider.Create(rawAdr.ToString());
            try
            {
              // Success means only that CreateLink returned without throwing; the link is disposed
              // as soon as the message box closes.
              using(dl.CreateLink())
              {
                ObleniaMessageBox.Show(fa, "Connection OK!", "Info"
                         , ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Information);
              }
            }
            catch(Exception ex)
            {
              // The exception message is appended after a line break so the user sees why the link
              // failed.
              MessageBox.Show(fa, "Connection Failed!\r\nException: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void _miPerfBthPair_Click(object sender, EventArgs e)
        {
          var fa = this.FindForm();
          var rawAdr = Melvinor.Devices.LinkAddress.FromString(_device.Url);
          // Exact, case-sensitive match; any other protocol falls through to the warning.
          if (rawAdr.Protocol == "oblenia-bt")
          {
            using (FormBthPair fo = new FormBthPair(_device))
            {
              // The using block disposes the dialog whether or not it returns OK.
              if (fo.ShowDialog(fa) == DialogResult.OK)
              {
                this.UpdateView();
              }
            }
          } else {
            ObleniaMessageBox.Show(fa, "Not a Bth Device!", "Ups?!", ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning);
          }
        }

        private void _miPerfTcpAuth_Click(object sender, EventArgs e)
        {
          var fa = this.FindForm();
          var rawAdr = Melvinor.Devices.LinkAddress.FromString(_device.Url);
          if (rawAdr.Protocol == "oblenia-ip")
          {
            using (FormTcpAuth fo = new FormTcpAuth(_device))
            {
              if (fo.ShowDialog(fa) == DialogResult.OK)
              {
                this.UpdateView();
              }
            }
          } else {
            ObleniaMessageBox.Show(fa, "Not a Tcp Device!", "Ups?!", ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning);
          }
        }
    }
}
