using Melvinor.Contacts;

namespace Oblenia.GoogleContacts.Authorization
{
    /// <summary>
    /// The state of the Google account; requests that fail report it here.
    /// </summary>
    public interface IGoogleProviderStatusChecker : IProviderStatusChecker
    {
        void SetState(ProviderState state);
    }
}
