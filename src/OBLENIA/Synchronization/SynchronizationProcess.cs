/*
 * Runs a contact synchronization between a PC contact manager and a handset contact manager on a
 * background thread, either in one pass or as two calls that share state held in fields. The full
 * run reads both managers, loads the stored contact pairing from the internal database, matches,
 * builds write commands per manager, writes them, collects per-contact results, saves the pairing
 * back and reports the outcome. Part 1 stops after matching, and part 2 resumes from command
 * production using the matched collection part 1 left in `_contactsFromInternalDB`. Each step
 * reports weighted overall progress through `IProgressNotification`. Cancellation unwinds the
 * worker by throwing `CheckCancelAndNotifyException`.
 */
using System;
using System.Threading;
using InternalDB;
using InternalDB.Interfaces;
using Oblenia.Wording;
using Melvinor.Diagnostics;


namespace OBLENIA.Synchronization
{
  class SynchronizationProcess
  {
    #region internal variables

    /// <summary>
    /// Store of contact pairings keyed by both managers' IDs; it is read before matching and
    /// written after the managers report their results.
    /// </summary>
    private InternalDataBase _internalDB;

    /// <summary>
    /// Filled by `ContactEngine.ProduceCommandsForManager` through `ref`. A non-zero count makes
    /// `FinishSynchronization` report conflicts.
    /// </summary>
    private ContactWithMetaDataCollection _conflictResolvePreferences = new ContactWithMetaDataCollection();
    /// <summary>
    /// Zeroed in `UpdateResultsFromManager` and then incremented by the engine through `ref`. It is
    /// read by `FinishSynchronization` and the public getter.
    /// </summary>
    private int _NotStoredOnHSCount = 0;
    private int _NotStoredCallerPictures = 0;

    // Synchronization
    private IProgressNotification _progress;
    /// <summary>
    /// The reader and writer are kept in fields so that `Cancel`, called from another thread, can
    /// reach whichever one is running. Both are null until their step first runs.
    /// </summary>
    private ContactReaderCaller _contactReader = null;
    private ContactWriterCaller _contactWriter = null;
    /// <summary>
    /// Set by `Cancel` from the caller's thread. It is read by the worker only at step boundaries
    /// that pass `checkCancel` = true.
    /// </summary>
    private bool _cancelFlag = false;
    private SynchronizationParameters _synchronizationParameters = null;
    private IContactsManager _managerPC = null;
    private IContactsManager _managerHS = null;
    /// <summary>
    /// The matched contact set. The start methods for the full run and part 1 set it to null, and
    /// the worker loads it in `GetContactsFromInternalDB`.
    /// </summary>
    private ContactWithMetaDataCollection _contactsFromInternalDB = null;
    static Logger log = new Logger("SynchronizationProcess");
    #endregion

    #region construction / destruction

    public SynchronizationProcess(InternalDataBase internalDB)
    {
      _internalDB = internalDB;
    }
    #endregion

    #region synchronization

    public int NotStoredOnHSCount
    {
      get { return _NotStoredOnHSCount; }
    }

    public int NotStoredCallerPictures
    {
      get { return _NotStoredCallerPictures; }
    }

    /// <summary>
    /// This function provides the contacts for the conflict preferences
    /// </summary>
    /// <returns></returns>
    public ContactWithMetaDataCollection GetContactsForConflictResolving()
    {
      return _conflictResolvePreferences;
    }

    /// <summary>
    /// This function provides the matched contacts
    /// </summary>
    /// <returns></returns>
    public ContactWithMetaDataCollection GetMatchedContacts()
    {
      // Returns null between the start of a full run or part 1 and the worker's database load
      // step.
      return _contactsFromInternalDB;
    }

    /// <summary>
    /// This method starts the synchronization process in its own thread
    /// </summary>
    /// <param name="managerPC"></param>
    /// <param name="managerHS"></param>
    /// <param name="progress"></param>
    /// <returns></returns>
    public void SynchronizeContacts(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _cancelFlag = false;

      _synchronizationParameters = parameters;
      _progress = progress;
      _managerHS = managerHS;
      _managerPC = managerPC;
      // Clearing this makes `GetMatchedContacts` return null until the new worker has loaded the
      // database.
      _contactsFromInternalDB = null;

      // Returns as soon as the thread is started. The result arrives only through the progress
      // callbacks.
      PerformContactSynchronization("SynchronizeContactsWorker", new ThreadStart(SynchronizeContactsWorker));
    }

    private void PerformContactSynchronization(string name, ThreadStart SynchronizationWorker)
    {
      Thread thread = new Thread(SynchronizationWorker);
      // Appends the thread's hash code as 8 uppercase hex digits; for example, hash 255 gives
      // "SynchronizeContactsWorker000000FF".
      thread.Name = name + thread.GetHashCode().ToString("X8");
      thread.Start();
    }

    /// <summary>
    /// Runs retrieval, the database load and matching, then reports `Success` so the caller can
    /// inspect the matched contacts before starting part 2.
    /// </summary>
    public void AdvanceSynchronizeContactsPart1o2(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _cancelFlag = false;

      _synchronizationParameters = parameters;
      _progress = progress;
      _managerHS = managerHS;
      _managerPC = managerPC;
      _contactsFromInternalDB = null;

      PerformContactSynchronization("SynchronizeContactsWorker1o2", new ThreadStart(SynchronizeContactsWorker1o2));
    }

    public void AdvanceSynchronizeContactsPart2o2(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _cancelFlag = false;

      _synchronizationParameters = parameters;
      _progress = progress;
      _managerHS = managerHS;
      // `_contactsFromInternalDB` is left as it is, because the part 2 worker starts at command
      // production and consumes the collection matched by part 1.
      _managerPC = managerPC;

      PerformContactSynchronization("SynchronizeContactsWorker2o2", new ThreadStart(SynchronizeContactsWorker2o2));
    }

    /// <summary>
    /// This function cancels the synchronization process.
    /// </summary>
    public void Cancel()
    {
      // The flag is set first so that the worker's next step-boundary check sees it. The reader
      // and writer cancels then interrupt a transfer that is in progress.
      _cancelFlag = true;

      if (_contactReader != null)
      {
        _contactReader.Cancel();
      }
      if (_contactWriter != null)
      {
        _contactWriter.Cancel();
      }
    }

    /// <summary>
    /// Each step selects a band of overall progress in `CalculateTotalProgressAndCheckCancel`.
    /// </summary>
    private enum SynchronizationStep
    {
      RetrievingContacts,
      GetContactsFromInternalDB,
      Matching,
      ProduceCommands,
      SetContacts,
      UpdateInternalDB,
      Finish
    }

    /// <summary>
    /// This method checks the cancel flag and notifies the progress client accordingly.
    /// </summary>
    private void CheckCancelAndNotify()
    {
      // Reports 100% and a `Cancel` finish, then throws. Each worker catches this exception
      // silently, so no second finish notification is sent.
      if (_cancelFlag)
      {
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.Finish, false);
        ProgressNotificationDelegated.CallOnFinish(_progress, FinishResult.Cancel, UserHelpContext.None);
        throw new CheckCancelAndNotifyException();
      }
    }

    /// <summary>
    /// Blocks the worker until the reader finishes. On return, `context` holds the reader's help
    /// context, which the worker passes to `FinishCall` if the result is not `Success`.
    /// </summary>
    private FinishResult GetContacts(ref UserHelpContext context)
    {
      FinishResult retVal = FinishResult.Success;

      try
      {
        _contactReader = new ContactReaderCaller();
        // Reader percentages are routed through `ProgressReaderCall`, which maps them into the
        // 0–35 band.
        ProgressNotificationDelegated progress = new ProgressNotificationDelegated(ProgressReaderCall, MessageCall, null, ContactTransferCall);
        _contactReader.RetrieveContacts(_managerPC, _managerHS, progress);
        retVal = _contactReader.WaitForFinish();
        context = _contactReader.LastUserHelpContext;
      }
      catch
      {
        throw;
      }
      return retVal;
    }

    private FinishResult SetContacts(InternalDB.ContactCollection commandsHS, InternalDB.ContactCollection commandsPC, ref UserHelpContext context)
    {
      FinishResult retVal = FinishResult.Success;

      try
      {
        _contactWriter = new ContactWriterCaller();
        // Writer percentages are routed through `ProgressWriterCall`, which maps them into the
        // 45–95 band.
        ProgressNotificationDelegated progress = new ProgressNotificationDelegated(ProgressWriterCall, MessageCall, null, ContactTransferCall);
        // The writer takes the PC commands before the HS commands, the reverse of this method's
        // parameter order.
        _contactWriter.SetContacts(_managerPC, _managerHS, commandsPC, commandsHS, progress);
        retVal = _contactWriter.WaitForFinish();
        context = _contactWriter.LastUserHelpContext;
      }
      catch
      {
        throw;
      }
      return retVal;
    }

    /// <summary>
    /// If loading throws, an empty collection built from the two manager IDs is used instead, so
    /// the later steps always get a non-null collection.
    /// </summary>
    private void GetContactsFromInternalDB()
    {
      try
      {
        _contactsFromInternalDB = _internalDB.GetContacts(_managerPC.GetID(), _managerHS.GetID());
      }
      catch
      {
        _contactsFromInternalDB = new ContactWithMetaDataCollection(_managerHS.GetID(), _managerPC.GetID());
      }
    }

    private void Matching()
    {
      try
      {
        // Matching takes the stored collection, both managers' retrieved results and the
        // parameters, and returns nothing. Later steps read only `_contactsFromInternalDB`.
        ContactEngine.Match(_contactsFromInternalDB, _managerPC.GetResults(), _managerHS.GetResults(), _synchronizationParameters);
      }
      catch
      {
        throw;
      }
    }

    private void ProduceCommandsForManagers(out ContactCollection commandsHS, out ContactCollection commandsPC)
    {
      try
      {
        // Produces one command collection per manager and can replace or fill the conflict list
        // through `ref`.
        ContactEngine.ProduceCommandsForManager(_contactsFromInternalDB, out commandsHS, out commandsPC, ref _conflictResolvePreferences, _synchronizationParameters);
      }
      catch
      {
        throw;
      }
    }

    private void UpdateResultsFromManager()
    {
      // Both counters are zeroed here because the engine adds to them rather than assigning them.
      _NotStoredOnHSCount = 0;
      _NotStoredCallerPictures = 0;
      ContactEngine.UpdateResultsFromManager(_contactsFromInternalDB, _managerHS.GetResults(), _managerPC.GetResults(), ref _NotStoredOnHSCount, ref _NotStoredCallerPictures, _synchronizationParameters.AreaCodes);
    }

    /// <summary>
    /// This function sends the corresponding messages to the caller
    /// </summary>
    private void FinishSynchronization()
    {
      // With no problem, the outcome is `Success` with context `None`. With exactly one problem,
      // it is `Success` with that problem's help context. With two or more, each problem gets a
      // warning message and then `PartialSuccess` with `None`; for example, 3 contacts not stored
      // and 2 conflicts give two warnings and then `PartialSuccess`.
      bool hsStoreFailed = _NotStoredOnHSCount > 0;
      bool hasConflicts = _conflictResolvePreferences != null && _conflictResolvePreferences.Count > 0;
      bool picturesNotStored = _NotStoredCallerPictures > 0;

      if (!hsStoreFailed && !hasConflicts && !picturesNotStored)
      {
        FinishCall(FinishResult.Success, UserHelpContext.None);
        return;
      }

      if (hsStoreFailed && !hasConflicts && !picturesNotStored)
      {
        FinishCall(FinishResult.Success, UserHelpContext.HSStoreFailed);
        return;
      }

      if (!hsStoreFailed && hasConflicts && !picturesNotStored)
      {
        FinishCall(FinishResult.Success, UserHelpContext.ConflictResolution);
        return;
      }

      if (!hsStoreFailed && !hasConflicts && picturesNotStored)
      {
        FinishCall(FinishResult.Success, UserHelpContext.BigPhoto);
        return;
      }

      if (hsStoreFailed)
      {
        MessageCall(string.Format(CommonWording.UI_TEXT_HSSTOREFAILED, _NotStoredOnHSCount), MessageType.Warning, UserHelpContext.HSStoreFailed);
      }
      if (hasConflicts)
      {
        MessageCall(string.Format(CommonWording.UI_TEXT_CONFLICTS, _conflictResolvePreferences.Count), MessageType.Warning, UserHelpContext.ConflictResolution);
      }
      if (picturesNotStored)
      {
        MessageCall(string.Format(CommonWording.UI_CLIP_NOTENOUGHSPACE, _NotStoredCallerPictures) + " " + CommonWording.UI_CLIP_MANAGEPICTURES, MessageType.Warning, UserHelpContext.BigPhoto);
      }
      FinishCall(FinishResult.PartialSuccess, UserHelpContext.None);
    }

    private void UpdateInternalDB()
    {
      try
      {
        // Save errors are swallowed, so a failed save does not change the reported result.
        _internalDB.SaveContacts(_contactsFromInternalDB);
      }
      catch
      {
      }
    }

    /// <summary>
    /// This function runs all real synchonization steps in its own thread
    /// </summary>
    private void SynchronizeContactsWorker()
    {   
      // Cancellation is only checked after each step up to command production. From `SetContacts`
      // on, a set flag no longer stops the run, although the writer's own cancel can make
      // `SetContacts` return a non-`Success` result.
      try
      {
        UserHelpContext context = UserHelpContext.ContactsRetrieving;
        FinishResult returnValue = GetContacts(ref context);
        if (returnValue != FinishResult.Success)
        {
          FinishCall(returnValue, context);
          return;
        }
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.RetrievingContacts, true);
      
        GetContactsFromInternalDB();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.GetContactsFromInternalDB, true);
      
        Matching();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.Matching, true);
      
        ContactCollection commandsHS;
        ContactCollection commandsPC;
        ProduceCommandsForManagers(out commandsHS, out commandsPC);
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.ProduceCommands, true);
      
        // Defaults the help context. On failure, the writer's `LastUserHelpContext` overwrites it.
        context = UserHelpContext.ContactsRetrieving;
        returnValue = SetContacts(commandsHS, commandsPC, ref context);
        if (returnValue != FinishResult.Success)
        {
          FinishCall(returnValue, context);
          return;
        }
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.SetContacts, false);
      
        UpdateResultsFromManager();
        // A percent of 10 in the `UpdateInternalDB` band gives 95 + 0.05 × 10 = 95.5 overall.
        CalculateTotalProgressAndCheckCancel(10, SynchronizationStep.UpdateInternalDB, false);
      
        UpdateInternalDB();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.Finish, false);
      
        FinishSynchronization();
      }
      catch (CheckCancelAndNotifyException)
      {
      }
      catch
      {
        FinishCall(FinishResult.Error, UserHelpContext.ContactsRetrieving);
      }
    }

    /// <summary>
    /// This function runs all real synchonization steps in its own thread
    /// </summary>
    private void SynchronizeContactsWorker1o2()
    {
      try
      {
        UserHelpContext context = UserHelpContext.ContactsRetrieving;
        FinishResult returnValue = GetContacts(ref context);
        if (returnValue != FinishResult.Success)
        {
          FinishCall(returnValue, context);
          return;
        }
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.RetrievingContacts, true);

        GetContactsFromInternalDB();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.GetContactsFromInternalDB, true);

        Matching();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.Matching, true);

        // Part 1 ends without `FinishSynchronization`, so conflicts and store counters are not
        // reported at this point.
        FinishCall(FinishResult.Success, UserHelpContext.None);
      }
      catch (CheckCancelAndNotifyException)
      {
      }
      catch
      {
        FinishCall(FinishResult.Error, UserHelpContext.ContactsRetrieving);
      }
    }

    private void SynchronizeContactsWorker2o2()
    {
      try
      {
        ContactCollection commandsHS;
        ContactCollection commandsPC;
        ProduceCommandsForManagers(out commandsHS, out commandsPC);
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.ProduceCommands, true);

        UserHelpContext context = UserHelpContext.ContactsRetrieving;
        FinishResult returnValue = SetContacts(commandsHS, commandsPC, ref context);
        if (returnValue != FinishResult.Success)
        {
          FinishCall(returnValue, context);
          return;
        }
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.SetContacts, false);

        UpdateResultsFromManager();
        CalculateTotalProgressAndCheckCancel(10, SynchronizationStep.UpdateInternalDB, false);

        UpdateInternalDB();
        CalculateTotalProgressAndCheckCancel(100, SynchronizationStep.Finish, false);

        FinishSynchronization();
      }
      catch (CheckCancelAndNotifyException)
      {
      }
      catch
      {
        FinishCall(FinishResult.Error, UserHelpContext.ContactsRetrieving);
      }
    }

    private void ProgressReaderCall(float percent)
    {
      // Reader progress of 50% becomes 17.5% overall. No cancel check is made here.
      CalculateTotalProgressAndCheckCancel(percent, SynchronizationStep.RetrievingContacts, false);
    }

    private void ProgressWriterCall(float percent)
    {
      CalculateTotalProgressAndCheckCancel(percent, SynchronizationStep.SetContacts, false);
    }

    private void MessageCall(string message, MessageType type, UserHelpContext context)
    {
      ProgressNotificationDelegated.CallOnMessage(_progress, message, type, context);
    }

    private void FinishCall(FinishResult result, UserHelpContext context)
    {
      ProgressNotificationDelegated.CallOnFinish(_progress, result, context);
    }

    private void ContactTransferCall(int current, int total, Contact.ContactOperationType operation)
    {
      ProgressNotificationDelegated.CallOnContactTransfer(_progress, current, total, operation);
    }

    /// <summary>
    /// The bands are 0–35 for retrieval, 35–40 for the database load, 40–42 for matching, 42–45 for
    /// commands, 45–95 for writing and 95–100 for the database update. `Finish` always reports 100.
    /// For example, `SetContacts` at 40% gives 45 + 0.5 × 40 = 65.
    /// </summary>
    private void CalculateTotalProgressAndCheckCancel(float percent, SynchronizationStep step, bool checkCancel)
    {
      float totalPercent = 0.0f;
      switch (step)
      {
        case SynchronizationStep.RetrievingContacts:
          totalPercent = 0.35f * percent;
          break;
        case SynchronizationStep.GetContactsFromInternalDB:
          totalPercent = 35+0.05f * percent;
          break;
        case SynchronizationStep.Matching:
          totalPercent = 35+5+0.02f * percent;
          break;
        case SynchronizationStep.ProduceCommands:
          totalPercent = 35+5+2+0.03f * percent;
          break;
        case SynchronizationStep.SetContacts:
          totalPercent = 35+5+2+3+0.5f* percent;
          break;
        case SynchronizationStep.UpdateInternalDB:
          totalPercent = 35+5+2+3+50+0.05f * percent;
          break;
        default:
          totalPercent = 100;
          break;
      }
      ProgressNotificationDelegated.CallOnProgress(_progress, totalPercent);
      if (checkCancel)
      {
        // The progress notification is sent before the cancel check, so a cancelled run still
        // reports this step's progress first.
        CheckCancelAndNotify();
      }
    }

    #endregion
  }

  /// <summary>
  /// Thrown only by `CheckCancelAndNotify`, to unwind a worker after the cancel finish has already
  /// been reported.
  /// </summary>
  public class CheckCancelAndNotifyException : ApplicationException
  {
    public CheckCancelAndNotifyException()
    {
    }
  }
}
