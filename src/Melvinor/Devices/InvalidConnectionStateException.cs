using System;

namespace Melvinor.Devices
{
    /// <summary>A command went to a driver whose connection is closed for good (disposed).</summary>
    public class InvalidConnectionStateException : ObjectDisposedException
    {
        public InvalidConnectionStateException(string objectName) : base(objectName)
        {
        }
    }
}
