namespace InternalDB.Interfaces
{
    /// <summary>
    /// Callbacks a long job (sync, file transfer, connect, firmware update) reports its progress through.
    /// Implemented by the progress view, by ProgressNotificationDelegated and by DummyProgress.
    /// </summary>
    public interface IProgressNotification
    {
        /// <summary>The job ended with the result and, if any, the context of its hint.</summary>
        void OnFinish(FinishResult result = FinishResult.Success, UserHelpContext context = UserHelpContext.None);

        /// <summary>A line for the user's log.</summary>
        void OnMessage(string message, MessageType type = MessageType.Info, UserHelpContext context = UserHelpContext.None);

        /// <summary>Progress in percent (0..100).</summary>
        void OnProgress(float percent);

        /// <summary>The current-th of total contacts is read, written, added, updated or deleted.</summary>
        void OnContactTransfer(int current, int total, InternalDB.Contact.ContactOperationType operation);

        /// <summary>Whether the progress bar may turn to marquee when no progress comes for a while.</summary>
        void SetProgressBarCanGoMarquee(bool Enabled);
    }
}
