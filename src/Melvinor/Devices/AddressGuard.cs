using System;
using System.Collections.Generic;
using System.Threading;

namespace Melvinor.Devices
{
    /// <summary>
    /// Lets one prober at a time use a link address (a serial port takes one user).
    /// </summary>
    public class AddressGuard
    {
        private readonly List<string> _locked = new List<string>();

        /// <summary>Waits until the address is free and takes it; a TimeoutException when it stays taken.</summary>
        public void WaitAndLock(string address, int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (_locked)
            {
                while (_locked.Contains(address))
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        throw new TimeoutException("Address in use: " + address);
                    Monitor.Wait(_locked, left);
                }
                _locked.Add(address);
            }
        }

        public void ReleaseAddress(string address)
        {
            lock (_locked)
            {
                _locked.Remove(address);
                Monitor.PulseAll(_locked);
            }
        }
    }
}
