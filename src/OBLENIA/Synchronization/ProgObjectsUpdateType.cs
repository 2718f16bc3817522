using System;

namespace OBLENIA.Synchronization
{
    /// <summary>
    /// Progress messages concerning object updates
    /// </summary>
    public delegate void DelegateContactTranfer(int current, int total, InternalDB.Contact.ContactOperationType operation);

    /// <summary>
    /// Notification that an operation has finished
    /// </summary>
    public delegate void DelegateFinish(InternalDB.Interfaces.FinishResult result, InternalDB.Interfaces.UserHelpContext context);

    /// <summary>
    /// Notification carrying a message for the user
    /// </summary>
    public delegate void DelegateMessage(string message, InternalDB.Interfaces.MessageType type, InternalDB.Interfaces.UserHelpContext context);

    /// <summary>
    /// Notification about the progress in percent
    /// </summary>
    public delegate void DelegateProgress(float percent);
}
