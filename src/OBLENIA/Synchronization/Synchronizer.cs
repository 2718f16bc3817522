using InternalDB;
using InternalDB.Interfaces;

namespace OBLENIA.Synchronization
{
  /// <summary>
  /// This class provides functions to synchronize the
  /// contacts of a contact manager with a connected
  /// handset
  /// </summary>
  public class Synchronizer
  {
    #region internal variables

    private InternalDataBase _internalDB = null;
    private ContactFiltering _contactFiltering = null;
    private SynchronizationProcess _synchronizationProcess = null;

    #endregion

    #region construction / destruction
    /// <summary>
    /// This constructor should be used in UC
    /// </summary>
    /// <param name="internalDBPath"></param>
    /// <param name="edp"></param>
    public Synchronizer(string internalDBPath, IExternalDataProvider edp)
    {
      _internalDB = InternalDataBase.GetInstance(internalDBPath, edp);
      // Both helpers get the same database instance, so filtering results and synchronization
      // state read and write one shared store.
      _contactFiltering = new ContactFiltering(_internalDB);
      _synchronizationProcess = new SynchronizationProcess(_internalDB);
    }

    #endregion

    #region synchronization

    /// <summary>
    /// Read from the synchronization helper, so the value reflects its own state.
    /// </summary>
    public int NotStoredOnHSCount
    {
      get	{ return _synchronizationProcess.NotStoredOnHSCount;	}
    }

    public int NotStoredCallerPictures
    {
      get	{ return _synchronizationProcess.NotStoredCallerPictures;	}
    }

    /// <summary>
    /// Returns the same instance the helpers use, so changes made through it are seen by filtering
    /// and synchronization.
    /// </summary>
    public InternalDataBase InteralDataBase
    {
      get	{ return _internalDB; }
    }

    /// <summary>
    /// This method starts the synchronization process in its own thread
    /// </summary>
    public void StartGetContactsForFiltering(IProgressNotification progress, IContactsManager managerPC, ContactsManagerID managerHSID, SynchronizationParameters parameters)
    {
      _contactFiltering.StartGetContactsForFiltering(progress, managerPC, managerHSID, parameters);
    }

    /// <summary>
    /// This function waits for an active asynchronous GetContactsForFiltering to finish.
    /// </summary>
    public void WaitForFinishGetContactsFiltering()
    {
      _contactFiltering.WaitForFinish();
    }

    /// <summary>
    /// This method provides private and shared contacts which have to be filtered.
    /// </summary>
    /// <returns></returns>
    public ContactWithMetaDataCollection GetContactsForFiltering()
    {
      return _contactFiltering.GetContactsForFiltering();
    }

    /// <summary>
    /// This method provides the contacts that were matched during the calculation of filtering
    /// </summary>
    /// <returns>contacts which were matched during the calculation of filtering</returns>
    public ContactWithMetaDataCollection GetMatchedContacts()
    {
      // Matched contacts come from the synchronization helper, not from the filtering helper.
      return _synchronizationProcess.GetMatchedContacts();
    }

    /// <summary>
    /// Only the filtering helper is cancelled; a running synchronization keeps going unless
    /// SynchronizationCancel is also called.
    /// </summary>
    public void GetContactsForFilteringCancel()
    {
      _contactFiltering.Cancel();
    }

    /// <summary>
    /// This method sets the filter options for the private and shared contacts
    /// which was returned by the function 'GetContactsForFiltering'.
    /// </summary>
    /// <param name="metaContacts"></param>
    public void SetContactsFiltering(ContactWithMetaDataCollection metaContacts)
    {
      _contactFiltering.SetContactsFiltering(metaContacts);
    }

    /// <summary>
    /// This function provides the contacts for the conflict preferences
    /// </summary>
    /// <returns></returns>
    public ContactWithMetaDataCollection GetContactsForConflictResolving()
    {
      return _synchronizationProcess.GetContactsForConflictResolving();
    }

    public void SynchronizeContacts(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _synchronizationProcess.SynchronizeContacts(parameters, managerPC, managerHS, progress);
    }

    /// <summary>
    /// Forwards to the first of the two advanced synchronization parts; SynchronizeContactsEx2o2
    /// forwards to the second, on the same helper.
    /// </summary>
    public void SynchronizeContactsEx1o2(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _synchronizationProcess.AdvanceSynchronizeContactsPart1o2(parameters, managerPC, managerHS, progress);
    }

    public void SynchronizeContactsEx2o2(SynchronizationParameters parameters, IContactsManager managerPC, IContactsManager managerHS, IProgressNotification progress)
    {
      _synchronizationProcess.AdvanceSynchronizeContactsPart2o2(parameters, managerPC, managerHS, progress);
    }

    /// <summary>
    /// Stops only the synchronization helper and leaves a running contact filtering untouched.
    /// </summary>
    public void SynchronizationCancel()
    {
      _synchronizationProcess.Cancel();
    }

    #endregion
  }
}
