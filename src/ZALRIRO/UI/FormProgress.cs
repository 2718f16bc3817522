/*
 * Hosts a ViewProgress in a window that disables its owner while loaded and re-enables it on
 * dispose. Closing is refused until the view finishes or continues. The dialog result is then OK
 * only for a successful finish. It closes itself on success when the setting allows and no warning
 * or error messages were logged.
 */
using System;
using System.Windows.Forms;
using ZALRIRO.UI;
using InternalDB.Interfaces;
using System.Threading;
using Melvinor.Exceptions;
using Melvinor.Devices;
using Melvinor.Diagnostics;
using Melvinor.Threading;

namespace ZALRIRO.UI {
	/// <summary>
	/// To invoke handsetupdate progress window (Show or ShowDialog), you have to define the owner. That
	/// owner will then get disabled. Setting the owner to null is supported for not needing any owner, in this case you
	/// have to enable/disable the owner. The owner may not be null, if you need a FormProgress on top of the owner. 
	/// </summary>
	public partial class FormProgress : ObleniaForm {
		private static Logger log = new Logger("FormProgress");
		private Form _owner;
		public event EventHandler NtOnceShown = delegate { };
		/// <summary>
		/// Raised before the window is asked to close when the view reports an abort.
		/// </summary>
		public EventHandler<EventArgs> NtAbort = delegate { };

		private FormProgress() {
			InitializeComponent();

			// nop close button
			Header.ButtonsRight.Clear();
			ShowInTaskbar = false;
			this.Disposed += new EventHandler(FormProgress_Disposed);
		}

		/// <summary>
		/// Any exception while re-enabling the owner is ignored, so disposal always completes.
		/// </summary>
		void FormProgress_Disposed(object sender, EventArgs e) {
			if( _owner!=null ) {
				try {
					_owner.Enabled = true;
				} catch(Exception) { }
			}
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			if(_owner != null)
				this._owner.Enabled = false;

		}

		/// <summary>
		/// Builds a test window with buttons for the view's cancel, abort and finish paths. A 500
		/// ms timer posts random status and progress values. All of this is queued to the UI
		/// context, and the method returns null at once.
		/// </summary>
		private static Form DevGetDefaultInstance() {
			ThreadUtils.InvokeContextAsync(delegate {
				FormProgress fp = new FormProgress(null, "Testing");
				Form f = new Form();
				var list = new FlowLayoutPanel();
				list.Dock = DockStyle.Fill;
				f.Controls.Add(list);

				var b = new Button();
				b.Text = "Set:NoCLose";
				list.Controls.Add(b);
				list.SetFlowBreak(b, true);
				b.Click += delegate {
					fp.ProgressView.CanCancel = false;
				};

				b = new Button();
				b.Text = "Set:progress + close";
				list.Controls.Add(b);
				list.SetFlowBreak(b, true);
				b.Click += delegate {
					fp.ProgressView.CanCancel = true;
				};

				b = new Button();
				b.Text = "Set:Abort";
				list.Controls.Add(b);
				list.SetFlowBreak(b, true);
				b.Click += delegate {
					((ViewProgress)fp.ProgressView).AbortWork();
				};

				b = new Button();
				b.Text = "OnFinish Succcess";
				list.Controls.Add(b);
				list.SetFlowBreak(b, true);
				b.Click += delegate {
					fp.ProgressView.Progress.OnFinish(FinishResult.Success, UserHelpContext.NONE);
				};

				f.Show();
				fp.Show();

				// simulate progress events
				var ti = new System.Windows.Forms.Timer();
				ti.Interval = 500;
				var rnd = new Random();
				ti.Tick += delegate {
					fp.ProgressView.SetStatus("" + rnd.Next(), MessageType.CONFIRM);
					fp.ProgressView.Progress.OnProgress(rnd.Next() % 100);
				};
				ti.Start();
			});
			return null;
		}

		/// <summary>
		/// NtOnceShown fires only on the first show and is raised asynchronously, so handlers do
		/// not run inside OnShown.
		/// </summary>
		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			if( !shown ) {
				shown = true;
				ThreadUtils.InvokeAsync(delegate {
					NtOnceShown(this, EventArgs.Empty);
				});
			}
		}

		private bool shown = false;

		#region IProgressView Members

		public FormProgress(Form owner, string header)
			: this() {
			this.Text = header;
			_view.NtFinish += new EventHandler<ViewProgress.FinishEventArgs>(_view_NtFinish);
			_view.NtAbort += new EventHandler(_view_NtAbort);
			_view.NtContinue += new EventHandler(_view_NtContinue);
			_view.NtLinkClicked += new EventHandler<LogListView.ClickLinkEventArgs>(_view_NtLinkClicked);
			_owner = owner;
		}


		/// <summary>
		/// Only these two connectivity contexts close the window, recording the reason first; the
		/// close still goes through the _canClose check in OnClosing.
		/// </summary>
		void _view_NtLinkClicked(object sender, LogListView.ClickLinkEventArgs e) {
			switch( e.UserHelpContext ) {
				// close one if exception while connecting
				case UserHelpContext.CONNECTIVITY_CONNECTING_EXCEPTION:
				case UserHelpContext.CONNECTIVITY_BLOCKED_RETRY:
					CloseReasonUserHelpContext = e.UserHelpContext;
					this.Close();
					break;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			// Every close request, including those from abort and link clicks, is cancelled until
			// a finish or continue has set _canClose.
			if( !_canClose ) {
				e.Cancel = true;
				return;
			}

			// use like finish event
			DialogResult = (this._view.FinishResult == FinishResult.Success)
				? DialogResult.OK
				: DialogResult.Cancel;

			base.OnClosing(e);
		}
		/// <summary>
		/// Continue permits closing and closes immediately.
		/// </summary>
		void _view_NtContinue(object sender, EventArgs e) {
			_canClose = true;
			this.Close();
		}

		private void _view_NtAbort(object sender, EventArgs e) {
			NtAbort(this, EventArgs.Empty);
			this.Close();
		}

		bool _canClose;
		/// <summary>
		/// Any finish permits closing, but only a successful one with the setting on and no warning
		/// or error messages closes the window automatically.
		/// </summary>
		void _view_NtFinish(object sender, ViewProgress.FinishEventArgs args) {
			_canClose = true;

			// abort doesnt close the win
			if( args.FinishResult == FinishResult.Success && Properties.Settings.Default.CloseProgressWindowOnSuccess
				&& !_view.HasMessageAnyOf(MessageType.WARNING | MessageType.ERROR)) {
				// Closing is posted to the UI context, so it runs after this handler returns.
				ThreadUtils.InvokeContextAsync(this.CloseSuccess);
			}
		}

		private void CloseSuccess() {
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		public IProgressView ProgressView {
			get { return _view; }
		}
		#endregion
	}
}
