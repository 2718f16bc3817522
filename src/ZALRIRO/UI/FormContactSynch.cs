/*
 * Runs contact synchronization between the PC's configured contact source and a connected handset,
 * driven by requests raised by the embedded ViewContactSynch. Each run opens a FormProgress and
 * does its work when the dialog is first shown: it checks the provider's state, builds the PC and
 * handset contact managers, connects to the device and starts the Synchronizer. It then blocks on
 * a "done" event set by the progress view's finish handler, or on the abort event set by the
 * dialog. The advanced path has two phases: matching with SynchronizeContactsEx1o2, a review
 * dialog, then Synchronize in advanced mode. Link clicks and flags set during a run decide, after
 * the dialog closes, whether another run starts or a settings page opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OBLENIA.Synchronization;
using Melvinor.Collections;
using Melvinor.Contacts;
using static Melvinor.Data.Products;
using Melvinor.Devices;
using Melvinor.Runtime;
using Melvinor.Threading;
using Oblenia.Middleware.Contacts;
using Oblenia.Wording;
using InternalDB;
using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
    public class FormContactSynch : ObleniaFormTT
    {

		/// <summary>
		/// Settings page types passed to FormSettings.Mark and Select, so the dialog opens on the
		/// contact source page or the area codes page.
		/// </summary>
		private static readonly Type SETPGE_CONTACTS= typeof(ViewSettContactSource);
		private static readonly Type SETPGE_AREAS	= typeof(ViewSettAreaCodes);
		private ZALRIRO.Structs.Device _device;
		/// <summary>
		/// Contact source configuration keyed by the device serial number; it creates the PC-side
		/// contact manager for every run and for the provider state check.
		/// </summary>
		private UserActionConfig.ContactSource _cfgContacts;
        /// <summary>
        /// Holds a Synchronizer after the user resolves conflicts, so the next run started by
        /// _view_NtSynchronize reuses it instead of making a new one; it is cleared as soon as it
        /// is taken.
        /// </summary>
        private Synchronizer _synchConflicted;

    private IContainer components;
    private ViewContactSynch _view;

    /// <summary>
    /// Last provider status read by RefreshProviderState; null when no contact manager or provider
    /// info could be obtained.
    /// </summary>
    private ProviderState? _providerState=null;

    public FormContactSynch()
    {
      // Builds only the designer controls; _device, _cfgContacts and the view event handlers are
      // set up only by the device constructor below.
      InitializeComponent();
    }

    public FormContactSynch(ZALRIRO.Structs.Device d)
      : this()
    {
      _device = d;
      _cfgContacts= new UserActionConfig.ContactSource(d.SerialNumber);

      _view.Device = d;

      // The view's synchronize, advanced synchronize and settings requests reach this form only
      // through these handlers.
      this._view.NtSynchronize += new System.EventHandler(this._view_NtSynchronize);
      this._view.NtSynchronizePro += new System.EventHandler(this._view_NtSynchronizePro);
      this._view.NtAreaCodesChangeRequest += new System.EventHandler(this._view_NtAreaCodesChangeRequest);
      this._view.NtContactsChangeRequest += new System.EventHandler(this._view_NtContactsChangeRequest);
    }

    #region Help Handling
    public override string HelpTopic
    {
      get
      {
          return "Main_Application-Synchronization-Introduction.htm";
      }
    }

    public override void HandleProgressCloseReason(UserHelpContext progressResult)
    {
        // A progress dialog closed from the "common provider" link opens settings on the contact
        // source page; every other close reason, including the GC and clip links, goes to the base
        // handler.
        if (progressResult == UserHelpContext.UserChoiceSourceCommonProvider)
        {
            using (FormSettings f = new FormSettings(_view.Device))
            {
                f.Mark(SETPGE_CONTACTS);
                f.Select(SETPGE_CONTACTS);
                f.ShowDialog(this);
            }
        }
        else
        {
            base.HandleProgressCloseReason(progressResult);
        }
    }
    #endregion Help Handling

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Replaces the placeholder caption set in InitializeComponent with the localized caption.
      Text = CommonWording.UI_F_SET_TCNT_CAPTION;
    }

    private void _view_NtContactsChangeRequest(object sender, EventArgs e)
    {
    	using (FormSettings f = new FormSettings(_view.Device))
        {
          f.Mark(SETPGE_CONTACTS);
          f.Select(SETPGE_CONTACTS);
          f.ShowDialog(this);
        }
    }

	private ISettingsPage[] CreateSettPages()
	{
        List<ISettingsPage> pages = new List<ISettingsPage>() { new ViewSettApplication(), new ViewSettAreaCodes(), new ViewSettContactSource(_device), new ViewSettContactSynch() };
        return pages.ToArray();
	}

	private void ShowAreaCodesSettings()
	{
        using (FormSettings f = new FormSettings(_view.Device))
        {
            f.Mark(SETPGE_AREAS);
          f.Select(SETPGE_AREAS);
          f.ShowDialog(this);
        }
	}

	private void ShowContactsProvidersSettings()
	{
        using (FormSettings f = new FormSettings(_view.Device))
        {
          f.Mark(SETPGE_CONTACTS);
          f.Select(SETPGE_CONTACTS);
          f.ShowDialog(this);
        }
	}

	private void _view_NtAreaCodesChangeRequest(object sender, EventArgs e)
	{
        ShowAreaCodesSettings();
	}

	/// <summary>
	/// Validates area codes first; on failure the area code settings are shown and nothing runs, so
	/// the user must start the advanced sync again.
	/// </summary>
	private void _view_NtSynchronizePro(object sender, EventArgs e)
	{
		if (!ValidateAreaCodes())
			return;

		var synch= new Synchronizer(Paths.DataRoot, null);
		SynchronizePro(synch);
	}

	/// <summary>
	/// Phase one runs SynchronizeContactsEx1o2 under a progress dialog and stores the handset
	/// contact manager in hcm. If the dialog returns OK without an abort, FormContactSynchPro shows
	/// the matched contacts. If that is confirmed too, Synchronize runs in advanced mode with the
	/// same Synchronizer and hcm as the previous handset manager.
	/// </summary>
	private void SynchronizePro(Synchronizer synch)
	{
		Boolean result = false;
		HandsetContactManager hcm= null;
		var abort= new ManualResetEvent(false);
		using(FormProgress fp= new FormProgress(this, CommonWording.UI_ADVANCED_SYNCHRONIZATION))
		{
			// The progress notification shared by the dialog and the Synchronizer; messages,
			// progress percentages and the finish signal all go through it.
			var pn= fp.ProgressView.Progress;

			// The abort event is only polled or waited on; connection and synchronization check it
			// instead of being interrupted.
			fp.NtAbort += (a, b) => abort.Set();

			fp.NtOnceShown += (a, b) =>
			{
				// A provider in an error state has already been reported and finished by the
				// helper, so the handler just returns.
				if (RefreshProviderStateAndFinishIfErrorState(fp.ProgressView, pn, fp)==true)
					return;

				var sp= SettingsSupport.CreateSynchronizationParameters();

				var pcm= _cfgContacts.CreateContactManager();

				// No PC contact manager means the contact source could not be read; the run is
				// finished as Canceled with a link to the contact source choice.
				if (pcm== null)
				{
					var pnt= fp.ProgressView.Progress;
					pnt.OnProgress(100.0f);
                    pnt.OnMessage(CommonWording.UI_LINK_CANNOTREADPC, MessageType.Error, UserHelpContext.UserChoiceSource);
                    fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Error, UserHelpContext.UserChoiceSource);

                    fp.ProgressView.Progress.OnFinish(FinishResult.Canceled, UserHelpContext.UserChoiceSource);

					return;
				}

				fp.ProgressView.SetStatus(CommonWording.UI_TEXT_CONNECTING);
				// ConnectToDevice receives the abort event and progress notification. If abort was
				// signalled meanwhile, the driver is passed to ThreadUtils.Dispose and a
				// connection-cancelled warning is shown; the null check below decides whether the
				// run goes on.
				var driver = Hardware.ConnectToDevice(abort, _device, pn);
                if(abort.WaitOne(0, false))
                {
                    ThreadUtils.Dispose(ref driver);
                    fp.ProgressView.SetStatus(CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Warning);
                }
				if (driver== null)
					return;
				using(var dev= new Handset(driver))
				{
					fp.ProgressView.SetStatus(CommonWording.UI_TEXT_PREPARINGSYNCH);

					// Passing null as the previous manager starts a fresh handset contact manager;
					// a null result means the constructor threw.
					hcm= CreateHandsetContactManager(dev, null);
					if (hcm== null)
					{
						var pnt= fp.ProgressView.Progress;
						pnt.OnProgress(100.0f);
                        pnt.OnMessage(CommonWording.UI_TEXT_CANNOTREADHS, MessageType.Error, UserHelpContext.CannotReadHandset);
                        fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Error, UserHelpContext.CannotReadHandset);

                        fp.ProgressView.Progress.OnFinish(FinishResult.Canceled, UserHelpContext.CannotReadHandset);

						return;
					}

					// Set by the finish handler below. In this phase only Canceled and
					// FinishedWithProblems update the status; any other result only sets progress
					// to 100 before signalling done.
					var done= new System.Threading.ManualResetEvent(false);
					(pn as ViewProgress).NtFinish += (sndr, args) =>
					{
						switch (args.FinishResult)
						{
							case FinishResult.Canceled:
								fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Warning, UserHelpContext.None);
								break;
							case FinishResult.FinishedWithProblems:
								pn.OnMessage(CommonWording.UI_TEXT_NOT_SYNCH, MessageType.Error, args.UserHelpContext);
								fp.ProgressView.SetStatus(CommonWording.UI_TEXT_NOT_SYNCH, MessageType.Error, args.UserHelpContext);
								break;
						}
                        
                        fp.ProgressView.Progress.OnProgress(100);

						done.Set();
					};

					sp.ClipPictureSync= _device.Caps.HasFeatures(Features.ClipPictureSynch);
					synch.SynchronizeContactsEx1o2(sp, pcm, hcm, pn);

					// Index 1 is the abort event: the synchronization is cancelled and the code
					// still waits for done, so the handset is not disposed while the Synchronizer
					// is finishing.
					if (WaitHandle.WaitAny(new WaitHandle[]{done, abort}) == 1)
					{
						synch.SynchronizationCancel();
						done.WaitOne();
					}
                        
                    if (abort.WaitOne(0, false) == true)
                    {
                        fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Warning, UserHelpContext.None);
                        fp.ProgressView.Progress.OnMessage(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Warning, UserHelpContext.None);
                    }
					pn.OnProgress(100.0f);
				}
			};
			
			// Phase one counts as successful only if the dialog closed with OK and abort was never
			// set; a closed dialog with abort set stops the advanced flow here.
			result= fp.ShowDialog(this)== DialogResult.OK && !abort.WaitOne(0, false);

            // Lets a link clicked in the provider error message open the matching settings page
            // after the dialog closes.
            HandleProgressCloseReason(fp.CloseReasonUserHelpContext);
		}

        if(!result)
        	return;
        
		var dlgNext= new FormContactSynchPro();
        try
        {
            var visibleFields = ViewContact.DetermineVisibleFieldsSet(_device.Caps);

            var fn = _device.FriendlyName;
            // The review dialog gets the matched contacts, a readable description of the contact
            // source, the device's friendly name and the fields the device can show.
            var cs = new UserActionConfig.ContactSource(_device.SerialNumber).FormatHumanReadable();
        	dlgNext.Initalize(synch.GetMatchedContacts(), cs, fn, visibleFields);
            result = dlgNext.ShowDialog(this) == DialogResult.OK;
        }
        finally
        {
        	dlgNext.Dispose();
        }

        if(!result)
        	return;

        // Phase two reuses the Synchronizer holding the phase one matches and the earlier handset
        // manager as the previous state.
        Synchronize(synch, true, hcm);
	}

	/// <summary>
	/// Refreshes _providerState and, for NotConnected or NotValidated, reports the error, finishes
	/// the progress as FinishedWithProblems and returns true. Any other state, or a null state,
	/// returns false so the run continues. The link handler it adds closes the dialog with the
	/// clicked help context as close reason, which HandleProgressCloseReason acts on afterwards.
	/// </summary>
	private Boolean RefreshProviderStateAndFinishIfErrorState(IProgressView pv, IProgressNotification pn, FormProgress fp)
	{
		RefreshProviderState();
		if (_providerState != null)
		{
			var vp= pv as ViewProgress;
			vp.NtLinkClicked += (sender, args) =>
				{
					switch (args.UserHelpContext)
					{
						case UserHelpContext.UserChoiceSourceGC:
							fp.CloseReasonUserHelpContext= UserHelpContext.UserChoiceSourceGC;
							fp.Close();
							break;
						case UserHelpContext.UserChoiceSourceCommonProvider:
							fp.CloseReasonUserHelpContext= UserHelpContext.UserChoiceSourceCommonProvider;
							fp.Close();
							break;
					}
				};

            ProviderState state = _providerState.Value;

            switch (state)
            {
                // Example: with no internet connection the state is NotConnected, the progress
                // jumps to 100 and the message links to the GC help context.
                case ProviderState.NotConnected:
					pv.Progress.OnProgress(100.0f);
					pv.Progress.OnMessage(CommonWording.UI_GC_CHECK_INTERNET, MessageType.Error, UserHelpContext.UserChoiceSourceGC);
					pv.SetStatus(CommonWording.UI_GC_CHECK_INTERNET, MessageType.Error, UserHelpContext.UserChoiceSourceGC);
                    pn.OnFinish(FinishResult.FinishedWithProblems, UserHelpContext.UserChoiceSourceGC);
                    return true;
                case ProviderState.NotValidated:
					pv.Progress.OnProgress(100.0f);
					pv.Progress.OnMessage(CommonWording.UI_GC_NOT_CONNECTED_MSG, MessageType.Error, UserHelpContext.UserChoiceSourceCommonProvider);
					pv.SetStatus(CommonWording.UI_GC_NOT_CONNECTED_MSG, MessageType.Error, UserHelpContext.UserChoiceSourceCommonProvider);
                    pn.OnFinish(FinishResult.FinishedWithProblems, UserHelpContext.UserChoiceSourceCommonProvider);
                    return true;
            }
			return false;
		}
		else
			return false;
	}

	/// <summary>
	/// The synchronization process ...
	///   - shows a synchronization dialog
	///   - establishes contact to the handset
	///   - retrieves the handset's and pc's contacts 
	///   - triggers upload of the contacts which were not storable on the hs
	/// </summary>
	private void _view_NtSynchronize(object sender, EventArgs e)
	{
		if (!ValidateAreaCodes())
			return;
            
		// Taking and clearing _synchConflicted before Synchronize lets that run set it again if
		// new conflicts are resolved.
		var synch= _synchConflicted ?? new Synchronizer(Paths.DataRoot, null);
		_synchConflicted= null;
        Synchronize(synch, false, null);
    }

	/// <summary>
	/// Any exception from the constructor becomes null, which both callers report as a handset that
	/// cannot be read.
	/// </summary>
	private HandsetContactManager CreateHandsetContactManager(Handset h, HandsetContactManager prev)
	{
		try
        {
			return new HandsetContactManager(h, Paths.DataRoot, prev);
		}
        catch(Exception)
        {
            return null
            ;
		}
	}

	/// <summary>
	/// advanced selects the dialog title and SynchronizeContactsEx2o2 instead of
	/// SynchronizeContacts; hcmPrev is the handset manager from phase one of the advanced flow, or
	/// null. After the dialog closes, flags set by link clicks may start a follow-up run.
	/// </summary>
	private void Synchronize(Synchronizer synch, Boolean advanced, HandsetContactManager hcmPrev)
	{
		bool notEnoughSpace = false;
		var abort= new ManualResetEvent(false);
		using(FormProgress fp= new FormProgress(this, (advanced)?
        	CommonWording.UI_ADVANCED_SYNCHRONIZATION:CommonWording.UI_TEXT_SYNCHRONIZATION))
		{
			var pn= fp.ProgressView.Progress;

			fp.NtAbort += (a, b) => abort.Set();
			fp.NtOnceShown += (a, b) =>
			{
				// Refresh state
				if (RefreshProviderStateAndFinishIfErrorState(fp.ProgressView, pn, fp)==true)
					return;

				var sp= SettingsSupport.CreateSynchronizationParameters();

				// Only this path resets progress to 0 before reading the contact source.
				pn.OnProgress(0);

				var pcm= _cfgContacts.CreateContactManager();

				if (pcm== null)
				{
					var pnt= fp.ProgressView.Progress;
					pnt.OnProgress(100.0f);
                    pnt.OnMessage(CommonWording.UI_LINK_CANNOTREADPC, MessageType.Error, UserHelpContext.UserChoiceSource);
                    fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Error, UserHelpContext.UserChoiceSource);
                    
                    fp.ProgressView.Progress.OnFinish(FinishResult.Canceled, UserHelpContext.UserChoiceSource);

					return;
				}

				fp.ProgressView.SetStatus(CommonWording.UI_TEXT_CONNECTING);
				var driver = Hardware.ConnectToDevice(abort, _device, pn);
                if(abort.WaitOne(0, false))
                {
                    ThreadUtils.Dispose(ref driver);
                    fp.ProgressView.SetStatus(CommonWording.UI_TEXT_CONNECTIONCANCELLED, MessageType.Warning);
                }
				if (driver== null)
					return;
					
				using(var dev= new Handset(driver))
				{
					fp.ProgressView.SetStatus(CommonWording.UI_TEXT_PREPARINGSYNCH);

					var hcm = CreateHandsetContactManager(dev, hcmPrev);
					if (hcm== null)
					{
						var pnt= fp.ProgressView.Progress;
						pnt.OnProgress(100.0f);
                        pnt.OnMessage(CommonWording.UI_TEXT_CANNOTREADHS, MessageType.Error, UserHelpContext.CannotReadHandset);
                        fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Error, UserHelpContext.CannotReadHandset);
                        
                        fp.ProgressView.Progress.OnFinish(FinishResult.Canceled, UserHelpContext.CannotReadHandset);

						return;
					}

                    // Set by the finish handler after it has reported the result; the wait below
                    // depends on it.
                    var done = new ManualResetEvent(false);
                    ((ViewProgress)fp.ProgressView).NtFinish += (sndr, args) =>
                    {
                        // The first switch reports why the run needs attention. Example: with 3
                        // contacts to resolve, UI_TEXT_CONFLICTS is formatted with 3 and shown
                        // with a link to conflict resolution.
                        switch (args.UserHelpContext)
                        {
                            case UserHelpContext.UserChoiceContactsToResolve:
                                pn.OnMessage(String.Format(CommonWording.UI_TEXT_CONFLICTS,
                                    ((List<ContactWithMetaData>)synch.GetContactsForConflictResolving()).Count),
                                    MessageType.Warning,
                                    args.UserHelpContext);

                                fp.ProgressView.SetStatus(String.Format(CommonWording.UI_TEXT_CONFLICTS,
                                    ((List<ContactWithMetaData>)synch.GetContactsForConflictResolving()).Count),
                                    MessageType.Warning, args.UserHelpContext);
                                break;
                            case UserHelpContext.UserNotEnoughSpaceOnHandset:
                                pn.OnMessage(String.Format(CommonWording.UI_TEXT_HSSTOREFAILED,
                                    synch.NotStoredOnHSCount),
                                    MessageType.Warning,
                                    args.UserHelpContext);

                                fp.ProgressView.SetStatus(String.Format(CommonWording.UI_TEXT_HSSTOREFAILED,
                                    synch.NotStoredOnHSCount),
                                    MessageType.Warning, args.UserHelpContext);
                                break;
                            case UserHelpContext.UserClipProblem:
                                pn.OnMessage(String.Format(CommonWording.UI_CLIP_NOTENOUGHSPACE, synch.NotStoredCallerPictures) +
                                    " " + CommonWording.UI_CLIP_MANAGEPICTURES,
                                    MessageType.Warning,
                                    args.UserHelpContext);

                                fp.ProgressView.SetStatus(String.Format(CommonWording.UI_CLIP_NOTENOUGHSPACE, synch.NotStoredCallerPictures) +
                                    " " + CommonWording.UI_CLIP_MANAGEPICTURES,
                                    MessageType.Warning, args.UserHelpContext);
                                break;
                            case UserHelpContext.None:
                                break;
                        }
                        switch (args.FinishResult)
                        {
                            // Only a regular finish records the synchronization time for this PC
                            // and handset pair; it then falls through to show the last
                            // synchronization date.
                            case FinishResult.FinishedRegular:
                                {
                                    synch.InteralDataBase.SetSynchronizationTime(pcm.GetID(), hcm.GetID(), DateTime.Now);
                                    goto case FinishResult.FinishedAcknowledged;
                                }
                            case FinishResult.FinishedAcknowledged:
                                {
                                    pn.OnMessage(String.Format(CommonWording.UI_TEXT_LAST_SYNCH, _view.GetLastSynchDate()),
                                     ViewProgress.FinishResultToMessageType(args.FinishResult), args.UserHelpContext);
                                    // A success status is set only without a help context, so a
                                    // warning status from the first switch is kept.
                                    if (args.UserHelpContext == UserHelpContext.None)
                                        fp.ProgressView.SetStatus(String.Format(CommonWording.UI_TEXT_LAST_SYNCH, _view.GetLastSynchDate()),
                                            MessageType.Success, UserHelpContext.None);
                                    break;
                                }
                            case FinishResult.Canceled:
                                {
                                    fp.ProgressView.SetStatus(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Warning, UserHelpContext.None);
                                    fp.ProgressView.Progress.OnMessage(CommonWording.UI_TEXT_SYNCHCANCELLED, MessageType.Warning, UserHelpContext.None);
                                }
                                break;
                            // Every other finish result, such as FinishedWithProblems, is reported
                            // as not synchronized.
                            default:
                                pn.OnMessage(CommonWording.UI_TEXT_NOT_SYNCH, MessageType.Error, args.UserHelpContext);
                                fp.ProgressView.SetStatus(CommonWording.UI_TEXT_NOT_SYNCH, MessageType.Error, args.UserHelpContext);
                                break;
                        }

                        pn.OnProgress(100);

                        done.Set();
                    };
                    ((ViewProgress)fp.ProgressView).NtLinkClicked += (sndr, args) =>
                    {
                        switch (args.UserHelpContext)
                        {
                            // Conflicts are resolved in a modal dialog; only an OK result keeps
                            // the Synchronizer and closes the progress, so a new run starts after
                            // the dialog.
                            case UserHelpContext.UserChoiceContactsToResolve:
                                if (ResolveConflicts(synch.GetContactsForConflictResolving()))
                                {
                                    _synchConflicted = synch;
                                    fp.Close();
                                }
                                break;
                            case UserHelpContext.UserNotEnoughSpaceOnHandset:
                                // Closing with this flag set makes the code below start the
                                // advanced synchronization so the user can pick the contacts that
                                // fit.
                                notEnoughSpace = true;
                                fp.Close();
                                break;
                            case UserHelpContext.UserClipProblem:
                                // The clip close reason is not handled here, so
                                // HandleProgressCloseReason passes it to the base class.
                                fp.CloseReasonUserHelpContext = UserHelpContext.UserClipProblem;
                                fp.Close();
                                break;
                        }
                    };

                    sp.ClipPictureSync = _device.Caps.HasFeatures(Features.ClipPictureSynch);

                    if (advanced == false)
                        synch.SynchronizeContacts(sp, pcm, hcm, pn);
                    else
                        synch.SynchronizeContactsEx2o2(sp, pcm, hcm, pn);

                    // As in the advanced path, after an abort the code waits for the finish
                    // handler before the handset leaves the using block.
                    if (WaitHandle.WaitAny(new WaitHandle[] { done, abort }) == 1)
                    {
                        synch.SynchronizationCancel();
                        done.WaitOne();
                    }
				}
			};

			// The dialog result is not used; what happens next depends only on the flags set
			// during the run.
			fp.ShowDialog(this);
            HandleProgressCloseReason(fp.CloseReasonUserHelpContext);
		}

		// A resolved conflict reruns the synchronization with the kept Synchronizer; a space
		// problem starts the advanced flow, which revalidates area codes first.
		if (_synchConflicted!= null)
			_view_NtSynchronize(this, EventArgs.Empty);
        if (notEnoughSpace)
            _view_NtSynchronizePro(this, EventArgs.Empty);

	}

	/// <summary>
	/// Returns true only when the user confirms the conflict dialog with OK; cancelling leaves the
	/// conflicts unresolved.
	/// </summary>
	private Boolean ResolveConflicts(ContactWithMetaDataCollection conflicts)
	{
		var visibleFields= ViewContact.DetermineVisibleFieldsSet(_device.Caps);
        var fn = _device.FriendlyName;
        var cs = new UserActionConfig.ContactSource(_device.SerialNumber).FormatHumanReadable();
        using (FormContactConflictResolving dlg = new FormContactConflictResolving())
        {
            dlg.Initialize(conflicts, cs, fn, visibleFields);
            DialogResult p = dlg.ShowDialog(this);
            return p == DialogResult.OK;
        }
	}

	/// <summary>
	/// Shows a wait cursor during validation and restores the arrow in finally, even if validation
	/// throws.
	/// </summary>
	private ConversionNumbers.WRONG_AC GetAreaCodesError()
	{
		Cursor = Cursors.WaitCursor;
		ConversionNumbers.WRONG_AC ec= ConversionNumbers.WRONG_AC.NONE;
		try
		{
			ec = SettingsSupport.ValidateAreaCodesConf();
		}
		finally
		{
			Cursor = Cursors.Arrow;
		}
		return ec;
	}
	
	/// <summary>
	/// Any error code other than NONE opens the area code settings and repaints the view, then
	/// returns false so the caller stops.
	/// </summary>
	private Boolean ValidateAreaCodes()
	{
		var e = GetAreaCodesError();
		if (e != ConversionNumbers.WRONG_AC.NONE)
		{
            ShowAreaCodesSettings();
            _view.Invalidate();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Creates a new contact manager just for this check. A null manager or null provider info
	/// leaves no state, which the callers treat as nothing to report.
	/// </summary>
	private void RefreshProviderState()
	{
		PipedContactManager pcm= _cfgContacts.CreateContactManager();
        ProviderInfo pi= pcm != null ? pcm.GetProviderInfo() : null;
    	if (pi!= null)
    	{
    		pi.ProviderStatusChecker.RefreshStatus();
    		_providerState= pi.ProviderStatusChecker.State;
  		}
    	else
    		_providerState= null;
	}

	private void FormContactSynch_UA_Settings(object sender, EventArgs e)
	{
        using (var dialog = new FormSettings(_view.Device))
        {
			// Opens settings on the contact synchronization page and repaints the view afterwards,
			// since the settings may have changed what it shows.
			dialog.Select(typeof(ViewSettContactSynch));

            dialog.Mark(typeof(ViewSettContactSynch));
            dialog.ShowDialog(this);
            _view.Invalidate();
        }
	}

	private void FormContactSynch_UA_Back(object sender, EventArgs e)
	{
		// The toolbar's back action closes this form.
		Close();
	}

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is only disposed when Dispose is called explicitly, never from a finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
    	this._view = new ViewContactSynch();
    	
    	this._pnMaster.SuspendLayout();
    	this.SuspendLayout();
    	// 
    	// _gToolStrip
    	// 
    	this._gToolStrip.Location = new System.Drawing.Point(0, 50);
    	this._gToolStrip.Size = new System.Drawing.Size(602, 25);
    	// 
    	// _pnTopGlow
    	// 
    	this._pnTopGlow.Size = new System.Drawing.Size(602, 10);
    	// 
    	// _pnMaster
    	// 
        this._pnMaster.Controls.Add(this._view);
    	this._pnMaster.Location = new System.Drawing.Point(0, 75);
    	this._pnMaster.Size = new System.Drawing.Size(602, 341);
    	//
    	// _view
    	// 
        this._view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
    	this._view.BackColor = System.Drawing.Color.White;
    	this._view.Location = new System.Drawing.Point(12, 12);
    	this._view.Margin = new System.Windows.Forms.Padding(12, 12, 6, 6);
    	this._view.Name = "_view";
    	this._view.Size = new System.Drawing.Size(575, 320);
    	this._view.TabIndex = 1;

    	// 
    	// FormContactSynch
    	// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    	this.ClientSize = new System.Drawing.Size(602, 441);
    	this.HelpButton = true;
    	this.MinimumSize = new System.Drawing.Size(602, 441);
        this.Name = "FormContactSynch";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "?FormContactSynch";
        this.UA_Back += new System.EventHandler(this.FormContactSynch_UA_Back);
        this.UA_Settings += new System.EventHandler(this.FormContactSynch_UA_Settings);

    	this._pnMaster.ResumeLayout(false);
    	this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
  }
}
