/*
 * Carries a provider's settings as type names and turns them into live authenticator and
 * status-checker instances on first access, resolving the named types through the IoC container.
 * Each resolved instance is cached in its field, so later reads return the same object.
 */
using Melvinor.DependencyInjection;

namespace Melvinor.Contacts
{
    public class ProviderInfo
    {
        private bool _canBeRevoked;
        private string _authenticatorTypeName;
        private string _statusCheckerTypeName;
        private IAuthenticator _authenticator;
        private IProviderStatusChecker _providerStatusChecker;

        public bool CanBeRevoked
        {
            get => _canBeRevoked;
            set => _canBeRevoked = value;
        }

        public string AuthenticatorTypeName
        {
            get => _authenticatorTypeName;
            set => _authenticatorTypeName = value;
        }

        public string StatusCheckerTypeName
        {
            get => _statusCheckerTypeName;
            set => _statusCheckerTypeName = value;
        }
        
        public IAuthenticator Authenticator
        {
            get
            {
                if (_authenticator == null)
                    _authenticator = IoC.Current.Resolve(System.Type.GetType(_authenticatorTypeName)) as IAuthenticator;

                return _authenticator;
            }
        }

        public IProviderStatusChecker ProviderStatusChecker
        {
            get {
                if (_providerStatusChecker == null)
                    _providerStatusChecker = IoC.Current.Resolve(System.Type.GetType(_statusCheckerTypeName)) as IProviderStatusChecker;

                return _providerStatusChecker;
            }
        }
    }
}
