using System;

namespace Melvinor.UI
{
    /// <summary>
    /// A system event a form may refuse (shutdown, log-off, standby): set Cancel to keep the system from it.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public bool Cancel;
    }

    /// <summary>
    /// A serial device appeared; Port is its port name.
    /// </summary>
    public class UsbDeviceChangedEventArgs : EventArgs
    {
        public readonly string Port;

        public UsbDeviceChangedEventArgs(string port)
        {
            Port = port;
        }
    }
}
