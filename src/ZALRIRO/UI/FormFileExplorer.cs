/*
 * Shows a device's files in an embedded explorer view and passes each toolbar action (refresh,
 * download, upload, paste, delete) to that view, together with the device given to the
 * one-argument constructor. The parameterless constructor leaves that device null. The localized
 * texts are set after InitializeComponent, so they replace the designer's texts. The first listing
 * loads on the first OnShown, and needRefresh keeps it from loading again.
 */
using System;
using System.Windows.Forms;

using Oblenia.Wording;
using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
	public partial class FormFileExplorer : ObleniaFormTT
	{
		Device _device;
		/// <summary>
		/// Cleared on the first OnShown, so the initial listing runs once even if OnShown is raised
		/// again.
		/// </summary>
		bool needRefresh = true;

		public FormFileExplorer()
		{
			InitializeComponent();
			updateWording();
		}

		private void updateWording()
		{
			// Form title
			Text = CommonWording.UI_HE_TITLE;
			// Button text
			_tsbDelete.Text = CommonWording.UI_G_DELETE;
			_tsbPaste.Text = CommonWording.UI_HE_PASTE;
			_tsbRefresh.Text = CommonWording.UI_G_REFRESH;
			_tsbTransferFromDevice.Text = CommonWording.UI_HE_DOWNLOAD;
			_tsbTransferFromPC.Text = CommonWording.UI_HE_UPLOAD_FROM_HS;
		}

		public FormFileExplorer(Device d) : this()
		{
			_device = d;
		}

		public override string HelpTopic
		{
			get
			{
				return "Main_Application-Upload_File.htm";
			}
		}
		
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (needRefresh)
			{
				needRefresh = false;
				// Passes false here, while the Refresh button passes true.
				_view.Update(_device, false);
			}
		}
		
		void _tsbSettings_Click( object sender, EventArgs e )
		{
			// Settings are opened for the view's Device, not for _device.
			using( FormSettings fs = new FormSettings( _view.Device ) )
			{
				fs.Select( typeof( ViewSettPictureConv ) );
				fs.Mark( typeof( ViewSettPictureConv ) );

				fs.ShowDialog( this );
			}
		}

		// Initiated from outside...
		public void StartFilesTransfer(string[] files)
		{
			// Same call as the Upload button, but with a given file list.
			_view.InitializeUploadToDevice(_device, files );
		}

		void _tsbRefresh_Click( object sender, EventArgs e )
		{
			_view.Update( _device, true );
		}

		void _tsbTransferFromDevice_Click( object sender, EventArgs e )
		{
			_view.DownloadSelectedResourcesFromDevice( _device );
		}

		void _tsbTransferFromPC_Click( object sender, EventArgs e )
		{
			_view.InitializeUploadToDevice( _device );
		}

		void _tsbPaste_Click( object sender, EventArgs e )
		{
			_view.PasteFilesToDevice( _device );
		}

		void _tsbDelete_Click( object sender, EventArgs e )
		{
			_view.DeleteSelectedResourcesFromDevice( _device );
		}

		void FormFileExplorer_UA_Back( object sender, EventArgs e )
		{
			Close();
		}

		public void SetCustomMessage(string key, string msg)
		{
			_view.SetCustomMessage(key, msg);
		}
	}
}
