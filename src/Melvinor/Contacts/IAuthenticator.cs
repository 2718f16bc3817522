/*
 * Contract for starting authentication and for revoking it, with a callback invoked once
 * revocation has finished.
 */
using Melvinor.Runtime;

namespace Melvinor.Contacts
{
    public interface IAuthenticator
    {
        void Authenticate();
        
        void Revoke(Action onCompleted);
    }
}
