using System;

namespace Melvinor.Exceptions
{
    /// <summary>
    /// A network handset (base station) answered BUSY: its transport is idle or taken by another program.
    /// </summary>
    public class NetworkDeviceBusyException : Exception
    {
        public NetworkDeviceBusyException(string message) : base(message)
        {
        }
    }
}
