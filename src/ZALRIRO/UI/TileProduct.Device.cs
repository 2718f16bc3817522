/*
 * Builds three list tiles for devices: a wide tile with a device's details and a use button, a
 * compact thumbnail tile with a remove button, status icons and eased movement, and a fixed
 * add-new tile. Each device tile fills its labels from the Device it is given, shows a loading
 * image, and starts its picture fetch on a background delegate so the constructor does not wait
 * for it. Hover styling is recomputed in Invalidated handlers from the base IsMouseOver. Selection
 * and removal are reported through the base RiseItemSelected and RiseItemRemoveRequest calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRIRO;
using Melvinor.UI;
using System.Drawing;
using ZALRIRO.Structs;
using ZALRIRO.UI.Properties;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
	public class TileDeviceShort : TileDevice
	{
		private System.ComponentModel.IContainer components = null;
		private AnimatedPictureBox _pb;
		private EditableLabel _lbName;
		private Label _lbProduct;
		private Button _btnUse;
		private Label _lbSerial;
		private Label _lbFirmware;
		private Label _lbDect;

		#region Properties
		/// <summary>
		/// Shows or hides the use button, which is the only place in this class that calls
		/// RiseItemSelected.
		/// </summary>
		public bool IsUseThisDeviceButtonVisible
		{
			get { return _btnUse.Visible; }
			set { _btnUse.Visible = value; }
		}
		#endregion

		/// <summary>
		/// Only builds the layout, so the labels keep their placeholder texts such as {Caption}.
		/// </summary>
		public TileDeviceShort()
		{
			InitializeComponent();
		}

        public TileDeviceShort(Device dd)
			: base(dd)
		{
			InitializeComponent();
			_lbName.Content = dd.FriendlyName;
            _lbProduct.Text = dd.ProductName;
            _lbFirmware.Text = dd.FirmwareVersion;
            _lbSerial.Text = dd.SerialNumber;
            // A null or empty DectName becomes "", which clears the {DectName} placeholder.
            _lbDect.Text = (string.IsNullOrEmpty(dd.DectName)) ? "" : dd.DectName;
			// Centers the loading image at its natural size in place of the Zoom mode set in
			// InitializeComponent, until FetchPicture gets _pb.
			_pb.Image = Resources.loading;
			_pb.SizeMode = PictureBoxSizeMode.CenterImage;
			// BeginInvoke runs the fetch on a thread-pool thread, so the tile appears at once with
			// the loading image.
			new MethodInvoker(() =>
			{
				Products.FetchPicture(dd, _pb,Products.PictureKind.Compact);
			}).BeginInvoke(null,null);
			// Two tiles for the same product get the same Name, for example "DSV_" + ProductName.
			Name = "DSV_" + dd.ProductName;
            this.Invalidated += delegate 
			{
				// When hovered, the name shows white text on the branding color with a border;
				// otherwise black on white with no border.
				_lbName.BackColor = IsMouseOver ? Branding.c_melvinor : Color.White;
				_lbName.ForeColor = IsMouseOver ? Color.White : Color.Black;
				_lbName.BorderStyle = IsMouseOver ? BorderStyle.FixedSingle : BorderStyle.None;
			};
		}

		private void _btnUse_Click(object sender, EventArgs e)
		{
			RiseItemSelected();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Replaces the "?Use this device" placeholder with the localized text once the control
			// loads.
			_btnUse.Text = CommonWording.UI_F_USEDEVICE;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._pb = new AnimatedPictureBox();
			this._lbName = new EditableLabel();
			this._lbProduct = new Label();
			this._btnUse = new Button();
			this._lbSerial = new Label();
			this._lbFirmware = new Label();
			this._lbDect = new Label();
			((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
			this.SuspendLayout();
			// 
			// _pb
			// 
			this._pb.Location = new Point(13, 14);
			this._pb.Name = "_pb";
			this._pb.Size = new Size(153, 171);
			this._pb.SizeMode = PictureBoxSizeMode.Zoom;
			this._pb.TabIndex = 0;
			this._pb.TabStop = false;
			// 
			// _lbName
			// 
			this._lbName.Content = "{Caption}";
			this._lbName.EditFieldBackgroundColor = SystemColors.Window;
			this._lbName.Font = new Font("Microsoft Sans Serif", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			this._lbName.Location = new Point(198, 14);
			this._lbName.Margin = new Padding(0);
			this._lbName.Name = "_lbName";
			this._lbName.Size = new Size(243, 38);
			this._lbName.TabIndex = 1;
			// 
			// _lbProduct
			// 
			this._lbProduct.AutoSize = true;
			this._lbProduct.Location = new Point(201, 78);
			this._lbProduct.Name = "_lbProduct";
			this._lbProduct.Size = new Size(52, 13);
			this._lbProduct.TabIndex = 2;
			this._lbProduct.Text = "{Product}";
			// 
			// _btnUse
			// 
			this._btnUse.Cursor = Cursors.Hand;
			this._btnUse.Location = new Point(296, 139);
			this._btnUse.Name = "_btnUse";
			this._btnUse.Size = new Size(145, 46);
			this._btnUse.TabIndex = 3;
			this._btnUse.Tag = "";
			this._btnUse.Text = "?Use this device";
			this._btnUse.UseVisualStyleBackColor = true;
			this._btnUse.Click += new EventHandler(this._btnUse_Click);
			// 
			// _lbSerial
			// 
			this._lbSerial.AutoSize = true;
			this._lbSerial.Location = new Point(201, 94);
			this._lbSerial.Name = "_lbSerial";
			this._lbSerial.Size = new Size(41, 13);
			this._lbSerial.TabIndex = 2;
			this._lbSerial.Text = "{Serial}";
			// 
			// _lbFirmware
			// 
			this._lbFirmware.AutoSize = true;
			this._lbFirmware.Location = new Point(201, 110);
			this._lbFirmware.Name = "_lbFirmware";
			this._lbFirmware.Size = new Size(57, 13);
			this._lbFirmware.TabIndex = 2;
			this._lbFirmware.Text = "{Firmware}";
			// 
			// _lbDect
			// 
			this._lbDect.AutoSize = true;
			this._lbDect.Location = new Point(201, 62);
			this._lbDect.Name = "_lbDect";
			this._lbDect.Size = new Size(66, 13);
			this._lbDect.TabIndex = 2;
			this._lbDect.Text = "{DectName}";
			// 
			// TileDeviceShort
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this._btnUse);
			this.Controls.Add(this._lbFirmware);
			this.Controls.Add(this._lbSerial);
			this.Controls.Add(this._lbDect);
			this.Controls.Add(this._lbProduct);
			this.Controls.Add(this._lbName);
			this.Controls.Add(this._pb);
			this.Name = "TileDeviceShort";
			this.Size = new Size(456, 202);
			((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	public class TileDeviceThumb : TileDevice, IFloatingControl
	{
		#region Properties

		/// <summary>
		/// Glyph strings shown in the remove label's symbol font, not as letters.
		/// </summary>
		private const string CHAR_CROSS = "Î";
		private const string CHAR_ADD = "Ç";

		private System.ComponentModel.IContainer components = null;
		private Label _lbCaption;
		private AnimatedPictureBox _pb;
		private ToolTip _tooltip;
		private Label _btnRemove;
		private FlowLayoutPanel _pnIcons;
		
		/// <summary>
		/// Flags for optional parts of the tile; _All sets the low 16 bits, so every flag test on
		/// it passes.
		/// </summary>
		[Flags]
		public enum UiElem
		{
			None	= 0,
			BtnRemove = 1,
			IcoLastUrl = 1<<1,
			_All = 0xFFFF,
		}
		
		public UiElem UiElemConf = UiElem._All;
		
		bool active = true;
		
		/// <summary>
		/// Holds the current and target locations that the IFloatingControl members move between.
		/// </summary>
		SimpleFloat sf = new SimpleFloat( 0.4f );
		
		public bool Active
		{
			get { return active; }
			// Switches the tooltip, hover view and hand cursor together, so an inactive tile looks
			// and acts inert.
			set {
				_tooltip.Active = value;
				base.ChangeViewOnHover = value;
				Cursor = value ? Cursors.Hand : Cursors.Default;
				active = value;
			}
		}

		
		#endregion 

		public TileDeviceThumb()
		{
			InitializeComponent();
		}

        public TileDeviceThumb(Device dd, UiElem uiConf)
			: base(dd)
		{
			InitializeComponent();
			UiElemConf = uiConf;
			// Three fixed replacements shorten the name for the 115-pixel caption, and
			// AutoEllipsis cuts off any text that still overflows.
			_lbCaption.Text = dd.FriendlyName.Replace("SwyxPhone", "Swyx").Replace("COMfortel ","").Replace("PREMIUM", "PREM");
			_pb.Image = Resources.loading;
			_pb.SizeMode = PictureBoxSizeMode.CenterImage;
			new MethodInvoker(()=>
			{
				Products.FetchPicture(dd, _pb, Products.PictureKind.Thumb);
			}).BeginInvoke(null, null);
			Name = "DTV_" + dd.ProductName;
			this.Cursor = Cursors.Hand;
			_btnRemove.Visible = false;
			// mode selects from clrBack; at 0 the hovered remove button uses the first color, a
			// dark red.
			Color [] clrBack = new Color[] { Color.FromArgb(0xC0, 0, 0), Color.FromArgb(0, 0xC0, 0) };
			int mode = 0;
			_btnRemove.Text = CHAR_CROSS;
		
            this.Invalidated += delegate 
			{
              if ((UiElemConf & UiElem.BtnRemove) != UiElem.BtnRemove)
                  return;
											
				_btnRemove.Visible = IsMouseOver;
				_btnRemove.BackColor = IsMouseOver ? clrBack[mode] : Color.White; 
				_btnRemove.ForeColor = IsMouseOver ? Color.White : Color.Black;
				_lbCaption.BackColor = IsMouseOver ? Branding.c_melvinor : Color.White;
				_lbCaption.ForeColor = IsMouseOver ? Color.White : Color.Black;				
			};
			
			Click += delegate(object sender, EventArgs ea)
			{
				// A ClickEventArgs whose Sender is the remove button does not select, so removing
				// never also selects; a plain EventArgs gives null here and selects.
				ClickEventArgs args = ea as ClickEventArgs;
				
				if (args==null || args.Sender != _btnRemove)
				RiseItemSelected();
			};

			
			// Emergency mode is checked first, so at most one firmware icon is added; with an
			// empty serial, && skips the check and even the force flag gives false.
			bool EmergencyMode = dd.LastConnectionState == ConnSt.Emergency || UI.ViewFirmwareUpdate.IndForceEmergency;
			bool UpdateRequired = !string.IsNullOrEmpty(dd.SerialNumber) && (new UserActionConfig.Firmware(dd.SerialNumber).UpdateRequired || UI.ViewFirmwareUpdate.IndForceUpdateReq);
			
			if (EmergencyMode)
			{
				AddIndIcon(new Image[]{ Program.ImageCache["Media/Icons/icon_fwu.png"], Program.ImageCache["Media/Icons/icon_fwue.png"]},  CommonWording.HSUPD_EMERGENCY_MODE_DETECTED );
			} else if (UpdateRequired)
			{
				AddIndIcon(new Image[] { Program.ImageCache["Media/Icons/icon_fwu.png"], Program.ImageCache["Media/Icons/icon_fwua.png"] },
					CommonWording.HSUPD_THIS_HANDSET_CAN_BE_UPDATED);
			}

			// Adds a connection icon by URL protocol; an unknown protocol adds none.
			if ((UiElemConf & UiElem.IcoLastUrl) == UiElem.IcoLastUrl)
			{
				Melvinor.Devices.LinkAddress addr = Melvinor.Devices.LinkAddress.FromString(dd.Url);
				
				switch (addr.Protocol)
				{
					case "oblenia-sp":
						if (Melvinor.IO.MelvinorVirtualPortEnumerator.IsMelvinorPort( addr.Address ) ) 
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_usb.png"], TileProduct.ConnectionTypeTip[TileProduct.ConnectionTypeIcon.USB] as string);}
						else
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_com.png"], TileProduct.ConnectionTypeTip[TileProduct.ConnectionTypeIcon.COM] as string);}
						break;
					case "oblenia-bt":
						string tipTextBT = TileProduct.ConnectionTypeTip[TileProduct.ConnectionTypeIcon.BTH] as string;
						// When pairing is required, the alternate icon is used and the pairing
						// note is added to the tip on a new line.
						if (dd.LastConnectionState == ConnSt.RequireParing ) 
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_bth2.png"], tipTextBT + "\r\n" + CommonWording.UI_DW_DEVICE_REQPAIR);}
						else
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_bth.png"], tipTextBT);}
						break;
					case "oblenia-ip":
						string tipTextTCP = TileProduct.ConnectionTypeTip[TileProduct.ConnectionTypeIcon.TCP] as string;
						if (dd.LastConnectionState == ConnSt.RequireAuth ) 
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_tcp2.png"], tipTextTCP + "\r\n" + CommonWording.UI_DW_DEVICE_REQAUTH);}
						else
							{AddIndIcon( Program.ImageCache["Media/Icons/icon_tcp.png"], tipTextTCP);}
						break;
				}
			}


			//			tooltip text
			string ttt = CommonWording.UI_F_CLICK2USE_TT;		 				
			// The click hint is set on the picture, caption and tile; the remove button gets its
			// own tip.
			_tooltip.SetToolTip(_pb, ttt );
			_tooltip.SetToolTip(_lbCaption, ttt );			
			_tooltip.SetToolTip(this, ttt );
			_tooltip.SetToolTip(_btnRemove, CommonWording.UI_G_REMOVE);
					
		}


		/// <summary>
		/// Makes each image a 24x24 thumbnail, sizes the panel to them and shows the last one. With
		/// two images, the 500 ms timer shows icons[0], then icons[1], then wraps through cnt %
		/// Count. _pnIcons flows right to left, so the first icon added sits rightmost.
		/// </summary>
		private Control AddIndIcon(Image[] imgs, string desc )
		{
			Panel pn = new Panel();

			var icons = new System.Collections.Generic.List<Image>();

			foreach (var img in imgs) {
				var icon = img.GetThumbnailImage(24, 24, null, System.IntPtr.Zero);		
				icons.Add( icon );
				img.Dispose();
								
				pn.Size = icon.Size;
				pn.BackgroundImage = icon;
			}

			
			if (icons.Count > 1) {
				int cnt = 0;
				Animate.Interval(500, ()=>
				{
					pn.BackgroundImage = icons[cnt];
					cnt = (cnt + 1)%icons.Count;
					}, pn);				
			}

			
			
			_tooltip.SetToolTip(pn, desc );
					
			_pnIcons.Controls.Add(pn);
						
			return pn;
		}

		private Control AddIndIcon(Image img, string desc )
		{
			// Wraps one image in an array; with a count of 1, no animation starts.
			return AddIndIcon(new Image[]{img}, desc);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Location and target both start at the current position, so registering causes no
			// first movement.
			sf.Location = Location;
			sf.Target = Location;
			ControlFloatingManager.Instance.Register(this);
		}

		Point IFloatingControl.Target
		{
			set 
			{
				// If the floating manager is disabled, the tile jumps straight to the target
				// through a single UpdatePosition(0).
				sf.Target = value;
				if (!ControlFloatingManager.Instance.Enabled)
				{
					sf.Location = value;
					((IFloatingControl)this).UpdatePosition(0);
				}
			}
	    }

		void IFloatingControl.UpdatePosition(float dt)
		{
			// dt is not used: sf.Update advances the position and Location copies the result.
			sf.Update();
			Location = sf.Location;
		}


		private void _btnRemove_Click(object sender, EventArgs e)
		{
			RiseItemRemoveRequest();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._lbCaption = new Label();
			this._tooltip = new ToolTip(this.components);
			this._btnRemove = new Label();
			this._pb = new AnimatedPictureBox();
			this._pnIcons = new FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this._pb)).BeginInit();
			this.SuspendLayout();
			// 
			// _lbCaption
			// 
			this._lbCaption.Anchor = AnchorStyles.None;
			this._lbCaption.AutoEllipsis = true;
			this._lbCaption.BackColor = Color.White;
			this._lbCaption.BorderStyle = BorderStyle.FixedSingle;
			this._lbCaption.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
			this._lbCaption.Location = new Point(4, 77);
			this._lbCaption.Margin = new Padding(0);
			this._lbCaption.Name = "_lbCaption";
			this._lbCaption.Size = new Size(115, 29);
			this._lbCaption.TabIndex = 4;
			this._lbCaption.Text = "{Caption}";
			this._lbCaption.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// _tooltip
			// 
			this._tooltip.AutoPopDelay = 5000;
			this._tooltip.InitialDelay = 100;
			this._tooltip.ReshowDelay = 100;
			// 
			// _btnRemove
			// 
			this._btnRemove.BackColor = Color.White;
			this._btnRemove.BorderStyle = BorderStyle.FixedSingle;
			this._btnRemove.Cursor = Cursors.Hand;
			this._btnRemove.FlatStyle = FlatStyle.Flat;
			this._btnRemove.Font = new Font("Wingdings 2", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
			this._btnRemove.ForeColor = Color.Black;
			this._btnRemove.Location = new Point(5, 5);
			this._btnRemove.Margin = new Padding(0);
			this._btnRemove.Name = "_btnRemove";
			this._btnRemove.Size = new Size(20, 20);
			this._btnRemove.TabIndex = 5;
			this._btnRemove.Text = "Î";
			this._btnRemove.TextAlign = ContentAlignment.MiddleCenter;
			this._btnRemove.Click += new EventHandler(this._btnRemove_Click);
			// 
			// _pb
			// 
			this._pb.Location = new Point(5, 5);
			this._pb.Name = "_pb";
			this._pb.Size = new Size(70, 70);
			this._pb.SizeMode = PictureBoxSizeMode.Zoom;
			this._pb.TabIndex = 3;
			this._pb.TabStop = false;
			// 
			// _pnIcons
			// 
			this._pnIcons.Anchor = AnchorStyles.None;
			this._pnIcons.BackColor = Color.Transparent;
			this._pnIcons.FlowDirection = FlowDirection.RightToLeft;
			this._pnIcons.Location = new Point(78, 5);
			this._pnIcons.Margin = new Padding(0);
			this._pnIcons.Name = "_pnIcons";
			this._pnIcons.Size = new Size(41, 101);
			this._pnIcons.TabIndex = 6;
			// 
			// TileDeviceThumb
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this._lbCaption);
			this.Controls.Add(this._pnIcons);
			this.Controls.Add(this._btnRemove);
			this.Controls.Add(this._pb);
			this.Name = "TileDeviceThumb";
			this.Size = new Size(123, 110);
			((System.ComponentModel.ISupportInitialize)(this._pb)).EndInit();
			this.ResumeLayout(false);
		}

	}
	    
	/// <summary>
	/// Add-new tile, the same 123x110 size as the thumbnail, where a click anywhere selects it.
	/// </summary>
	public class TileDeviceThumbNew : TileItem
	{
		private System.ComponentModel.IContainer components = null;
		private Label _lb;
		private ToolTip _tooltip;

		public TileDeviceThumbNew()
		{
			InitializeComponent();
			Cursor = Cursors.Hand;
			Click += delegate { RiseItemSelected(); };
			
			this.Invalidated += delegate 
			{
				// Hover shows the branding color behind the label; otherwise it is transparent, so
				// the silver FillColor shows through.
				_lb.BackColor = IsMouseOver ? Branding.c_melvinor : Color.Transparent;
				_lb.BorderStyle = IsMouseOver ? BorderStyle.FixedSingle : BorderStyle.None;
			};
			
			string tipText = CommonWording.UI_F_PROFILES_ADDNEW_TT;
			_tooltip.SetToolTip(_lb, tipText );
			_tooltip.SetToolTip(this, tipText );
			
			_lb.Text = CommonWording.UI_F_PROFILES_ADD;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._lb = new Label();
			this._tooltip = new ToolTip(this.components);
			this.SuspendLayout();
			// 
			// _lb
			// 
			this._lb.BackColor = Color.Transparent;
			this._lb.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			this._lb.ForeColor = Color.White;
			this._lb.Location = new Point(3, 35);
			this._lb.Name = "_lb";
			this._lb.Size = new Size(117, 40);
			this._lb.TabIndex = 0;
			this._lb.Text = "?Add";
			this._lb.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _tooltip
			// 
			this._tooltip.AutoPopDelay = 5000;
			this._tooltip.InitialDelay = 100;
			this._tooltip.ReshowDelay = 100;
			// 
			// TileDeviceThumbNew
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this._lb);
			this.FillColor = Color.Silver;
			this.Name = "TileDeviceThumbNew";
			this.Size = new Size(123, 110);
			this.ResumeLayout(false);
		}
	}
}
