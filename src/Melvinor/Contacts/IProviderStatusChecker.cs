/*
 * Exposes a provider's authorization state and account name, with a change event and both a
 * blocking and a callback form of refreshing the status.
 */
using System;
using static Melvinor.Contacts.ProviderStatusChecker;

namespace Melvinor.Contacts
{
    public interface IProviderStatusChecker
    {
        event EventHandler<ProviderStatusChangedEventArgs> StateChanged;
        ProviderState State { get; }
        string AccountName { get; }
        ProviderStatus RefreshStatus();
        void RefreshStatus(Action<ProviderStatus> onCompleted);
    }

    /// <summary>
    /// The later members are aliases, so only three distinct values exist; for example, Unloaded
    /// and NotValidated both compare equal to Unauthorized.
    /// </summary>
    public enum ProviderState
    {
        Authorized,
        Unauthorized,
        InternetNotAvailable,
        Authenticated = Authorized,
        Unauthenticated = Unauthorized,
        NotValidated = Unauthorized,
        Unloaded = Unauthorized,
        Error = InternetNotAvailable,
        NotConnected = InternetNotAvailable
    }
}
