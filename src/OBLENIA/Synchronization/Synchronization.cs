/*
 * Runs contact reads, contact writes and the preparation of a filtering list against a PC contacts
 * manager and an HS contacts manager on thread-pool threads started with delegate BeginInvoke, and
 * reports results through IProgressNotification callbacks. ContactFiltering loads stored HS-side
 * metadata from the internal database, reads the PC contacts and merges them with ContactEngine.
 * The caller can then wait for the run, fetch the merged collection and save an edited version
 * back. ContactReaderCaller and ContactWriterCaller check both managers, run the two sides in
 * parallel, wait for both and then report one finish. ProgressNotificationDelegated adapts
 * separate delegates to the notification interface so each worker can route a manager's callbacks
 * into its own handlers, and SynchronizationParameters carries the options used by filtering.
 */
using System;
using InternalDB;
using InternalDB.Interfaces;

namespace OBLENIA.Synchronization
{
    /// <summary>
    /// Keeps per-run state in fields that both the worker thread and the manager callbacks read and
    /// write. If StartGetContactsForFiltering is called again before a run ends, _asyncResult is
    /// replaced, so WaitForFinish then waits only for the newer run.
    /// </summary>
    public class ContactFiltering
    {
        private const string _debugCategory = "[ContactFiltering]";

        private InternalDataBase _internalDB;
        /// <summary>
        /// The result of the last run: null before any run or after a failed run, an empty
        /// collection when no PC manager was given, and the merged HS metadata on success.
        /// </summary>
        private ContactWithMetaDataCollection _contactsForFiltering;

        /// <summary>
        /// Null until the first start, so WaitForFinish returns at once if nothing was started.
        /// </summary>
        private IAsyncResult _asyncResult;

        /// <summary>
        /// Assigned only while a worker is running and cleared in its finally block, so Cancel
        /// reaches only the manager of an active run.
        /// </summary>
        private IContactsManager _managerPC;
        /// <summary>
        /// Reset to Failure at the start of each run and then overwritten by FinishCallback while
        /// the PC manager reads, so it still reads Failure if the manager never reports a finish.
        /// </summary>
        private FinishResult _finishResult;
        /// <summary>
        /// Not reset per run, so it holds the context from the most recent finish callback
        /// received.
        /// </summary>
        private UserHelpContext _lastHelpContext;
        /// <summary>
        /// The caller's notifier, which receives forwarded progress, messages, transfers and the
        /// single final OnFinish.
        /// </summary>
        private IProgressNotification _progress;

        private delegate void GetContactsForFilteringDelegate(
                        IProgressNotification progress,
                        IContactsManager managerPC,
                        ContactsManagerID managerHSID,
                        SynchronizationParameters parameters);

        public ContactFiltering(
            InternalDataBase internalDB
            )
        {
            _internalDB = internalDB;
        }

        public void StartGetContactsForFiltering(
            IProgressNotification progress,
            IContactsManager managerPC,
            ContactsManagerID managerHSID,
            SynchronizationParameters parameters)
        {
            // The worker runs on a thread-pool thread with no completion callback, so this method
            // returns at once and the results are read later through WaitForFinish and
            // GetContactsForFiltering.
            GetContactsForFilteringDelegate worker = GetContactsForFilteringWorker;
            _asyncResult = worker.BeginInvoke(progress, managerPC, managerHSID, parameters, null, null);
        }

        public void WaitForFinish()
        {
            if (_asyncResult != null)
            {
                // The handle is signalled only after the worker has returned, including its
                // finally block, so the caller's OnFinish has already run when WaitOne returns.
                _asyncResult.AsyncWaitHandle.WaitOne();
            }
        }

        public ContactWithMetaDataCollection GetContactsForFiltering()
        {
            // Read this after WaitForFinish, because before that the field may still hold the
            // previous run's value.
            return _contactsForFiltering;
        }

        public void Cancel()
        {
            // _managerPC is non-null only during a worker run, so a call outside a run does
            // nothing.
            if (null != _managerPC)
            {
                _managerPC.Cancel();
            }
        }

        public void SetContactsFiltering(ContactWithMetaDataCollection metaContacts)
        {
            // The collection is passed to ContactEngine first and only then saved to the internal
            // database.
            ContactEngine.FilteringUpdateInternal(metaContacts);
            _internalDB.SaveContacts(metaContacts);
        }

        void GetContactsForFilteringWorker(
            IProgressNotification progress,
            IContactsManager managerPC,
            ContactsManagerID managerHSID,
            SynchronizationParameters parameters
            )
        {
            try
            {
                _progress = progress;
                _finishResult = FinishResult.Failure;
                // With no PC manager, the run returns an empty collection, and the finally block
                // still reports Failure to the caller.
                if (null == managerPC)
                {
                    _contactsForFiltering = new ContactWithMetaDataCollection();
                    return;
                }
                _progress = progress;
                // This must be set before GetContactsFromInternalDB, which reads
                // _managerPC.GetID() to build its lookup.
                _managerPC = managerPC;
                ContactWithMetaDataCollection metaContactsHS = GetContactsFromInternalDB(managerHSID);
                ContactCollection contactsPC = new ContactCollection();
                ProgressNotificationDelegated progressPC;
                // Progress, message and transfer callbacks from the PC manager are forwarded to
                // _progress. The finish callback is only stored in fields, so the caller gets
                // exactly one OnFinish, the one sent from the finally block.
                progressPC = new ProgressNotificationDelegated(
                                                        new DelegateProgress(ProgressCall),
                                                        new DelegateMessage(MessageCall),
                                                        new DelegateFinish(FinishCallback),
                                                        new DelegateContactTranfer(ContactTransferCall)
                                                        );
                // If the manager is not valid, contactsPC stays empty and _finishResult stays
                // Failure, so the check below throws and the run ends with a null result.
                if (managerPC.IsValid())
                {
                    contactsPC = managerPC.GetContacts(progressPC);
                }

                // For example, if the manager reported Fail_AppCancelled, the cancel exception is
                // thrown. If it reported Failure, or never reported at all, the generic exception
                // is thrown. Only Success goes on to the merge.
                if (_finishResult == FinishResult.Fail_AppCancelled)
                {
                    throw new CheckCancelAndNotifyException();
                }
                else if (_finishResult != FinishResult.Success)
                {
                    throw new Exception("Error retrieving contacts.");
                }

                // Merges the PC contacts into the HS metadata collection under the given
                // parameters, and that same HS collection becomes the result.
                ContactEngine.ProduceFilteringContacts(
                    metaContactsHS,
                    contactsPC,
                    parameters
                    );

                _contactsForFiltering = metaContactsHS;
            }
            catch (Exception)
            {
                // Any exception clears the result. A specific failure such as Fail_AppCancelled is
                // kept, while Success is turned into Failure, for example when the merge throws
                // after a successful read.
                _contactsForFiltering = null;
                if (_finishResult == FinishResult.Success)
                {
                    _finishResult = FinishResult.Failure;
                }
            }
            finally
            {
                // Clearing the manager here stops a later Cancel from reaching a finished run. The
                // finish notice goes through the null-safe helper, so a null notifier is allowed.
                _managerPC = null;
                ProgressNotificationDelegated.CallOnFinish(_progress, _finishResult, _lastHelpContext);
            }
        }

        private ContactWithMetaDataCollection GetContactsFromInternalDB(ContactsManagerID managerHSID)
        {
            try
            {
                // The stored metadata is looked up by the PC manager's ID together with the HS ID.
                return _internalDB.GetContacts(_managerPC.GetID(), managerHSID);
            }
            catch (Exception)
            {
                // On any lookup error it falls back to an empty collection with the same two IDs;
                // note that this constructor takes the HS ID first, the opposite order from
                // GetContacts.
                return new ContactWithMetaDataCollection(managerHSID, _managerPC.GetID());
            }
        }

        private void ProgressCall(float percent)
        {
            ProgressNotificationDelegated.CallOnProgress(_progress, percent);
        }

        private void FinishCallback(FinishResult result, UserHelpContext context)
        {
            // Called on the manager's thread during GetContacts. It stores the outcome so the
            // worker can check it right after GetContacts returns.
            _finishResult = result;
            _lastHelpContext = context;
        }

        private void MessageCall(string message, MessageType type, UserHelpContext context)
        {
            ProgressNotificationDelegated.CallOnMessage(_progress, message, type, context);
        }

        private void ContactTransferCall(int current, int total, Contact.ContactOperationType operation)
        {
            ProgressNotificationDelegated.CallOnContactTransfer(_progress, current, total, operation);
        }

    }


    /// <summary>
    /// The managers, result fields, help context and notifier used here are inherited from
    /// BaseContactsManagerAccessor and are reset by RetrieveContacts before each run.
    /// </summary>
    public class ContactReaderCaller : BaseContactsManagerAccessor
    {
        #region Private members

        private delegate void AsyncContactsReadDelegate(IContactsManager manager, IProgressNotification progress);
        private delegate void WorkerDelegate();

        private void AsyncContactsReadDelegateImpl(IContactsManager m, IProgressNotification progress)
        {
            // The same method serves both sides. It reads through the given manager and reports
            // only through that side's progress object.
            m.GetContacts(progress);
        }

        private void WorkerDelegateImpl()
        {
            // A null manager is treated the same as an invalid one, so neither side is read unless
            // both are usable.
            if (_managerHS == null || !_managerHS.IsValid())
                _finishResultHS = FinishResult.Fail_InvalidSettings;
            if (_managerPC == null || !_managerPC.IsValid())
                _finishResultPC = FinishResult.Fail_InvalidSettings;
            // When both sides are invalid the context is InvalidOutlookAndGontact, when only HS is
            // invalid it is InvalidSettingsContact, and when only PC is invalid it is
            // InvalidOutlookAndGontact again. Each case sends one finish and returns without
            // reading.
            if (_finishResultHS == FinishResult.Fail_InvalidSettings && _finishResultPC == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidOutlookAndGontact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            if (_finishResultHS == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidSettingsContact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            if (_finishResultPC == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidOutlookAndGontact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            // Two separate delegate instances are used so that each BeginInvoke is matched with
            // its own EndInvoke.
            AsyncContactsReadDelegate hsWorkerCall = new AsyncContactsReadDelegate(AsyncContactsReadDelegateImpl);
            AsyncContactsReadDelegate pcWorkerCall = new AsyncContactsReadDelegate(AsyncContactsReadDelegateImpl);

            // No contact-transfer delegate is given, so transfer notices from the reads are
            // dropped.
            ProgressNotificationDelegated hsProgress = new ProgressNotificationDelegated(
                new DelegateProgress(OnProgressHS),
                new DelegateMessage(OnMessageForward),
                new DelegateFinish(OnFinishHS)
                );

            ProgressNotificationDelegated pcProgress = new ProgressNotificationDelegated(
                new DelegateProgress(OnProgressPC),
                new DelegateMessage(OnMessageForward),
                new DelegateFinish(OnFinishPC)
                );

            // Both reads start before either is awaited, so the HS and PC sides run at the same
            // time on pool threads.
            IAsyncResult hsASync = hsWorkerCall.BeginInvoke(_managerHS, hsProgress, null, null);
            IAsyncResult pcASync = pcWorkerCall.BeginInvoke(_managerPC, pcProgress, null, null);

            // EndInvoke blocks until that read ends and rethrows any exception it raised. An HS
            // exception therefore leaves this method before the PC read is awaited and before the
            // final finish is sent.
            hsWorkerCall.EndInvoke(hsASync);
            pcWorkerCall.EndInvoke(pcASync);

            // One combined finish is sent only after both sides have completed.
            ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
        }
        #endregion

        #region Public members
        /**
         * @brief   This functions start asynch contact reading from hanset and PC.
         *
         * @param   IContactManager managerPC       PC contact manager interface.
         * @param   IContactManager managerHS       HS contact manager interface.
         * @param   IProgressNotication progress    progress callback iterface.
         */
        public void RetrieveContacts(
            IContactsManager managerPC,
            IContactsManager managerHS,
            IProgressNotification progress
            )
        {
            _asyncResult = null;

            _managerHS = managerHS;
            _managerPC = managerPC;
            _progress = progress;
            // Both sides start each run as Failure, so no earlier run's outcome carries over, and
            // each side's result changes only through the checks or finish callbacks of this run.
            _finishResultPC = FinishResult.Failure;
            _finishResultHS = FinishResult.Failure;
            _lastUserHelpContext = UserHelpContext.None;

            WorkerDelegate worker = new WorkerDelegate(WorkerDelegateImpl);
            // The worker is started on a pool thread, so RetrieveContacts returns before any check
            // or read has happened.
            _asyncResult = worker.BeginInvoke(null, null);
        }
        #endregion
    }

    public class ContactWriterCaller : BaseContactsManagerAccessor
    {
        #region Protected

        /**
         * @brief   Callback called to provide information when a contact is transfered to Handset.
         *          Not to be called if contatcs agreement fails.
         *
         * @param   current     Current contact synchronized.
         * @param   total       Total count of contacts to synchronize.
         * @param   operation   Contact operation to be performed for this contact.
         */
        override protected void OnContactTranferHS(int current, int total, Contact.ContactOperationType operation)
        {
            // Locking on this object makes concurrent calls to this method, and any other code
            // that locks the same object, run one at a time while they update the transfer
            // counters.
            lock (this)
            {
                // Contacts that are not changed are skipped, so they move neither the counters nor
                // the caller's transfer display.
                if (operation == Contact.ContactOperationType.NotChanged)
                {
                    return;
                }

                // The counters take the values reported by the manager, so the HS total seeded in
                // SetContacts is replaced by the manager's total.
                _currentTransferHS = current;
                _totalTransferHS = total;

                CallOnContactTransfer(operation);
            }
        }
        #endregion

        #region Private members
        /**
         * @brief   Delegate of asynchronous function to write contacts to PC or Handset.
         *
         * @param   manager : reference to the contacts manager to contact
         * @param   progress : progress callback interface.
         * @param   contactsToChange : collection with changes to apply.
         */
        private delegate void AsyncContactsWriteDelegate(
                            IContactsManager manager,
                            IProgressNotification progress,
                            ContactCollection contactsToChange);

        private delegate void WorkerDelegate(
                            ContactCollection contactsToChangePC,
                            ContactCollection contactsToChangeHS);

        /**
         * @brief   Asynchronous function implemetation to write contacts to PC or Handset.
         *
         * @param   manager : reference to the contacts manager to contact
         * @param   progress : progress callback interface.
         * @param   contactsToChange : collection with changes to apply.
         */
        private void AsyncContactsWriteDelegateImpl(
                            IContactsManager m,
                            IProgressNotification progress,
                            ContactCollection contactsToChange)
        {
            // Applies one side's change set through that side's manager and reports through that
            // side's progress object.
            m.SetContacts(progress, contactsToChange);
        }


        private void WorkerDelegateImpl(
                            ContactCollection contactsToChangePC,
                            ContactCollection contactsToChangeHS)
        {
            // Unlike the reader, there is no null check here, so both managers must be non-null
            // when SetContacts is called.
            if (!_managerHS.IsValid())
            {
                _finishResultHS = FinishResult.Fail_InvalidSettings;
            }
            if (!_managerPC.IsValid())
            {
                _finishResultPC = FinishResult.Fail_InvalidSettings;
            }

            // The same decision table as the reader: both invalid gives InvalidOutlookAndGontact,
            // only HS invalid gives InvalidSettingsContact, and only PC invalid gives
            // InvalidOutlookAndGontact. Each case sends one finish and returns without writing.
            if (_finishResultHS == FinishResult.Fail_InvalidSettings && _finishResultPC == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidOutlookAndGontact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            if (_finishResultHS == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidSettingsContact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            if (_finishResultPC == FinishResult.Fail_InvalidSettings)
            {
                _lastUserHelpContext = UserHelpContext.InvalidOutlookAndGontact;
                ProgressNotificationDelegated.CallOnFinish(_progress, OperationResult, _lastUserHelpContext);
                return;
            }

            AsyncContactsWriteDelegate hsWorkerCall = new AsyncContactsWriteDelegate(AsyncContactsWriteDelegateImpl);
            AsyncContactsWriteDelegate pcWorkerCall = new AsyncContactsWriteDelegate(AsyncContactsWriteDelegateImpl);

            // Unlike the reader, both sides get a transfer delegate, so each written contact is
            // routed into this class's per-side transfer handlers.
            ProgressNotificationDelegated hsProgress = new ProgressNotificationDelegated(
                new DelegateProgress(OnProgressHS),
                new DelegateMessage(OnMessageForward),
                new DelegateFinish(OnFinishHS),
                new DelegateContactTranfer(OnContactTranferHS)
                );

            ProgressNotificationDelegated pcProgress = new ProgressNotificationDelegated(
                new DelegateProgress(OnProgressPC),
                new DelegateMessage(OnMessageForward),
                new DelegateFinish(OnFinishPC),
                new DelegateContactTranfer(OnContactTranferPC)
                );

            // The HS manager gets the HS change set and the PC manager gets the PC set, and both
            // writes run at the same time.
            IAsyncResult hsASync = hsWorkerCall.BeginInvoke(_managerHS, hsProgress, contactsToChangeHS, null, null);
            IAsyncResult pcASync = pcWorkerCall.BeginInvoke(_managerPC, pcProgress, contactsToChangePC, null, null);

            // These calls wait for both writes in order. An exception from the HS write is
            // rethrown before the PC write is awaited and before the finish is sent.
            hsWorkerCall.EndInvoke(hsASync);
            pcWorkerCall.EndInvoke(pcASync);

            // This calls the notifier directly instead of through CallOnFinish, so a non-null
            // notifier is required on this path.
            _progress.OnFinish(OperationResult, _lastUserHelpContext);
        }
        #endregion

        #region public functions

        /**
         * @brief   Saves the contacts in both handsets an PC.
         *              This functions start asynch contact writing from hanset and PC.
         *
         * @param   managerPC : PC contact manager interface.
         * @param   managerHS : HS contact manager interface.
         * @param   contactsToChangePC : Contact updates to PC.
         * @param   contactsToChangeHS : Contact updates to HS.
         * @param   progress : progress callback interface.
         */
        public void SetContacts(
            IContactsManager managerPC,
            IContactsManager managerHS,
            ContactCollection contactsToChangePC,
            ContactCollection contactsToChangeHS,
            IProgressNotification progress
            )
        {
            _asyncResult = null;

            _managerHS = managerHS;
            _managerPC = managerPC;
            _progress = progress;
            _finishResultPC = FinishResult.Failure;
            _finishResultHS = FinishResult.Failure;
            _lastUserHelpContext = UserHelpContext.None;
            // Both change collections must be non-null. Their counts seed the transfer totals
            // before the worker starts and before any transfer callback arrives.
            _totalTransferHS = contactsToChangeHS.CountContactsToSynchronize;
            _totalTransferPC = contactsToChangePC.CountContactsToSynchronize;

            WorkerDelegate worker = new WorkerDelegate(WorkerDelegateImpl);
            // Returns at once; the checks and writes happen on the pool thread.
            _asyncResult = worker.BeginInvoke(contactsToChangePC, contactsToChangeHS, null, null);
        }
        #endregion
    }

    /**
     * @brief   Auxiliary class for contact managaer delegates and callbacks.
     */
    public class ProgressNotificationDelegated : IProgressNotification
    {
        #region private members

        /// <summary>
        /// Any of these delegates may be null, and the matching interface method then does nothing,
        /// so a caller wires up only the callbacks it needs.
        /// </summary>
        private DelegateFinish _finishDelegate;
        private DelegateMessage _messageDelegate;
        private DelegateProgress _progressDelegate;
        private DelegateContactTranfer _contactsTransferDelegate;
        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Creates a notifier that does nothing until delegates are assigned through the setters
        /// below.
        /// </summary>
        public ProgressNotificationDelegated()
            :
            base()
        {
            _finishDelegate = null;
            _messageDelegate = null;
            _progressDelegate = null;
            _contactsTransferDelegate = null;
        }

        /// <summary>
        /// The overloads leave every delegate they do not take as null.
        /// </summary>
        public ProgressNotificationDelegated(DelegateProgress progress)
        {
            _finishDelegate = null;
            _messageDelegate = null;
            _contactsTransferDelegate = null;
            _progressDelegate = progress;
        }

        public ProgressNotificationDelegated(DelegateProgress progress, DelegateFinish finish)
        {
            _finishDelegate = finish;
            _messageDelegate = null;
            _contactsTransferDelegate = null;
            _progressDelegate = progress;
        }

        public ProgressNotificationDelegated(DelegateProgress progress, DelegateMessage message)
        {
            _finishDelegate = null;
            _contactsTransferDelegate = null;
            _messageDelegate = message;
            _progressDelegate = progress;
        }

        public ProgressNotificationDelegated(DelegateProgress progress, DelegateMessage message, DelegateFinish finish)
        {
            _finishDelegate = finish;
            _messageDelegate = message;
            _progressDelegate = progress;
            _contactsTransferDelegate = null;
        }

        public ProgressNotificationDelegated(DelegateProgress progress,
                                            DelegateMessage message,
                                            DelegateFinish finish,
                                            DelegateContactTranfer contacttransfer)
        {
            _finishDelegate = finish;
            _messageDelegate = message;
            _progressDelegate = progress;
            _contactsTransferDelegate = contacttransfer;
        }

        #endregion

        /// Static members
        static public void CallOnFinish(IProgressNotification progress, FinishResult result, UserHelpContext context)
        {
            // The static helpers accept a null notifier and skip the call, which lets workers pass
            // along whatever notifier they were given.
            if (null != progress)
            {
                progress.OnFinish(result, context);
            }
        }

        static public void CallOnMessage(IProgressNotification progress, string message, MessageType type, UserHelpContext context)
        {
            if (null != progress)
            {
                progress.OnMessage(message, type, context);
            }
        }

        static public void CallOnProgress(IProgressNotification progress, float percent)
        {
            if (null != progress)
            {
                progress.OnProgress(percent);
            }
        }

        static public void CallOnContactTransfer(
            IProgressNotification progress,
            int current, int total, Contact.ContactOperationType operation)
        {
            if (null != progress)
            {
                progress.OnContactTransfer(current, total, operation);
            }
        }

        #region IProgressNotication Members

        /**
         * @brief : Callback to be call when operations is completed. This informs the result of the operation.
         */
        public void OnFinish(FinishResult result, UserHelpContext context)
        {
            // The finish call goes to the assigned delegate on the calling thread, which here is
            // usually the manager's worker thread.
            if (_finishDelegate != null)
            {
                _finishDelegate(result, context);
            }
        }

        /**
         * @brief : Callback to provide messages and information.
         */
        public void OnMessage(string message, MessageType type, UserHelpContext context)
        {
            if (_messageDelegate != null)
            {
                _messageDelegate(message, type, context);
            }
        }

        /**
         * @brief : Callback to provide progress information.
         */
        public void OnProgress(float percent)
        {
            if (_progressDelegate != null)
            {
                _progressDelegate(percent);
            }
        }

        public void OnContactTransfer(int current, int total, Contact.ContactOperationType operation)
        {
            if (_contactsTransferDelegate != null)
            {
                _contactsTransferDelegate(current, total, operation);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// These setters are write-only and can replace a delegate after construction; later
        /// callbacks use the new delegate.
        /// </summary>
        public DelegateFinish FinishDelegate
        {
            set
            {
                _finishDelegate = value;
            }
        }
        public DelegateMessage MessageDelegate
        {
            set
            {
                _messageDelegate = value;
            }
        }
        public DelegateProgress ProgressDelegate
        {
            set
            {
                _progressDelegate = value;
            }
        }

        public DelegateContactTranfer ContactsTransferDelegate
        {
            set
            {
                _contactsTransferDelegate = value;
            }
        }

        #endregion

        #region IProgressNotification Members

        /// <summary>
        /// Intentionally empty: marquee requests are accepted and ignored.
        /// </summary>
        public void SetProgressBarCanGoMarquee(bool Enabled)
        {
        }

        #endregion
    }

    /// <summary>
    /// Holds the synchronization options. Only ClipPictureSync can change after construction.
    /// </summary>
    public class SynchronizationParameters
    {
        private ConflictResolveType _defaultConflictResolvePreference;
        private bool _defaultToSynchronizeNewHSContacts;
        private bool _defaultToSynchronizeNewPCContacts;
        private ConversionNumbers.AreaCodesConf _areaCodesConfiguration;
        private bool _clipPictureSync;

        /// <summary>
        /// Note the argument order: the PC flag comes first and is stored as
        /// DefaultToSynchronizeNewPCContacts, then the HS flag.
        /// </summary>
        public SynchronizationParameters(bool defaultToSynchronizePCContacts,
                                          bool defaultToSynchronizeNewHSContacts,
                                          ConflictResolveType defaultConflictResolvePreference,
                                          ConversionNumbers.AreaCodesConf acc)
        {
            _defaultToSynchronizeNewPCContacts = defaultToSynchronizePCContacts;
            _defaultToSynchronizeNewHSContacts = defaultToSynchronizeNewHSContacts;
            _defaultConflictResolvePreference = defaultConflictResolvePreference;
            _areaCodesConfiguration = acc;
            // Picture clipping is off unless a caller turns it on through the setter.
            _clipPictureSync = false;
        }

        public ConflictResolveType DefaultConflictResolvePreference
        {
            get
            {
                return _defaultConflictResolvePreference;
            }
        }

        public bool DefaultToSynchronizeNewHSContacts
        {
            get
            {
                return _defaultToSynchronizeNewHSContacts;
            }
        }
        public bool DefaultToSynchronizeNewPCContacts
        {
            get
            {
                return _defaultToSynchronizeNewPCContacts;
            }
        }

        public ConversionNumbers.AreaCodesConf AreaCodes
        {
            get
            {
                return _areaCodesConfiguration;
            }
        }

        public bool ClipPictureSync
        {
            get
            {
                return _clipPictureSync;
            }
            set
            {
                _clipPictureSync = value;
            }
        }
    }
}
