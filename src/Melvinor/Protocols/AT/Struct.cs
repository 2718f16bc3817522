using System;
using System.Collections.Generic;

namespace Melvinor.Protocols.AT.Struct
{
    /// <summary>Picture size the handset shows (AT^WPPS, product table "s.clip"/"s.scrn").</summary>
    public class ImageResolution
    {
        public int Width;
        public int Height;

        public override string ToString()
        {
            return Width + "x" + Height;
        }
    }

    /// <summary>
    /// State of the handset's link to its base (AT^SGST); anything but NotConnected is emergency mode. Interface: the
    /// link the handset is reached over (a second field; USB when it does not say).
    /// </summary>
    public class ConnectionInterface
    {
        public enum StateEnum
        {
            NotConnected = 0,
            EmergencyMode = 1
        }

        public enum InterfaceEnum
        {
            USB_UART = 0,
            Bluetooth = 1,
            Network = 2
        }

        public StateEnum State;
        public InterfaceEnum Interface;
    }

    /// <summary>The handset's media folders with their size limit and file types (AT^HSMM?).</summary>
    public class Multimedia
    {
        public enum FolderName
        {
            Clip,
            Pict,
            Ringtone
        }

        public class FolderInfo
        {
            public int Limit;
            public string[] Exts = new string[0];
        }

        private readonly Dictionary<FolderName, FolderInfo> _folders = new Dictionary<FolderName, FolderInfo>();
        private readonly string _raw;

        public Multimedia(string raw)
        {
            _raw = raw;
        }

        public void SetFolder(FolderName name, FolderInfo info)
        {
            _folders[name] = info;
        }

        public FolderInfo GetFolder(FolderName name)
        {
            FolderInfo fi;
            return _folders.TryGetValue(name, out fi) ? fi : new FolderInfo();
        }

        public override string ToString()
        {
            return _raw;
        }

        public static implicit operator string(Multimedia m)
        {
            return m == null ? null : m.ToString();
        }
    }

    /// <summary>Battery (AT+CBC).</summary>
    public class BatteryState
    {
        public enum StateEnum
        {
            Battery = 0,
            Charging = 1,
            Discharging = 2
        }

        public StateEnum State;
        public int Value;
    }

    /// <summary>Signal to the base (AT+CSQ).</summary>
    public class SignalState
    {
        public int Percentage;
    }

    /// <summary>Message waiting indication (AT^HMWI?).</summary>
    public class MWI
    {
    }
}
