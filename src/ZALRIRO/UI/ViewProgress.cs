/*
 * Shows the progress of a background operation as a status line, a progress bar, a Stop/Close
 * button and a log list of messages. Worker code reports through OnMessage, OnProgress, SetStatus,
 * OnContactTransfer and OnFinish, which may be called from another thread, so UI updates are
 * marshalled through InvokeRequired or ThreadUtils.InvokeContextSync. _pnProgress switches between
 * three pages: working with Stop, working without Stop, and aborting. Messages are tracked in two
 * ways: their types are OR-ed into one set of flags, and the most severe one is kept in
 * _mostImportant. OnFinish swaps Stop for Close and raises NtFinish; Close raises NtContinue and
 * Stop raises NtAbort.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using InternalDB.Interfaces;
using Melvinor.Threading;
using static InternalDB.Contact;
using Microsoft.Win32;
using Melvinor.UI;
using System.Windows.Forms.VisualStyles;
using System.Threading;


using InternalDB;

using Oblenia.Wording;
using Melvinor;
using Oblenia.Outlook;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
	public class ViewProgress : UserControl, IProgressNotification, IProgressView
	{
		#region Public things
		/// <summary>
		/// Each event starts with an empty delegate, so it can be raised without a null check.
		/// </summary>
		public event EventHandler<FinishEventArgs> NtFinish = delegate { };
		public event EventHandler NtAbort = delegate { };
		public event EventHandler NtContinue = delegate { };
		/// <summary>
		/// обход маркирования прогресса при операциях
		/// </summary>
		public bool IgnoreMarqueeInProgress
		{
			// Reads false and ignores writes while the working bar does not exist.
			get { return _progressWorking != null && _progressWorking.IgnoreMarquee; }
			set { if (_progressWorking != null) _progressWorking.IgnoreMarquee = value; }
		}
		public class FinishEventArgs : EventArgs
		{
			public readonly FinishResult FinishResult;
			public readonly UserHelpContext UserHelpContext;
			public FinishEventArgs(FinishResult result, UserHelpContext context)
			{
				FinishResult = result;
				UserHelpContext = context;
			}
		}
		#endregion
		/// <summary>
		/// Fixed key that OnTransfer passes to UpdateDetail, so repeated contact counts update one
		/// log row instead of adding new ones.
		/// </summary>
		private const string CONTACT_TRANSFER_MSG_KEY = "{6FC15A96-AC08-4094-A440-78DE4B23B1E9}";
		/// <summary>
		/// Bitwise OR of every message type passed to OnMessage; HasMessageAnyOf treats Internal as
		/// the empty set.
		/// </summary>
		private MessageType _passedMessageType = MessageType.Internal;
		static readonly Color[] BackColors = new Color[] { Color.FromArgb(0xF0F0F0), Color.FromArgb(0xF8F8F8) };
		static readonly Color Marker = Color.FromArgb(0xF0F0A0);
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public bool CanCancel
		{
			get
			{
				return _canCancel;
			}
			// Once the aborting page is shown it stays; otherwise the value picks the page with or
			// without the Stop button.
			set
			{
				_canCancel = value;
				ThreadUtils.InvokeContextSync(delegate()
				{
					if (_pnProgress.SelectedPage == _siAborting.Name)
						return;
					if (_canCancel)
						_pnProgress.SelectPage(_siWorking);
					else
						_pnProgress.SelectPage(_siWorkingNoStop);
				});
			}
		}
		private bool _canCancel = true;
		/// <summary>
		/// Severity-ranked message kept by SetLastMajorMessageType and returned by
		/// GetMostImportantMessage.
		/// </summary>
		private ProgressMessageContainer _mostImportant = new ProgressMessageContainer(string.Empty, MessageType.Internal, UserHelpContext.None);
		public FinishResult FinishResult = FinishResult.Unknown;

		#region On Load
		/// <summary>
		/// Icons are keyed by MessageType name, which is how ImageFromMessageType finds them; the
		/// first image has no key, and Internal has no keyed icon.
		/// </summary>
		public ViewProgress()
		{
			InitializeComponent();
			SettingsSupport.Bind(Properties.Settings.Enum.CloseProgressWindowOnSuccess, _cbCloseOnFinish);
			_detailsIcons.Images.Add(Resources.details_ico_nothing);
			_detailsIcons.Images.Add(MessageType.Info.ToString(), Resources.detail_ico_info);
			_detailsIcons.Images.Add(MessageType.Warning.ToString(), Resources.detail_ico_warning);
			_detailsIcons.Images.Add(MessageType.Error.ToString(), Resources.detail_ico_error);
			_detailsIcons.Images.Add(MessageType.Success.ToString(), Resources.detail_ico_ok);
			// Both status lines share one click handler, because either can be the visible one
			// depending on the page.
			_statusDetails.NtLinkClick += new EventHandler<StatusLink.LinkEventArgs>(_statusDetails_NtLinkClick);
			_statusDetails2.NtLinkClick += new EventHandler<StatusLink.LinkEventArgs>(_statusDetails_NtLinkClick);
			_logDetails.NtLinkClicked += new EventHandler<LogListView.ClickLinkEventArgs>(_logDetails_NtLinkClicked);
			_pnProgress.SelectPage(_siWorking);
		}
		#endregion
		#region Support things
		public event EventHandler<LogListView.ClickLinkEventArgs> NtLinkClicked = delegate { };
		private void _logDetails_NtLinkClicked(object sender, LogListView.ClickLinkEventArgs e)
		{
			NtLinkClicked(sender, e);
		}

		private void _statusDetails_NtLinkClick(object sender, StatusLink.LinkEventArgs e)
		{
			// UserData carries the help context that SetStatus passed to SetLink; a missing value
			// means None.
			var uhc = e.UserData == null ? UserHelpContext.None : (UserHelpContext)e.UserData;
			_logDetails.HandleClickHint(uhc);
		}
		#region Support things
		/// <summary>
		/// Only Success and Fail get their own types; Unknown, Cancel, Partial and unlisted values
		/// all map to Warning.
		/// </summary>
		public static MessageType FinishResultToMessageType(FinishResult result)
		{
			switch (result)
			{
				case FinishResult.Unknown:
					return MessageType.Warning;
				case FinishResult.Success:
					return MessageType.Success;
				case FinishResult.Fail:
					return MessageType.Error;
				case FinishResult.Cancel:
				case FinishResult.Partial:
					return MessageType.Warning;
				default:
					return MessageType.Warning;
			}
		}
		public Image ImageFromMessageType(MessageType mt)
		{
			return this._detailsIcons.Images[mt.ToString()];
		}
		/// <summary>
		/// Applies localized captions, starts with the Stop button shown and hides the "see more"
		/// link.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (this.DesignMode)
				FillWithExample();
			this._cbCloseOnFinish.Text = CommonWording.UI_G_CLOSEONSUCCESS;
			this._pnBtns.SelectPage(_siStop);
			this._btnClose.Text = CommonWording.UI_G_CLOSE;
			this._btnStop.Text = CommonWording.UI_G_STOP;
			this._lnMore.Text = CommonWording.UI_MW_SEEMORE;
			this._lbPleaseWait.Text = CommonWording.UI_G_CANCELING_PLEASE_WAIT;
			this._lnMore.Visible = false;
		}
		#endregion
		#region IProgressNotification Members
		public void FillWithExample()
		{
			IProgressNotification progr = (IProgressNotification)this;
			progr.OnMessage("Information line", MessageType.Info, UserHelpContext.None);
			progr.OnMessage("Warning message!", MessageType.Warning, UserHelpContext.None);
			progr.OnMessage("Error occurs!", MessageType.Error, UserHelpContext.None);
			progr.OnMessage("Link is here", MessageType.Warning, UserHelpContext.TSPMissed);
		}

		public void SetStatus(string message)
		{
			SetStatus(message, MessageType.Info, UserHelpContext.None);
		}
		public void SetStatus(string message, MessageType mt)
		{
			SetStatus(message, mt, UserHelpContext.None);
		}
		/// <summary>
		/// Calls made before the handle exists are dropped. Calls from other threads re-enter this
		/// method on the UI thread. A context other than None turns the status into a clickable
		/// link. Both status lines are set, so switching pages keeps the text.
		/// </summary>
		public void SetStatus(string message, MessageType mt, UserHelpContext uhc)
		{
			if (!Created)
				return;
			if (InvokeRequired)
			{
				ThreadUtils.VoidDelegate _one = null;
				ThreadUtils.InvokeContextSync(_one = new ThreadUtils.VoidDelegate(delegate()
				{
					SetStatus(message, mt, uhc);
				}));
			}
			else
			{
				if (uhc != UserHelpContext.None)
				{
					_statusDetails.SetLink(message, ImageFromMessageType(mt), uhc);
					_statusDetails2.SetLink(message, ImageFromMessageType(mt), uhc);
				}
				else
				{
					_statusDetails.SetLabel(message, ImageFromMessageType(mt));
					_statusDetails2.SetLabel(message, ImageFromMessageType(mt));
				}
			}
		}

		public ProgressMessageContainer GetMostImportantMessage()
		{
			return _mostImportant;
		}

		/// <summary>
		/// Ranks by severity. An Error always replaces the message, so the last error wins. A
		/// Warning replaces anything but an Error. Success replaces only Success or Info, and Info
		/// replaces only Internal or Info. Example: Info, then Warning, then Success leaves the
		/// Warning. Internal and other types are never stored.
		/// </summary>
		private void SetLastMajorMessageType(string Message, MessageType mt, UserHelpContext UHC)
		{
			if( _mostImportant == null)
				_mostImportant = new ProgressMessageContainer(string.Empty, MessageType.Internal, UserHelpContext.None);
			switch (mt)
			{
				case MessageType.Error:
					_mostImportant.MessageType = mt;
					_mostImportant.Message = Message;
					_mostImportant.UHC = UHC;
					break;
				case MessageType.Warning:
					if( _mostImportant.MessageType != MessageType.Error)
					{
						_mostImportant.MessageType = mt;
						_mostImportant.Message = Message;
						_mostImportant.UHC = UHC;
					}
					break;
				case MessageType.Success:
					if (_mostImportant.MessageType == MessageType.Success || _mostImportant.MessageType == MessageType.Info )
					{
						_mostImportant.MessageType = mt;
						_mostImportant.Message = Message;
						_mostImportant.UHC = UHC;
					}
					break;
				case MessageType.Info:
					if (_mostImportant.MessageType == MessageType.Internal || _mostImportant.MessageType == MessageType.Info)
					{
						_mostImportant.MessageType = mt;
						_mostImportant.Message = Message;
						_mostImportant.UHC = UHC;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Example: after Info and Warning, a query for Error is true only if the Error flag
		/// overlaps those bits.
		/// </summary>
		public bool HasMessageAnyOf( MessageType mt)
		{
			return (_passedMessageType & mt) != MessageType.Internal;
		}

		public void OnMessage(string message, MessageType type, UserHelpContext context)
		{
			// The type is recorded before the Created check, so messages sent before the handle
			// exists still count for HasMessageAnyOf.
			_passedMessageType |= type;
			if (!Created)
				return;
			SetLastMajorMessageType(message, type, context);
			if (InvokeRequired)
			{

				ThreadUtils.VoidDelegate _one = null;
				ThreadUtils.InvokeContextSync(_one = new ThreadUtils.VoidDelegate(delegate()
				{
					OnMessage(message, type, context);
				}));
			}
			else
			{
				_logDetails.ReportDetail(message, type, context);
			}
		}

		public void OnProgress(float percent)
		{
			if (!Created)
				return;
			if (InvokeRequired)
			{
				ThreadUtils.VoidDelegate _one = null;
				ThreadUtils.InvokeContextSync(_one = new ThreadUtils.VoidDelegate(delegate()
				{
					OnProgress(percent);
				}));
			}
			else
			{
				// Clamped to 0..100 and then truncated: 123.7 gives 100, -5 gives 0, 42.9 gives
				// 42. Both bars are set so either page shows the same value.
				percent = Math.Max(0, Math.Min(percent, 100));
				_progressWorking.Value = (int)percent;
				_progressWorkingNoStop.Value = (int)percent;
			}
		}   

		/// <summary>
		/// A Success that carries a help context is downgraded to Partial with a Warning hint.
		/// Unknown leaves the type as Info with no hint, so the status text stays unchanged.
		/// </summary>
		public void OnFinish(FinishResult result, UserHelpContext context)
		{

			MessageType mt = MessageType.Info;
			UserHint hint = null;
			switch (result)
			{
				case FinishResult.Success:
					// apply context too
					if (context != UserHelpContext.None)
					{
						result = FinishResult.Partial;
						mt = MessageType.Warning;
						hint = UserHints.GetHint(context);
					}
					break;
				case FinishResult.Partial:
					mt = MessageType.Warning;
					hint = UserHints.GetHint(context);
					break;
				case FinishResult.Fail:
					mt = MessageType.Error;
					hint = UserHints.GetHint(context);
					break;
				case FinishResult.Cancel:
					mt = MessageType.Warning;
					hint = UserHints.GetHint(context);
					break;
			}
			if (hint != null)
				SetStatus(hint.Message, mt, context);
			// Switches to the working page before CanCancel is set, so its setter keeps that page,
			// then shows Close and disables the bar.
			ThreadUtils.InvokeContextSync(delegate()
			{
				this._pnProgress.SelectPage(_siWorking);
				this._pnBtns.SelectPage(this._siClose);
				CanCancel = true;
				this._progressWorking.Enabled = false;
			});

			// Any context other than None makes the reported result Partial; with None the result
			// from the switch above is used.
			FinishResult = (context == UserHelpContext.None) ? result : FinishResult.Partial;
			NtFinish(this, new FinishEventArgs(FinishResult, context));
		}

		/// <summary>
		/// Operation values not listed produce no update. DeleteAll shows a bare count such as
		/// "3/10".
		/// </summary>
		public void OnContactTransfer(int current, int total, ContactOperationType operation)
		{
			string msg = "";

			switch (operation)
			{
				case ContactOperationType.Read:
				case ContactOperationType.Write:
				case ContactOperationType.Add:
				case ContactOperationType.Update:
				case ContactOperationType.Delete:
					msg = string.Format(CommonWording.UI_SYNC_CONTACTS, current, total);
					OnTransfer(CONTACT_TRANSFER_MSG_KEY, msg, MessageType.Info);
					break;

				case ContactOperationType.DeleteAll:
					msg = string.Format("{0}/{1}", current, total);
					OnTransfer(CONTACT_TRANSFER_MSG_KEY, msg, MessageType.Info);
					break;
			}
		}

		/// <summary>
		/// o identifies the log row to update in place, and both status lines show the same text.
		/// </summary>
		private void OnTransfer(object o, string msg, MessageType type)
		{
			ThreadUtils.InvokeContextSync(delegate()
				{
					_statusDetails.SetLabel(msg, ImageFromMessageType(type));
					_statusDetails2.SetLabel(msg, ImageFromMessageType(type));
					_logDetails.UpdateDetail(o, msg, type);
				}
				);
		}

		#endregion
		#endregion

		private void _btnClose_Click(object sender, EventArgs e)
		{
			// Only notifies listeners; closing the view is up to the handler.
			NtContinue(this, EventArgs.Empty); // continue
		}
		private void _btnStop_Click(object sender, EventArgs e)
		{
			// The click is ignored while cancelling is disabled.
			if (_canCancel)
				AbortWork();
		}
		/// <summary>
		/// The aborting page is selected first so a later CanCancel change will not switch away
		/// from it.
		/// </summary>
		public void AbortWork()
		{
			_pnProgress.SelectPage(_siAborting);
			NtAbort(this, EventArgs.Empty);
		}
		public IProgressNotification Progress
		{
			get
			{
				return this;
			}
		}
        /// <summary>
        /// Inverted: allowing marquee clears the ignore flag.
        /// </summary>
        public void SetProgressBarCanGoMarquee(bool Enabled)
        {
            IgnoreMarqueeInProgress = !Enabled;
        }

		private class LinkColor
		{
			public static readonly Color Normal = Color.DarkBlue;
			public static readonly Color Active = Color.Red;
		}

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;
		private StatusLink _statusDetails;
		private SmartProgressBar _progressWorking;
		private Button _btnStop;
		private LinkLabel _lnMore;
		private Panel _pnTop;
		private Panel _pnBottom;
		private CheckBox _cbCloseOnFinish;
		private ImageList _detailsIcons;
		private MultiControlPanel _pnBtns;
		private MultiControlItem _siStop;
		private MultiControlItem _siClose;
		private Button _btnClose;
		private LogListView _logDetails;
		private MultiControlPanel _pnProgress;
		private MultiControlItem _siAborting;
		private MultiControlItem _siWorking;
		private Label _lbPleaseWait;
		private ProgressBar _progressAborting;
		private MultiControlItem _siWorkingNoStop;
		private SmartProgressBar _progressWorkingNoStop;
		private StatusLink _statusDetails2;

		/// <summary>
		/// Disposes the container that owns the ImageList, then the base control and its child
		/// controls.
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
		/// The three pages in _pnProgress fill the same area, and only the selected one is visible.
		/// The constructor and OnLoad override the designer's initial SelectedPage values.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._progressWorking = new SmartProgressBar();
			this._btnStop = new Button();
			this._lnMore = new LinkLabel();
			this._pnTop = new Panel();
			this._pnProgress = new MultiControlPanel();
			this._siWorkingNoStop = new MultiControlItem();
			this._progressWorkingNoStop = new SmartProgressBar();
			this._statusDetails2 = new StatusLink();
			this._siAborting = new MultiControlItem();
			this._lbPleaseWait = new Label();
			this._progressAborting = new ProgressBar();
			this._siWorking = new MultiControlItem();
			this._statusDetails = new StatusLink();
			this._pnBtns = new MultiControlPanel();
			this._siStop = new MultiControlItem();
			this._siClose = new MultiControlItem();
			this._btnClose = new Button();
			this._cbCloseOnFinish = new CheckBox();
			this._pnBottom = new Panel();
			this._logDetails = new LogListView();
			this._detailsIcons = new ImageList(this.components);
			this._pnTop.SuspendLayout();
			this._pnProgress.SuspendLayout();
			this._siWorkingNoStop.SuspendLayout();
			this._siAborting.SuspendLayout();
			this._siWorking.SuspendLayout();
			this._pnBtns.SuspendLayout();
			this._siStop.SuspendLayout();
			this._siClose.SuspendLayout();
			this._pnBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// _progressWorking
			// 
			this._progressWorking.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._progressWorking.IgnoreMarquee = false;
			this._progressWorking.Location = new Point(3, 30);
			this._progressWorking.Name = "_progressWorking";
			this._progressWorking.Size = new Size(318, 23);
			this._progressWorking.TabIndex = 1;
			this._progressWorking.Timeout = 5000;
			// 
			// _btnStop
			// 
			this._btnStop.Location = new Point(0, 0);
			this._btnStop.Margin = new Padding(0);
			this._btnStop.Name = "_btnStop";
			this._btnStop.Size = new Size(117, 23);
			this._btnStop.TabIndex = 2;
			this._btnStop.Text = "?Stop";
			this._btnStop.UseVisualStyleBackColor = true;
			this._btnStop.Click += new EventHandler(this._btnStop_Click);
			// 
			// _lnMore
			// 
			this._lnMore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._lnMore.Location = new Point(295, 62);
			this._lnMore.Name = "_lnMore";
			this._lnMore.Size = new Size(166, 20);
			this._lnMore.TabIndex = 0;
			this._lnMore.TabStop = true;
			this._lnMore.Text = "?See more >>";
			this._lnMore.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _pnTop
			// 
			this._pnTop.Controls.Add(this._pnProgress);
			this._pnTop.Controls.Add(this._cbCloseOnFinish);
			this._pnTop.Controls.Add(this._lnMore);
			this._pnTop.Dock = DockStyle.Top;
			this._pnTop.Location = new Point(0, 0);
			this._pnTop.Margin = new Padding(0);
			this._pnTop.Name = "_pnTop";
			this._pnTop.Size = new Size(461, 86);
			this._pnTop.TabIndex = 3;
			// 
			// _pnProgress
			// 
			this._pnProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._pnProgress.Controls.Add(this._siWorkingNoStop);
			this._pnProgress.Controls.Add(this._siAborting);
			this._pnProgress.Controls.Add(this._siWorking);
			this._pnProgress.Location = new Point(6, 3);
			this._pnProgress.Name = "_pnProgress";
			this._pnProgress.SelectedPage = "_siWorkingNoStop";
			this._pnProgress.Size = new Size(447, 56);
			this._pnProgress.TabIndex = 5;
			this._pnProgress.Text = "multiControlPanel1";
			// 
			// _siWorkingNoStop
			// 
			this._siWorkingNoStop.Controls.Add(this._progressWorkingNoStop);
			this._siWorkingNoStop.Controls.Add(this._statusDetails2);
			this._siWorkingNoStop.Dock = DockStyle.Fill;
			this._siWorkingNoStop.Location = new Point(0, 0);
			this._siWorkingNoStop.Name = "_siWorkingNoStop";
			this._siWorkingNoStop.Size = new Size(447, 56);
			this._siWorkingNoStop.TabIndex = 2;
			this._siWorkingNoStop.Text = "desc: progress without any button";
			// 
			// _progressWorkingNoStop
			// 
			this._progressWorkingNoStop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._progressWorkingNoStop.IgnoreMarquee = false;
			this._progressWorkingNoStop.Location = new Point(3, 30);
			this._progressWorkingNoStop.Name = "_progressWorkingNoStop";
			this._progressWorkingNoStop.Size = new Size(441, 23);
			this._progressWorkingNoStop.TabIndex = 2;
			this._progressWorkingNoStop.Timeout = 5000;
			// 
			// _statusDetails2
			// 
			this._statusDetails2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._statusDetails2.AutoSize = true;
			this._statusDetails2.Location = new Point(3, 3);
			this._statusDetails2.Name = "_statusDetails2";
			this._statusDetails2.Size = new Size(444, 22);
			this._statusDetails2.TabIndex = 1;
			// 
			// _siAborting
			// 
			this._siAborting.Controls.Add(this._lbPleaseWait);
			this._siAborting.Controls.Add(this._progressAborting);
			this._siAborting.Dock = DockStyle.Fill;
			this._siAborting.Location = new Point(0, 0);
			this._siAborting.Name = "_siAborting";
			this._siAborting.Size = new Size(447, 56);
			this._siAborting.TabIndex = 1;
			this._siAborting.Text = "desc: progress with no button and with text about cancelling";
			// 
			// _lbPleaseWait
			// 
			this._lbPleaseWait.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._lbPleaseWait.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			this._lbPleaseWait.Location = new Point(3, 10);
			this._lbPleaseWait.Name = "_lbPleaseWait";
			this._lbPleaseWait.Size = new Size(441, 18);
			this._lbPleaseWait.TabIndex = 1;
			this._lbPleaseWait.Text = "?Cancelling... Please Wait...";
			// 
			// _progressAborting
			// 
			this._progressAborting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._progressAborting.Location = new Point(3, 31);
			this._progressAborting.Name = "_progressAborting";
			this._progressAborting.Size = new Size(441, 10);
			this._progressAborting.Style = ProgressBarStyle.Marquee;
			this._progressAborting.TabIndex = 0;
			// 
			// _siWorking
			// 
			this._siWorking.Controls.Add(this._statusDetails);
			this._siWorking.Controls.Add(this._progressWorking);
			this._siWorking.Controls.Add(this._pnBtns);
			this._siWorking.Dock = DockStyle.Fill;
			this._siWorking.Location = new Point(0, 0);
			this._siWorking.Name = "_siWorking";
			this._siWorking.Size = new Size(447, 56);
			this._siWorking.TabIndex = 0;
			this._siWorking.Text = "desc: progress with stop/close button";
			// 
			// _statusDetails
			// 
			this._statusDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._statusDetails.AutoSize = true;
			this._statusDetails.Location = new Point(3, 3);
			this._statusDetails.Name = "_statusDetails";
			this._statusDetails.Size = new Size(444, 22);
			this._statusDetails.TabIndex = 0;
			// 
			// _pnBtns
			// 
			this._pnBtns.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this._pnBtns.Controls.Add(this._siStop);
			this._pnBtns.Controls.Add(this._siClose);
			this._pnBtns.Location = new Point(330, 30);
			this._pnBtns.Name = "_pnBtns";
			this._pnBtns.SelectedPage = "_siClose";
			this._pnBtns.Size = new Size(117, 23);
			this._pnBtns.TabIndex = 4;
			this._pnBtns.Text = "multiControlPanel1";
			// 
			// _siStop
			// 
			this._siStop.Controls.Add(this._btnStop);
			this._siStop.Dock = DockStyle.Fill;
			this._siStop.Location = new Point(0, 0);
			this._siStop.Name = "_siStop";
			this._siStop.Size = new Size(117, 23);
			this._siStop.TabIndex = 0;
			this._siStop.Text = "multiControlItem1";
			// 
			// _siClose
			// 
			this._siClose.Controls.Add(this._btnClose);
			this._siClose.Dock = DockStyle.Fill;
			this._siClose.Location = new Point(0, 0);
			this._siClose.Name = "_siClose";
			this._siClose.Size = new Size(117, 23);
			this._siClose.TabIndex = 1;
			this._siClose.Text = "multiControlItem2";
			// 
			// _btnClose
			// 
			this._btnClose.Location = new Point(0, 0);
			this._btnClose.Margin = new Padding(0);
			this._btnClose.Name = "_btnClose";
			this._btnClose.Size = new Size(117, 23);
			this._btnClose.TabIndex = 3;
			this._btnClose.Text = "?Close";
			this._btnClose.UseVisualStyleBackColor = true;
			this._btnClose.Click += new EventHandler(this._btnClose_Click);
			// 
			// _cbCloseOnFinish
			// 
			this._cbCloseOnFinish.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this._cbCloseOnFinish.AutoSize = true;
			this._cbCloseOnFinish.Location = new Point(6, 66);
			this._cbCloseOnFinish.Name = "_cbCloseOnFinish";
			this._cbCloseOnFinish.Size = new Size(155, 17);
			this._cbCloseOnFinish.TabIndex = 3;
			this._cbCloseOnFinish.Text = "?Close on successfull finish";
			this._cbCloseOnFinish.UseVisualStyleBackColor = true;
			// 
			// _pnBottom
			// 
			this._pnBottom.Controls.Add(this._logDetails);
			this._pnBottom.Dock = DockStyle.Fill;
			this._pnBottom.Location = new Point(0, 86);
			this._pnBottom.Margin = new Padding(0);
			this._pnBottom.Name = "_pnBottom";
			this._pnBottom.Size = new Size(461, 154);
			this._pnBottom.TabIndex = 3;
			// 
			// _logDetails
			// 
			this._logDetails.Dock = DockStyle.Fill;
			this._logDetails.Location = new Point(0, 0);
			this._logDetails.Name = "_logDetails";
			this._logDetails.Size = new Size(461, 154);
			this._logDetails.TabIndex = 1;
			// 
			// _detailsIcons
			// 
			this._detailsIcons.ColorDepth = ColorDepth.Depth32Bit;
			this._detailsIcons.ImageSize = new Size(16, 16);
			this._detailsIcons.TransparentColor = Color.Transparent;
			// 
			// ViewProgress
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this._pnBottom);
			this.Controls.Add(this._pnTop);
			this.Name = "ViewProgress";
			this.Size = new Size(461, 240);
			this._pnTop.ResumeLayout(false);
			this._pnTop.PerformLayout();
			this._pnProgress.ResumeLayout(false);
			this._siWorkingNoStop.ResumeLayout(false);
			this._siWorkingNoStop.PerformLayout();
			this._siAborting.ResumeLayout(false);
			this._siWorking.ResumeLayout(false);
			this._siWorking.PerformLayout();
			this._pnBtns.ResumeLayout(false);
			this._siStop.ResumeLayout(false);
			this._siClose.ResumeLayout(false);
			this._pnBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
