using System;
using Melvinor.Protocols.AT;

namespace Melvinor.Devices
{
    /// <summary>A command the driver sends for a caller, e.g. its ping.</summary>
    public abstract class DeviceCommand
    {
    }

    /// <summary>
    /// An AT command and, once sent, the handset's answer.
    /// </summary>
    public class DeviceCommandAT : DeviceCommand
    {
        /// <summary>When set, a command the handset does not answer in time ends as ERROR instead of throwing a TimeoutException.</summary>
        public static bool ForceTimeoutAsERROR = false;

        public const int DefaultTimeout = 10000;

        public DeviceCommandAT(string command)
        {
            Command = command;
        }

        public string Command { get; private set; }

        /// <summary>The answer; null until the command was sent.</summary>
        public Result Result { get; internal set; }
    }
}
