/*
 * Ties a handset's parts to one HandsetDriver: the Caps table of AT queries, the file system, the
 * phonebook and telephony all send their commands through it. Each Cap reads its AT answer on
 * first use and keeps it, unless LiveValue asks again. The phonebook is given the Handset itself
 * and reaches the driver and the charset through it. Disposing the handset disposes the driver.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melvinor.Devices.PhoneBook;
using Melvinor.Protocols.AT.Struct;

namespace Melvinor.Devices
{
    /// <summary>
    /// A handset: what it tells of itself (Caps), its files, its phonebook and its calls, all over one driver.
    /// </summary>
    public class Handset : IDisposable
    {
        #region Caps

        /// <summary>One thing the handset tells on an AT command: read once for Value, again for LiveValue.</summary>
        public class Cap<T> where T : class
        {
            private readonly HandsetDriver _driver;
            private readonly string _command;
            private T _value;
            private bool _read;

            internal Cap(HandsetDriver driver, string command)
            {
                _driver = driver;
                _command = command;
            }

            public T Value
            {
                // A value is cached once read, even a null one, because the flag and not the value
                // decides; later reads skip the handset.
                get { return _read ? _value : LiveValue; }
            }

            public T LiveValue
            {
                get
                {
                    // Every call queries the handset again and replaces the cache; an answer of a
                    // type other than T becomes null through the as cast.
                    _value = _driver.InvokeAT(_command) as T;
                    _read = true;
                    return _value;
                }
            }

            public override string ToString()
            {
                T v = Value;
                // A null value shows as an empty string; the string conversion below gives null
                // only for a null Cap.
                return v == null ? string.Empty : v.ToString();
            }

            public static implicit operator string(Cap<T> c)
            {
                return c == null ? null : c.ToString();
            }
        }

        public class CapsTable
        {
            private List<string> _features;

            internal CapsTable(HandsetDriver d)
            {
                Serial = new Cap<string>(d, "AT+CGSN");
                ProductName = new Cap<string>(d, "AT^WPPN");
                FirmwareVersion = new Cap<string>(d, "AT+CGMR");
                DectName = new Cap<string>(d, "AT^SHSN?");
                FirmwareUrl = new Cap<string>(d, "AT^SURL");
                Connection = new Cap<ConnectionInterface>(d, "AT^SGST");
                Multimedia = new Cap<Multimedia>(d, "AT^HSMM?");
                SupportedFeatures = new Cap<string>(d, "AT^LOSF=?");
                BatteryState = new Cap<BatteryState>(d, "AT+CBC");
                SignalState = new Cap<SignalState>(d, "AT+CSQ");
                Charset = new Cap<Encoding>(d, "AT^WPCS?");
            }

            public Cap<string> Serial { get; private set; }
            public Cap<string> ProductName { get; private set; }
            public Cap<string> FirmwareVersion { get; private set; }
            public Cap<string> DectName { get; private set; }
            public Cap<string> FirmwareUrl { get; private set; }
            public Cap<ConnectionInterface> Connection { get; private set; }
            public Cap<Multimedia> Multimedia { get; private set; }
            /// <summary>The handset's own feature list, e.g. "(CTI,DUMP)".</summary>
            public Cap<string> SupportedFeatures { get; private set; }
            public Cap<BatteryState> BatteryState { get; private set; }
            public Cap<SignalState> SignalState { get; private set; }
            public Cap<Encoding> Charset { get; private set; }

            public void SetSupportedFeatures(string list)
            {
                // Strips the parentheses and splits on commas, dropping empty entries:
                // "(CTI,DUMP)" gives CTI and DUMP. Entries keep any spaces, and later lookups
                // match exactly.
                _features = new List<string>(list.Trim('(', ')').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }

            /// <summary>True when the handset can give a memory dump (handset image).</summary>
            public bool GetFeatureDump()
            {
                // The list is parsed once, from the cached SupportedFeatures answer, unless
                // SetSupportedFeatures was called first to supply one.
                if (_features == null)
                    SetSupportedFeatures(SupportedFeatures.ToString());
                return _features.Contains("DUMP");
            }
        }

        #endregion

        #region Data

        private HandsetDriver _driver;

        #endregion

        /// <summary>
        /// LinkProvider.Create picks the link by the address's scheme and throws ArgumentException
        /// for a scheme it does not know.
        /// </summary>
        public Handset(string url) : this(new HandsetDriver(LinkProvider.Create(url)))
        {
        }

        public Handset(HandsetDriver driver)
        {
            _driver = driver;
            Caps = new CapsTable(driver);
            FileSystem = new FileSystem(driver);
            // Unlike the other parts, the phonebook gets the handset, because it reads the charset
            // from Caps as well as using the driver.
            PhoneBook = new PhoneBookAccess(this);
            Telephony = new Telephony(driver);
        }

        #region Properties

        public HandsetDriver Driver
        {
            get { return _driver; }
        }

        public CapsTable Caps { get; private set; }

        public FileSystem FileSystem { get; private set; }

        public PhoneBookAccess PhoneBook { get; private set; }

        public Telephony Telephony { get; private set; }

        #endregion

        public void Dispose()
        {
            // A second call finds no driver and does nothing; afterwards Driver returns null.
            if (_driver != null)
                _driver.Dispose();
            _driver = null;
        }
    }
}
