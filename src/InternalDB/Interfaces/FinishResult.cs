namespace InternalDB.Interfaces
{
    /// <summary>
    /// Outcome of a job reported through IProgressNotification.OnFinish. The spellings callers use for the
    /// same outcome are aliases of one value.
    /// </summary>
    public enum FinishResult
    {
        Unknown = 0,
        Success,
        Fail,
        Cancel,
        Partial,
        /// <summary>The reader or writer refused its settings (tested apart from Fail).</summary>
        Fail_InvalidSettings,
        Skiped,
        NotRequired,
        WrongProfileFound,

        Complete = Success,
        Completed = Success,
        FinishedRegular = Success,
        OK = Success,
        Successful = Success,

        Error = Fail,
        ERRORED = Fail,
        Failed = Fail,
        Failure = Fail,
        FatalError = Fail,
        Critical = Fail,
        FinishErrors = Fail,
        FinishedWithProblems = Fail,

        Canceled = Cancel,
        Cancelled = Cancel,
        Fail_AppCancelled = Cancel,

        PartialSuccess = Partial,
        FinishedAcknowledged = Partial,
        FinishWarnings = Partial
    }
}
