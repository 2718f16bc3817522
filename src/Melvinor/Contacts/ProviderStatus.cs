/*
 * Immutable snapshot pairing an account name with a provider state. It serves as the old and new
 * values in status-change events and as the result of a refresh.
 */
namespace Melvinor.Contacts
{
    public class ProviderStatus
    {
        private readonly string _accountName;
        private readonly ProviderState _state;

        public ProviderStatus(string accountName, ProviderState state)
        {
            _accountName = accountName;
            _state = state;
        }

        public ProviderState State
        {
            get { return _state; }
        }

        public string AccountName
        {
            get { return _accountName; }
        }
    }
}
