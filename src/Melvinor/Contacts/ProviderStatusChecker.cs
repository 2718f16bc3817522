/*
 * Base status checker that stores the current state and account name and raises StateChanged with
 * before-and-after snapshots whenever either one changes. Subclasses change the state through the
 * protected setter, and setting a non-null account name also forces the state to Authorized. By
 * default RefreshStatus only snapshots the stored values, and its callback form calls it
 * synchronously on the caller's thread.
 */
using System;

namespace Melvinor.Contacts
{
    public abstract class ProviderStatusChecker : IProviderStatusChecker
    {
        public class ProviderStatusChangedEventArgs : EventArgs
        {
            private readonly ProviderStatus _oldStatus;
            private readonly ProviderStatus _newStatus;

            public ProviderStatusChangedEventArgs(ProviderStatus oldStatus, ProviderStatus newStatus)
            {
                _oldStatus = oldStatus;
                _newStatus = newStatus;
            }

            public ProviderStatus OldStatus
            {
                get { return _oldStatus; }
            }

            public ProviderStatus NewStatus
            {
                get { return _newStatus; }
            }
        }

        /// <summary>
        /// Starting with an empty delegate lets the setters raise the event without a null check.
        /// </summary>
        public event EventHandler<ProviderStatusChangedEventArgs> StateChanged = delegate { };

        private ProviderState _state;
        private string _accountName;

        public ProviderState State
        {
            get
            {
                return _state;
            }

            protected set
            {
                if (_state != value)
                {
                    // The old snapshot is taken before the field changes so listeners see both
                    // values; assigning the current state raises nothing.
                    var oldStatus = GetProviderStatus();
                    _state = value;

                    StateChanged(this, new ProviderStatusChangedEventArgs(oldStatus, GetProviderStatus()));
                }
            }
        }

        public string AccountName
        {
            get
            {
                return _accountName;
            }

            set
            {
                if (_accountName != value)
                {
                    var oldStatus = GetProviderStatus();

                    // Example: setting "a" on a checker holding (null, Unauthorized) raises two
                    // events. The State setter first raises (null, Unauthorized) to (null,
                    // Authorized). This setter then raises from its earlier snapshot, (null,
                    // Unauthorized), to ("a", Authorized). Setting null leaves the state as it is.
                    if (value != null)
                        State = ProviderState.Authorized;

                    _accountName = value;

                    StateChanged(this, new ProviderStatusChangedEventArgs(oldStatus, GetProviderStatus()));
                }
            }
        }

        protected ProviderStatus GetProviderStatus()
        {
            return new ProviderStatus(_accountName, _state);
        }

        public virtual void RefreshStatus(Action<ProviderStatus> onCompleted)
        {
            var status = RefreshStatus();
            onCompleted(status);
        }

        public virtual ProviderStatus RefreshStatus()
        {
            return new ProviderStatus(_accountName, _state);
        }
	}
}
