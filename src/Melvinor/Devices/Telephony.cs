/*
 * Sends call commands to the handset as AT commands through the driver and turns the driver's call
 * lines into events. The constructor subscribes to the driver's NtCallLine, so events flow from
 * then on. Each command reports whether the handset answered OK.
 */
using System;
using Melvinor.Threading;

namespace Melvinor.Devices
{
    /// <summary>
    /// Calls of the handset: dial, answer, hang up, speaker; its call lines (RING, +CLIP, +CNIP, CONNECT,
    /// NO CARRIER) as events with the number or name.
    /// </summary>
    public class Telephony
    {
        public delegate void NtEventHandler(string line);

        public event NtEventHandler NtRing;
        public event NtEventHandler NtClip;
        public event NtEventHandler NtCnip;
        public event NtEventHandler NtLineOpen;
        public event NtEventHandler NtLineClose;

        private readonly HandsetDriver _driver;

        internal Telephony(HandsetDriver driver)
        {
            _driver = driver;
            _driver.NtCallLine += OnCallLine;
        }

        #region Commands

        public bool Dial(string number)
        {
            return Ok("ATD" + number);
        }

        public bool Answer()
        {
            return Ok("ATA");
        }

        /// <summary>Puts the line on hook.</summary>
        public bool Hold()
        {
            return Ok("ATH");
        }

        public bool ToggleSpeaker()
        {
            return Ok("AT^SSPK");
        }

        private bool Ok(string command)
        {
            DeviceCommandAT dc = new DeviceCommandAT(command);
            _driver.Execute(dc);
            // Only a result of OK gives true; any other result gives false.
            return dc.Result.IsOK;
        }

        #endregion

        private void OnCallLine(string line)
        {
            // Bare lines must match exactly, while the caller-id lines match by prefix; any other
            // line is ignored.
            if (line == "RING")
                ThreadUtils.Rise(this, NtRing, line);
            else if (line == "CONNECT")
                ThreadUtils.Rise(this, NtLineOpen, line);
            else if (line == "NO CARRIER")
                ThreadUtils.Rise(this, NtLineClose, line);
            else if (line.StartsWith("+CLIP:"))
                ThreadUtils.Rise(this, NtClip, Field(line));
            else if (line.StartsWith("+CNIP:"))
                ThreadUtils.Rise(this, NtCnip, Field(line));
        }

        /// <summary>The first field of "+CLIP: "0891234",129": the number (or name).</summary>
        private static string Field(string line)
        {
            // For "+CLIP: \"0891234\",129" the text after the colon is "\"0891234\",129", and the
            // part between the quotes, 0891234, is returned. An unquoted "+CLIP: 0891234,129"
            // gives the text before the first comma.
            string v = line.Substring(line.IndexOf(':') + 1).Trim();
            if (v.StartsWith("\""))
                return v.Substring(1, v.IndexOf('"', 1) - 1);
            return v.Split(',')[0];
        }
    }
}
