namespace InternalDB.Interfaces
{
    /// <summary>
    /// Progress receiver for jobs run without a progress window: it drops what it is told.
    /// </summary>
    public class DummyProgress : IProgressNotification
    {
        #region IProgressNotification Members

        public void OnFinish(FinishResult result, UserHelpContext context)
        {
        }

        public void OnMessage(string message, MessageType type, UserHelpContext context)
        {
        }

        public void OnProgress(float percent)
        {
        }

        public void OnContactTransfer(int current, int total, InternalDB.Contact.ContactOperationType operation)
        {
        }

        public void SetProgressBarCanGoMarquee(bool Enabled)
        {
        }

        #endregion
    }
}
