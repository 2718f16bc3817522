using System;
using System.IO;
using Interop.WirelessCommunicationLibary;

namespace Melvinor.IO.Bluetooth
{
    /// <summary>The PC's Bluetooth radio.</summary>
    public interface IBluetoothRadio : IDisposable
    {
        bool isValid { get; }

        IBluetoothDevice CreateDeviceFromAddr(string address);
    }

    /// <summary>A Bluetooth device by its address "(00-11-22-33-44-55)".</summary>
    public interface IBluetoothDevice : IDisposable
    {
        string Address { get; }
        string Name { get; }
        bool IsPaired { get; }
        bool InRange { get; }

        void Pair();
        void Unpair();

        /// <summary>The serial port profile link to the device.</summary>
        Stream OpenSerialLink();
    }

    public class BluetoothException : Exception
    {
        public static readonly BluetoothException NotPaired = new BluetoothException("Not paired");

        public BluetoothException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The radio of the Bluetooth library (WCL): opened once, released at program end.
    /// </summary>
    public static class BTUtils
    {
        private const string MelvinorClass = "Melvinor";

        public static IBluetoothRadio CreateDefaultRadio()
        {
            return new Radio();
        }

        public static void FinalizeLib()
        {
            WclMgr.Instance.Stop();
        }

        /// <summary>True for a device that names itself as one of ours.</summary>
        public static bool IsMelvinor(IBluetoothDevice bt)
        {
            return bt.Name != null && bt.Name.IndexOf(MelvinorClass, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private class Radio : IBluetoothRadio
        {
            public bool isValid
            {
                get { return WclMgr.Instance.IsValidRadio(); }
            }

            public IBluetoothDevice CreateDeviceFromAddr(string address)
            {
                return WclMgr.Instance.GetDevice(address);
            }

            public void Dispose()
            {
            }
        }
    }
}
