/*
 * Drives a handset over one stream link that opens on the first command or OBEX request and
 * reopens after it closes. A background pump thread reads the link: in AT mode it splits bytes
 * into lines and either completes the one pending command or collects call lines, and in OBEX mode
 * it queues raw bytes for the OBEX session. Commands run one at a time under _sync, while the
 * state shared with the pump (_pending, _obexMode, _link, _collected) is guarded by _obexBytes,
 * which also serves as the monitor that Send and ObexStream.Read wait on. A timer pings the idle
 * link, and Close wakes every waiter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Melvinor.Diagnostics;
using Melvinor.Exceptions;
using Melvinor.IO.Bluetooth;
using Melvinor.Protocols.AT;
using Melvinor.Protocols.Obex;
using Melvinor.Threading;

namespace Melvinor.Devices
{
    /// <summary>
    /// Drives a handset over one data link: AT commands with their answers, the handset's own lines (RING, +CLIP)
    /// as events, OBEX after AT^SQWE=3 until "+++". The link opens at the first command, once the authorizer is set.
    /// </summary>
    public class HandsetDriver : IDisposable
    {
        #region Types

        /// <summary>
        /// The constructor sets PermitNoCallNotifications, so by default OnLine never dispatches
        /// call lines; callers must clear that flag to get NtCallLine.
        /// </summary>
        [Flags]
        public enum FeatureEnum
        {
            None = 0,
            /// <summary>Call lines (RING, +CLIP...) need not be passed on.</summary>
            PermitNoCallNotifications = 1,
            /// <summary>Call lines are passed on as they come, not kept back while a command runs.</summary>
            NoCollectingCalls = 2
        }

        /// <summary>
        /// Raised through RiseState: Connecting and Online from Open, Dialing for any command
        /// starting with "ATD", and Offline from Close.
        /// </summary>
        public enum ConnectionState
        {
            Offline,
            Connecting,
            Online,
            Dialing
        }

        public delegate void DeviceCommandHandler(HandsetDriver handset, DeviceCommand dc);
        public delegate void ConnectionStateChangedHandler(HandsetDriver handset, ConnectionState cs);
        internal delegate void LineHandler(string line);

        /// <summary>The AT side: its macros tell what the link needs before the next command.</summary>
        public class ATChannel
        {
            public class MacroFlags
            {
                /// <summary>The handset may still be in OBEX: "+++" goes first.</summary>
                public bool InsideObex;
            }

            /// <summary>
            /// Execute and the Obex getter both check InsideObex and send "+++" first when it is
            /// set; LeaveObex clears it again.
            /// </summary>
            private readonly MacroFlags _macros = new MacroFlags();

            public MacroFlags Macros
            {
                get { return _macros; }
            }
        }

        #endregion

        #region Data

        private static Logger log = new Logger("Driver");
        public const int PingPeriod = 5000;
        private const string EnterObex = "AT^SQWE=3";
        private static readonly byte[] ObexTarget = Encoding.ASCII.GetBytes("DesSync");

        private readonly IDataLinkProvider _channel;
        private readonly ATChannel _at = new ATChannel();
        /// <summary>
        /// Serializes whole commands and OBEX entry and exit, so only one command is ever in
        /// flight; OnPing only tries it and skips the tick when it is held.
        /// </summary>
        private readonly object _sync = new object();
        private Stream _link;
        private Thread _pump;
        private bool _obexMode;
        private ObexClient _obex;
        /// <summary>
        /// Also the monitor for everything the pump shares with senders: _pending,
        /// _pendingEntersObex, _obexMode, _skipLf, _collected and the clearing of _link.
        /// </summary>
        private readonly Queue<byte> _obexBytes = new Queue<byte>();
        /// <summary>
        /// The result the pump fills line by line; null when no command waits, which makes the pump
        /// log other lines as unsolicited.
        /// </summary>
        private Result _pending;
        private bool _pendingEntersObex;
        /// <summary>
        /// Set with _obexMode so that only the first byte after the OK, if it is a line feed, is
        /// dropped instead of reaching the OBEX queue.
        /// </summary>
        private bool _skipLf;
        /// <summary>
        /// Call lines held back while a command is pending, unless NoCollectingCalls is set; they
        /// are released with that command's final code.
        /// </summary>
        private readonly List<string> _collected = new List<string>();
        private readonly SecondThread _dispatcher = new SecondThread();
        private Timer _pingTimer;
        private DeviceCommand _ping;
        private bool _disposed;

        #endregion

        public HandsetDriver(IDataLinkProvider cp)
        {
            _channel = cp;
            Feature = FeatureEnum.PermitNoCallNotifications;
        }

        #region Properties and events

        /// <summary>
        /// Used by Open for Bluetooth pairing after CreateLink throws a BluetoothException, and by
        /// Authorize for the system PIN on IP links.
        /// </summary>
        public IAuthorizer Authorizer { get; set; }

        public IDataLinkProvider Channel
        {
            get { return _channel; }
        }

        public ATChannel AT
        {
            get { return _at; }
        }

        public FeatureEnum Feature { get; set; }

        /// <summary>A command sent every few seconds while the link is idle; PingResult tells its answer.</summary>
        public DeviceCommand Ping
        {
            get { return _ping; }
            // The timer is created once, on the first non-null value, with a first tick after 5000
            // ms; later sets only swap the command, and a null value makes OnPing return without
            // sending.
            set
            {
                _ping = value;
                if (_pingTimer == null && value != null)
                    _pingTimer = new Timer(OnPing, null, PingPeriod, PingPeriod);
            }
        }

        public event DeviceCommandHandler PingResult;
        public event ConnectionStateChangedHandler ConnectionStateChanged;
        internal event LineHandler NtCallLine;

        #endregion

        #region AT

        /// <summary>Sends an AT command; gives its answer parsed for that command, null for an answer without text or ERROR.</summary>
        public object InvokeAT(string command)
        {
            // Execute may throw TimeoutException, DataLinkException or NetworkDeviceBusyException;
            // the parser type is chosen from the command text alone and parses the whole result
            // text.
            DeviceCommandAT dc = new DeviceCommandAT(command);
            Execute(dc);
            if (!dc.Result.IsOK || dc.Result.Lines.Count == 0)
                return null;
            ResponseParser parser = (ResponseParser)Activator.CreateInstance(ResponseParser.GetParserType(command));
            return parser.Parse(dc.Result.ToString());
        }

        /// <summary>Sends a command and waits for its final result code.</summary>
        public void Execute(DeviceCommandAT dc)
        {
            // Open comes first so a link and its pump exist; OBEX is left before sending, because
            // in OBEX mode the pump would queue the answer as OBEX bytes and the command would
            // time out.
            lock (_sync)
            {
                Open();
                if (_obexMode || _at.Macros.InsideObex)
                    LeaveObex();
                dc.Result = Send(dc.Command, DeviceCommandAT.DefaultTimeout);
            }
        }

        private Result Send(string command, int timeout)
        {
            // _pending is set before the write, so an answer that arrives at once still finds its
            // result; _pendingEntersObex lets the pump switch to OBEX right at the OK, before it
            // reads the next byte.
            Result r = new Result();
            lock (_obexBytes)
            {
                _pending = r;
                _pendingEntersObex = command == EnterObex;
            }
            if (command.StartsWith("ATD"))
                RiseState(ConnectionState.Dialing);
            // "+++" is written without a carriage return; every other command ends with one.
            byte[] raw = Encoding.ASCII.GetBytes(command == "+++" ? command : command + "\r");
            try
            {
                _link.Write(raw, 0, raw.Length);
                _link.Flush();
            }
            catch (Exception)
            {
                // A failed write closes the link, so the next command reopens it through Open.
                Close();
                throw;
            }
            lock (_obexBytes)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                // Ends when the pump stores a final code or Close clears _link and pulses;
                // Monitor.Wait releases the lock so the pump can deliver, and the remaining time
                // is recomputed at each wake, e.g. 10000 ms total with the default.
                while (r.Code == null && _link != null)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        break;
                    Monitor.Wait(_obexBytes, left);
                }
                // Cleared under the lock so lines arriving after the timeout are logged as
                // unsolicited instead of being added to this result.
                _pending = null;
            }
            if (r.Code == null)
            {
                // A closed link is reported before a timeout; with ForceTimeoutAsERROR set, a
                // silent handset yields a result with code ERROR instead of an exception.
                if (_link == null)
                    throw new Melvinor.IO.DataLinkException("Link closed");
                if (!DeviceCommandAT.ForceTimeoutAsERROR)
                    throw new TimeoutException(command);
                r.Code = "ERROR";
            }
            if (!r.IsOK)
                log.WriteInfo("{0}: {1}", command, r.Code);
            // BUSY is thrown after logging, so no caller receives a result coded BUSY.
            if (r.Code == "BUSY")
                throw new NetworkDeviceBusyException(command);
            return r;
        }

        #endregion

        #region OBEX

        /// <summary>The OBEX session for the file system and the phonebook; enters OBEX when the link is in AT.</summary>
        public ObexClient Obex
        {
            // While already in OBEX the existing session is returned; otherwise AT^SQWE=3 is sent,
            // the pump switches mode on its OK, and a new session connects over ObexStream with
            // ObexTarget.
            get
            {
                lock (_sync)
                {
                    Open();
                    if (!_obexMode)
                    {
                        if (_at.Macros.InsideObex)
                            LeaveObex();
                        Result r = Send(EnterObex, DeviceCommandAT.DefaultTimeout);
                        if (!r.IsOK)
                            throw new ObexEntryException(EnterObex + ": " + r.Code);
                        _obex = new ObexClient(new ObexStream(this));
                        _obex.Connect(ObexTarget);
                    }
                    return _obex;
                }
            }
        }

        /// <summary>Ends OBEX: disconnect when the session is ours, then "+++" back to AT.</summary>
        private void LeaveObex()
        {
            // Disconnect failures are only logged, so the return to AT mode still happens.
            if (_obexMode && _obex != null)
            {
                try
                {
                    _obex.Disconnect();
                }
                catch (Exception ex)
                {
                    log.WriteInfo("disconnect: {0}", ex.Message);
                }
            }
            // The mode is cleared and stale OBEX bytes are dropped under the lock, so the pump
            // parses the reply to "+++" as a line again.
            lock (_obexBytes)
            {
                _obexMode = false;
                _obexBytes.Clear();
            }
            _obex = null;
            _at.Macros.InsideObex = false;
            try
            {
                // Only a timeout is swallowed here; a closed link or BUSY still propagates to
                // Execute or Dispose.
                Send("+++", 2000);
            }
            catch (TimeoutException)
            {
            }
        }

        /// <summary>Reads the bytes the pump keeps for OBEX.</summary>
        private class ObexStream : Stream
        {
            private readonly HandsetDriver _d;

            public ObexStream(HandsetDriver d)
            {
                _d = d;
            }

            /// <summary>
            /// Waits up to 30000 ms (DefaultTimeout times 3) for data, returns 0 once the link is
            /// closed, and returns only the bytes queued so far, which may be fewer than count.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (_d._obexBytes)
                {
                    DateTime end = DateTime.UtcNow.AddMilliseconds(DeviceCommandAT.DefaultTimeout * 3);
                    while (_d._obexBytes.Count == 0)
                    {
                        if (_d._link == null)
                            return 0;
                        int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                        if (left <= 0)
                            throw new TimeoutException("OBEX");
                        Monitor.Wait(_d._obexBytes, left);
                    }
                    int n = 0;
                    while (n < count && _d._obexBytes.Count > 0)
                        buffer[offset + n++] = _d._obexBytes.Dequeue();
                    return n;
                }
            }

            /// <summary>
            /// Writes go straight to the link, outside _sync and without framing; the answers come
            /// back through the pump's queue.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                _d._link.Write(buffer, offset, count);
            }

            public override void Flush()
            {
                _d._link.Flush();
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            /// <summary>
            /// The stream is a live byte flow, so length, position and seeking are unsupported.
            /// </summary>
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }

        #endregion

        #region Link

        /// <summary>
        /// After Dispose no link can be opened again; an open link returns at once, so Connecting
        /// is raised only when a link is actually created.
        /// </summary>
        private void Open()
        {
            if (_disposed)
                throw new InvalidConnectionStateException("HandsetDriver");
            if (_link != null)
                return;
            RiseState(ConnectionState.Connecting);
            try
            {
                _link = _channel.CreateLink();
            }
            catch (BluetoothException)
            {
                // Without an authorizer the BluetoothException propagates; with one, pairing is
                // followed by a single retry whose failure propagates.
                if (Authorizer == null)
                    throw;
                Authorizer.PerformBluetoothPairing(_channel);
                _link = _channel.CreateLink();
            }
            // The pump starts before Authorize because Send relies on the pump to read the
            // answers; it receives the link as a parameter so it can later tell whether its link
            // is still the current one.
            _pump = new Thread(Pump);
            _pump.IsBackground = true;
            _pump.Name = "HandsetDriver " + _channel.URI;
            _pump.Start(_link);
            // Only links whose address uses the IP scheme are asked for the system PIN.
            if (LinkAddress.FromString(_channel.URI).Protocol == LinkAddress.SchemeIP)
            {
                try
                {
                    Authorize();
                }
                catch (Exception)
                {
                    // no PIN given or taken: the link is not left open unauthorized
                    Close();
                    throw;
                }
            }
            RiseState(ConnectionState.Online);
        }

        /// <summary>A network link asks for the system PIN (AT^SPIN? answers 1) before it takes other commands.</summary>
        private void Authorize()
        {
            // The loop continues while AT^SPIN? is OK and its text ends in "1". PINs are sent at i
            // = 0, 1 and 2, so a fourth "1" throws; with no authorizer it throws at once. The
            // answer to AT^SPIN= is ignored, only the re-query decides, and a query that is not OK
            // ends the loop without throwing.
            Result r = Send("AT^SPIN?", DeviceCommandAT.DefaultTimeout);
            for (int i = 0; r.IsOK && r.ToString().Trim().EndsWith("1"); i++)
            {
                if (Authorizer == null || i == 3)
                    throw new UnauthorizedAccessException("System PIN required");
                string pin = Authorizer.QueryNetworkAuthorization(_channel);
                Send("AT^SPIN=\"" + pin + "\"", DeviceCommandAT.DefaultTimeout);
                r = Send("AT^SPIN?", DeviceCommandAT.DefaultTimeout);
            }
        }

        /// <summary>Reads the link: lines in AT, bytes for the OBEX session in OBEX.</summary>
        private void Pump(object o)
        {
            // Reads the link passed in, not the field, since Close may clear the field or a later
            // Open may replace it.
            Stream link = (Stream)o;
            byte[] buf = new byte[4096];
            StringBuilder line = new StringBuilder();
            try
            {
                while (true)
                {
                    // A read of 0 bytes means the stream ended, which ends the pump.
                    int n = link.Read(buf, 0, buf.Length);
                    if (n <= 0)
                        break;
                    for (int i = 0; i < n; i++)
                    {
                        // The mode is checked for every byte, because the OK of AT^SQWE=3 switches
                        // to OBEX in the middle of a buffer and the bytes after it must go to the
                        // queue.
                        lock (_obexBytes)
                        {
                            if (_obexMode)
                            {
                                // the line feed that closes the OK before OBEX
                                bool lf = _skipLf && buf[i] == '\n';
                                _skipLf = false;
                                if (lf)
                                    continue;
                                _obexBytes.Enqueue(buf[i]);
                                Monitor.PulseAll(_obexBytes);
                                continue;
                            }
                        }
                        // Each byte becomes one char; CR and LF both end a line, and the empty
                        // line between CR and LF is skipped by the length check.
                        char c = (char)buf[i];
                        if (c != '\r' && c != '\n')
                        {
                            line.Append(c);
                            continue;
                        }
                        if (line.Length > 0)
                            OnLine(line.ToString());
                        line.Length = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                log.WriteInfo("link: {0}", ex.Message);
            }
            // The pump closes only its own link; a newer link opened after an earlier Close is
            // left alone.
            if (_link == link)
                Close();
        }

        private static bool IsCallLine(string line)
        {
            return line == "RING" || line.StartsWith("+CLIP:") || line.StartsWith("+CNIP:") || line == "CONNECT" || line == "NO CARRIER";
        }

        /// <summary>
        /// Call lines are tested first, so CONNECT and NO CARRIER never complete a pending command
        /// here, whatever Result.IsFinal says. A final line stores the code, switches to OBEX after
        /// the OK of AT^SQWE=3, releases collected call lines and wakes Send; other lines become
        /// result lines.
        /// </summary>
        private void OnLine(string line)
        {
            string[] deliver = null;
            lock (_obexBytes)
            {
                if (IsCallLine(line))
                {
                    _collected.Add(line);
                    if (_pending == null || (Feature & FeatureEnum.NoCollectingCalls) != 0)
                    {
                        deliver = _collected.ToArray();
                        _collected.Clear();
                    }
                }
                else if (_pending != null)
                {
                    if (Result.IsFinal(line))
                    {
                        _pending.Code = line;
                        if (_pendingEntersObex && line == "OK")
                            _obexMode = _skipLf = true;
                        if (_collected.Count > 0)
                        {
                            deliver = _collected.ToArray();
                            _collected.Clear();
                        }
                        Monitor.PulseAll(_obexBytes);
                    }
                    else
                    {
                        _pending.Lines.Add(line);
                    }
                }
                else
                {
                    log.WriteInfo("unsolicited: {0}", line);
                }
            }
            // Delivery happens outside the lock; with PermitNoCallNotifications set, collected
            // lines are still cleared but dropped.
            if (deliver != null && (Feature & FeatureEnum.PermitNoCallNotifications) == 0)
                Dispatch(deliver);
        }

        /// <summary>Passes call lines on in order on a worker, so that a handler may send commands.</summary>
        private void Dispatch(string[] lines)
        {
            // Handlers run off the pump thread, so a handler that sends a command does not block
            // the thread that must read its answer.
            foreach (string l in lines)
            {
                // The copy gives each queued delegate its own line instead of the shared loop
                // variable.
                string cl = l;
                _dispatcher.InvokeAsync(delegate { ThreadUtils.Rise(this, NtCallLine, cl); });
            }
        }

        /// <summary>
        /// Runs on the timer thread. TryEnter skips a tick while a command runs instead of queuing
        /// behind it, and since the monitor is reentrant, Execute's own lock(_sync) still succeeds.
        /// </summary>
        private void OnPing(object state)
        {
            DeviceCommandAT dc = _ping as DeviceCommandAT;
            if (dc == null || _disposed || !Monitor.TryEnter(_sync))
                return;
            if (_obexMode)
            {
                // the link is not idle while an OBEX session may be in use
                Monitor.Exit(_sync);
                return;
            }
            // A fresh command keeps the Ping object's Result from being overwritten; a failure
            // closes the link and raises no PingResult, and the next tick reopens the link through
            // Execute.
            DeviceCommandAT fresh = new DeviceCommandAT(dc.Command);
            try
            {
                Execute(fresh);
            }
            catch (Exception ex)
            {
                log.WriteInfo("ping: {0}", ex.Message);
                Close();
                return;
            }
            finally
            {
                Monitor.Exit(_sync);
            }
            // outside the lock: a handler that waits for the UI thread must not hold up the UI's own commands
            ThreadUtils.Rise(this, PingResult, this, fresh);
        }

        /// <summary>
        /// _link is swapped to null under the lock and all waiters are pulsed, so Send and
        /// ObexStream.Read see the closed link; only the caller that finds a link disposes it and
        /// raises Offline.
        /// </summary>
        private void Close()
        {
            Stream link;
            lock (_obexBytes)
            {
                link = _link;
                _link = null;
                _obexMode = false;
                Monitor.PulseAll(_obexBytes);
            }
            if (link == null)
                return;
            ThreadUtils.NoThrow(delegate { link.Dispose(); });
            RiseState(ConnectionState.Offline);
        }

        private void RiseState(ConnectionState cs)
        {
            // Handler exceptions are swallowed so that state reporting cannot break Open or Close.
            ThreadUtils.NoThrow(delegate { ThreadUtils.Rise(this, ConnectionStateChanged, this, cs); });
        }

        #endregion

        public void Dispose()
        {
            if (_disposed)
                return;
            // The timer goes first so no new ping starts; the lock then waits for any running
            // command.
            if (_pingTimer != null)
                _pingTimer.Dispose();
            lock (_sync)
            {
                if (_link != null && _obexMode)
                    ThreadUtils.NoThrow(LeaveObex);
                // Set before Close so any later Open throws instead of reopening the link.
                _disposed = true;
                Close();
            }
        }
    }
}
