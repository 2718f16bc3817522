namespace InternalDB
{
    /// <summary>
    /// What the next synchronisation does with a contact pair; kept in the internal data base.
    /// </summary>
    public enum SynchronisationAction
    {
        ToSynchronize = 0,
        ToDeleteFromHS,
        ToIdle,

        Synchronize = ToSynchronize,
        SYNCH_UPDATE_ACTION = ToSynchronize,
        Delete = ToDeleteFromHS,
        SYNCH_DELETE_ACTION = ToDeleteFromHS,
        DoNotSynchronize = ToIdle,
        SYNCH_NULL_ACTION = ToIdle,
    }
}
