using System;

namespace Melvinor.Exceptions
{
    /// <summary>The user cancelled the running job.</summary>
    public class UserAbortException : Exception
    {
        public UserAbortException() : base("Aborted by the user")
        {
        }
    }
}
