using System;
using System.Threading;
using Melvinor.Diagnostics;
using Melvinor.Exceptions;
using Melvinor.Threading;

namespace Melvinor.Devices
{
    /// <summary>
    /// Brings new firmware to a handset over its AT link. The handset gets the firmware's 512-byte header
    /// (AT^SFWH=hex) and tells the bytes it needs, 0 when it runs that firmware already: alone, the quick update check.
    /// An update then sends the binary in blocks (AT^SFWD=hex), has the handset check its CRC (AT^SFWC) and reboot
    /// into it (AT^SFWR, with the time the reboot takes), waits until it answers again (AT^SFWS?: up_act while it
    /// installs, then up_fin or an error) and reads the version it runs. Each answer is "status[,payload]".
    /// </summary>
    public class DeviceUpdater
    {
        #region Types

        public enum UpdateStatus
        {
            transfer_header,
            crc_ok,
            crc_if_brb,
            crc_nok
        }

        public enum DeviceStatus
        {
            up_act,
            up_brb,
            up_fin,
            up_err,
            up_inc,
            up_cnc
        }

        /// <summary>Why the handset refused the binary: the payload of crc_nok.</summary>
        public static class Error
        {
            public const int crc = 1;
            public const int not_responding = 2;
            public const int base_error = 3;
        }

        /// <summary>A status of the handset with its payload (bytes needed, error, reboot time in ms).</summary>
        public class StatusEventArgs<T> : EventArgs
        {
            public readonly T Value;
            public readonly int Payload;

            public StatusEventArgs(T value, int payload)
            {
                Value = value;
                Payload = payload;
            }
        }

        public class UpdateStatusEventArgs : StatusEventArgs<UpdateStatus>
        {
            public UpdateStatusEventArgs(UpdateStatus value, int payload) : base(value, payload)
            {
            }
        }

        public class DeviceStatusEventArgs : StatusEventArgs<DeviceStatus>
        {
            public DeviceStatusEventArgs(DeviceStatus value, int payload) : base(value, payload)
            {
            }
        }

        public class UploadProgressEventArgs : EventArgs
        {
            public readonly int Size;

            public UploadProgressEventArgs(int size)
            {
                Size = size;
            }
        }

        #endregion

        #region Data

        private static Logger log = new Logger("FW-UPD");
        private const int HeaderSize = 512;
        private const int BlockSize = 512;
        private const int PollPeriod = 500;

        private readonly string _serial;
        private readonly byte[] _data;
        private readonly bool _waitForReboot;
        private HandsetDriver _driver;
        private ManualResetEvent _abort;
        private volatile Exception _forced;
        private DateTime _lastActivity = DateTime.Now;

        #endregion

        /// <summary>For the quick update check over an open link.</summary>
        public DeviceUpdater(HandsetDriver driver, byte[] header) : this(null, header, driver, false)
        {
        }

        /// <summary>For an update: over the link given, else over the USB link of the handset with that serial number.</summary>
        public DeviceUpdater(string serial, byte[] binary, HandsetDriver driver, bool waitForReboot)
        {
            _serial = serial;
            _data = binary;
            _driver = driver;
            _waitForReboot = waitForReboot;
            ExpectedInactivityDuration = TimeSpan.FromMilliseconds(DeviceCommandAT.DefaultTimeout);
        }

        #region Properties and events

        public event EventHandler<UpdateStatusEventArgs> NtUpdateStatus;
        public event EventHandler<DeviceStatusEventArgs> NtDeviceStatus;
        public event EventHandler<UploadProgressEventArgs> NtUploadProgress;

        public string FirmwareVersionAfterUpdate { get; private set; }

        /// <summary>How long the handset may be silent now: the reboot time once it reboots.</summary>
        public TimeSpan ExpectedInactivityDuration { get; private set; }

        /// <summary>How long the handset has been silent.</summary>
        public TimeSpan SnapInactivityDuration()
        {
            return DateTime.Now - _lastActivity;
        }

        /// <summary>Ends the running update: PerformUpdate throws ex.</summary>
        public void ForceFinishWithError(Exception ex)
        {
            _forced = ex;
        }

        #endregion

        /// <summary>
        /// The quick check (transfer false) or the update. False when the handset refuses a step; throws what
        /// ForceFinishWithError was given, UserAbortException when abort is set.
        /// </summary>
        public bool PerformUpdate(bool transfer, ManualResetEvent abort)
        {
            _abort = abort;
            _lastActivity = DateTime.Now;
            bool own = _driver == null;
            if (own)
                _driver = new HandsetDriver(LinkProvider.Create(LinkAddress.SchemeDevice + "://" + _serial));
            try
            {
                int needed;
                if (Step("AT^SFWH=" + Hex(0, HeaderSize), out needed) == null)
                    return false;
                if (!transfer || needed == 0)
                    return true;
                for (int sent = 0; sent < _data.Length; sent += BlockSize)
                {
                    int n = Math.Min(BlockSize, _data.Length - sent);
                    DeviceCommandAT block = new DeviceCommandAT("AT^SFWD=" + Hex(sent, n));
                    _driver.Execute(block);
                    Check();
                    if (!block.Result.IsOK)
                        return false;
                    Touch();
                    ThreadUtils.Rise(this, NtUploadProgress, this, new UploadProgressEventArgs(n));
                }
                int payload;
                string crc = Step("AT^SFWC", out payload);
                if (crc != UpdateStatus.crc_ok.ToString() && crc != UpdateStatus.crc_if_brb.ToString())
                    return false;
                int rebootMs;
                if (Step("AT^SFWR", out rebootMs) != DeviceStatus.up_brb.ToString())
                    return false;
                ExpectedInactivityDuration = TimeSpan.FromMilliseconds(rebootMs);
                if (!_waitForReboot)
                    return true;
                if (!WaitForReboot())
                    return false;
                FirmwareVersionAfterUpdate = _driver.InvokeAT("AT+CGMR") as string;
                log.WriteInfo("firmware after update: {0}", FirmwareVersionAfterUpdate);
                return true;
            }
            finally
            {
                if (own)
                    ThreadUtils.Dispose(ref _driver);
            }
        }

        /// <summary>Asks the handset until it has installed the firmware; the link may be gone meanwhile.</summary>
        private bool WaitForReboot()
        {
            DateTime up = _lastActivity + ExpectedInactivityDuration;
            while (true)
            {
                Check();
                if (DateTime.Now >= up)
                {
                    try
                    {
                        int payload;
                        string s = Step("AT^SFWS?", out payload);
                        if (s != null && s != DeviceStatus.up_act.ToString())
                            return s == DeviceStatus.up_fin.ToString();
                    }
                    catch (Exception ex) when (ex != _forced && !(ex is UserAbortException))
                    {
                        log.WriteInfo("rebooting: {0}", ex.Message);
                    }
                    if (SnapInactivityDuration().TotalMilliseconds > 2 * ExpectedInactivityDuration.TotalMilliseconds)
                        ForceFinishWithError(new TimeoutException("The handset did not come back after its reboot"));
                }
                Thread.Sleep(PollPeriod);
            }
        }

        /// <summary>Sends a step and raises its answer "status[,payload]" as an update or a device status.</summary>
        private string Step(string command, out int payload)
        {
            payload = 0;
            string a = _driver.InvokeAT(command) as string;
            Check();
            if (a == null)
                return null;
            Touch();
            string[] f = a.Split(',');
            if (f.Length > 1)
                payload = int.Parse(f[1]);
            if (Enum.IsDefined(typeof(UpdateStatus), f[0]))
                ThreadUtils.Rise(this, NtUpdateStatus, this, new UpdateStatusEventArgs((UpdateStatus)Enum.Parse(typeof(UpdateStatus), f[0]), payload));
            else
                ThreadUtils.Rise(this, NtDeviceStatus, this, new DeviceStatusEventArgs((DeviceStatus)Enum.Parse(typeof(DeviceStatus), f[0]), payload));
            Check();
            return f[0];
        }

        private void Check()
        {
            if (_forced != null)
                throw _forced;
            if (_abort != null && _abort.WaitOne(0, false))
                throw new UserAbortException();
        }

        private void Touch()
        {
            _lastActivity = DateTime.Now;
        }

        private string Hex(int offset, int count)
        {
            return BitConverter.ToString(_data, offset, count).Replace("-", "");
        }
    }
}
