/*
 * Connects a handset's telephony events to a small call-state model and to a local TSP server.
 * Ring, caller-number and caller-name events build or update Current, and each change is raised to
 * subscribers as a copied snapshot. Line open and close are also forwarded as TSP notifications.
 * TspServerManager picks a localhost port, records it in a temp file and a named mutex, and turns
 * incoming Dial and HangUp commands into calls on the ITspControl. Its ITspControl is the
 * CtiManager that created it. Starface.Detector checks whether a Starface client is running by its
 * named pipe or its process name.
 */
using System;
using System.Threading;
using Melvinor.Controls;
using Melvinor.Diagnostics;
using Melvinor.Devices;
using Melvinor.Threading;
using Melvinor.ComputerTelephonyIntegration;
using InternalDB;
using ZALRIRO.UI;

namespace Oblenia.Middleware
{
    public class CtiManager : IDisposable, ITspControl
    {
        static Melvinor.Diagnostics.Logger log =
            new Melvinor.Diagnostics.Logger("CtiManager");

        TspServerManager _tsp = null;

        /// <summary>
        /// Caller data for the current call. CLIP and CNIP start empty and are filled in as
        /// telephony events arrive.
        /// </summary>
        public class IncomingCallInfo
        {
            /// <summary>
            /// Placeholder CLIP values that mark a call as external, internal or paging without a
            /// real number; HasPhoneNumber treats each of them as no number.
            /// </summary>
            public static class GenericInfo
            {
                public const string External = "EXTERN";
                public const string Internal = "INT";
                public const string Paging = "PAGING";
            }
            

            public State State;
            public string CLIP = string.Empty;
            public string CNIP = string.Empty;

            private IncomingCallInfo()
            {

            }
            public IncomingCallInfo(State st)
            {
                State = st;
            }
            public IncomingCallInfo(IncomingCallInfo ci)
            {
                State = ci.State;
                CLIP = ci.CLIP;
                CNIP = ci.CNIP;
            }
            /// <summary>
            /// Always takes the new State, but keeps the existing CLIP and CNIP when the incoming
            /// ones are null or empty.
            /// </summary>
            public void Update(IncomingCallInfo ci)
            {
                State = ci.State;
                if (!string.IsNullOrEmpty(ci.CLIP)) { CLIP = ci.CLIP; }
                if (!string.IsNullOrEmpty(ci.CNIP)) { CNIP = ci.CNIP; }
            }

            /// <summary>
            /// Indicats if the call info contains a CLIP 
            /// that can be treated as a phone number.
            /// </summary>
            public bool HasPhoneNumber
            {
                get
                {
                    if (string.IsNullOrEmpty(CLIP)) { return false; }
                    switch (CLIP)
                    {
                        case IncomingCallInfo.GenericInfo.External: return false;
                        case IncomingCallInfo.GenericInfo.Internal: return false;
                        case IncomingCallInfo.GenericInfo.Paging: return false;
                    }
                    return true;
                }
            }
        }
        /// <summary>
        /// Null when no call is tracked. Ring replaces it, Answer and line close clear it, and the
        /// CLIP and CNIP handlers only act while it is non-null.
        /// </summary>
        public IncomingCallInfo Current;


        public enum State { Unknown, Idle, Ring, Busy_Talking, Busy }

        public delegate void IncomingCallInfoChangedHandler(CtiManager sender, IncomingCallInfoChangedEventArgs args);
        public class IncomingCallInfoChangedEventArgs : EventArgs
        {
            public IncomingCallInfo CallInfo;
            /// <summary>
            /// Copies the info so that handlers get a snapshot; a null info, as raised after line
            /// close or Answer, leaves CallInfo null.
            /// </summary>
            public IncomingCallInfoChangedEventArgs(IncomingCallInfo ci)
            {
                if (ci != null) { CallInfo = new IncomingCallInfo(ci); }
            }
        }

        /// <summary>
        /// Initialised with an empty handler so the event is never null when raised.
        /// </summary>
        public event IncomingCallInfoChangedHandler NtIncomingCallInfoChanged = new IncomingCallInfoChangedHandler(delegate { });

        public delegate void OutgoingCallInfoHandler(CtiManager sender, OutgoingCallInfoEventArgs args);
        public class OutgoingCallInfoEventArgs : EventArgs
        {
            public readonly string Number;
            public readonly bool Success;
            public OutgoingCallInfoEventArgs(string number, bool success)
            {
                Number = number;
                Success = success;
            }
        }
        public event OutgoingCallInfoHandler NtOutgoingCallInfoChanged =
            new OutgoingCallInfoHandler(delegate { });

        Handset _handset;
        /// <summary>
        /// Set by Dial or Answer and consumed by the next line-open event, which toggles the
        /// speaker once and then clears the flag.
        /// </summary>
        bool _loudNeeded;

        /// <summary>
        /// The TSP server is started before the telephony handlers are attached, so _tsp is set by
        /// the time any event handler uses it.
        /// </summary>
        public CtiManager(Handset handset)
        {
            _tsp =
                new TspServerManager(this);

            _handset = handset;

            _handset.Telephony.NtClip += new Telephony.NtEventHandler(Telephony_NtClip);
            _handset.Telephony.NtCnip += new Telephony.NtEventHandler(Telephony_NtCnip);
            _handset.Telephony.NtLineClose += new Telephony.NtEventHandler(Telephony_NtLineClose);
            _handset.Telephony.NtLineOpen += new Telephony.NtEventHandler(Telephony_NtLineOpen);
            _handset.Telephony.NtRing += new Telephony.NtEventHandler(Telephony_NtRing);
        }
        /// <summary>
        /// Each ring starts a fresh info object, so CLIP and CNIP from an earlier call are not
        /// carried over.
        /// </summary>
        void Telephony_NtRing(string line)
        {
            Current = new IncomingCallInfo(State.Ring);
            ThreadUtils.Rise(this, NtIncomingCallInfoChanged, this,
                new IncomingCallInfoChangedEventArgs(Current));
        }
        /// <summary>
        /// Tells TSP clients the call is established before updating local state. If no call was
        /// tracked, for example an outgoing dial, it creates a Busy entry; otherwise the ringing
        /// call becomes Busy_Talking.
        /// </summary>
        void Telephony_NtLineOpen(string line)
        {
            ThreadUtils.NoThrow(delegate
            {
                _tsp.Server.SendCallEstablishedNotification();
            });

            if (_loudNeeded)
            {
                _handset.Telephony.ToggleSpeaker();
            }
            _loudNeeded = false;

            if (Current == null)
            {
                Current = new IncomingCallInfo(State.Busy);

                ThreadUtils.Rise(this, NtIncomingCallInfoChanged, this,
                    new IncomingCallInfoChangedEventArgs(Current));
                return;
            }
            Current.State = State.Busy_Talking;
            ThreadUtils.Rise(this, NtIncomingCallInfoChanged, this,
                new IncomingCallInfoChangedEventArgs(Current));
        }
        /// <summary>
        /// Sends the dropped notification, then clears Current and raises the change with a null
        /// CallInfo.
        /// </summary>
        void Telephony_NtLineClose(string line)
        {
            ThreadUtils.NoThrow(delegate
            {
                _tsp.Server.SendCallDroppedNotification();
            });

            Current = null;
            ThreadUtils.Rise(this, NtIncomingCallInfoChanged,
                this, new IncomingCallInfoChangedEventArgs(Current));
        }
        /// <summary>
        /// Empty names are ignored. A name that starts with Escape and is longer than 4 characters
        /// is turned back into bytes one per character with ISO-8859-1, and then decoded as GB2312
        /// from index 3 with length minus 4 bytes. For a 10-character line that is bytes 3 to 8,
        /// which skips the first three characters and the last one.
        /// </summary>
        void Telephony_NtCnip(string line)
        {
            if (string.IsNullOrEmpty(line)) { return; }

            if (line[0] == Ascii.Escape && line.Length > 4)
            {
                byte[] ascii = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(line);
                line = System.Text.Encoding.GetEncoding("gb2312").GetString(ascii, 3, line.Length - 4);
            }

            //This should not happen except when app is run after a call has already started
            if (Current == null)
            {
                return;
            }
            else
            {
                Current.CNIP = line;
                ThreadUtils.Rise(this, NtIncomingCallInfoChanged,
                    this, new IncomingCallInfoChangedEventArgs(Current));
            }
        }
        /// <summary>
        /// The raw line is stored unchanged; HasPhoneNumber decides later whether it is a usable
        /// number.
        /// </summary>
        void Telephony_NtClip(string line)
        {
            if (Current == null) { return; }
            Current.CLIP = line;
            ThreadUtils.Rise(this, NtIncomingCallInfoChanged,
                this, new IncomingCallInfoChangedEventArgs(Current));
        }

        #region IDisposable Members

        public void Dispose()
        {
            ThreadUtils.Dispose<TspServerManager>(ref _tsp);
        }

        #endregion


        /// <summary>
        /// Current is cleared and the change raised in finally, whether Answer succeeds, fails or
        /// throws. Any exception then makes the method return false and resets _loudNeeded so that
        /// a later line open does not toggle the speaker.
        /// </summary>
        public bool Answer(bool loud)
        {
            try
            {
                bool ok = false;
                try
                {
                    _loudNeeded = loud;
                    ok = _handset.Telephony.Answer();
                }
                finally
                {
                    Current = null;
                    ThreadUtils.Rise(this, NtIncomingCallInfoChanged,
                        this, new IncomingCallInfoChangedEventArgs(Current));
                }
                return ok;
            }
            catch (Exception)
            {
                _loudNeeded = false;
                return false;
            }
        }

        /// <summary>
        /// Null, empty, or numbers that cannot be converted raise a failure event with an empty
        /// number and return false. Otherwise the dialable form, built with the area-code settings,
        /// is dialed and reported with its result.
        /// </summary>
        public bool Dial(string number, bool loud)
        {
            if (string.IsNullOrEmpty(number))
            {
                ThreadUtils.Rise(this, NtOutgoingCallInfoChanged, this,
                    new OutgoingCallInfoEventArgs(string.Empty, false));
                return false;
            }
            string fixedNumber =
                InternalDB.ConversionNumbers.NumberToDialableFormat(
                number, SettingsSupport.CreateAreaCodesConf());

            if (string.IsNullOrEmpty(fixedNumber))
            {
                ThreadUtils.Rise(this, NtOutgoingCallInfoChanged, this,
                    new OutgoingCallInfoEventArgs(string.Empty, false));
                return false;
            }
            
            // Set for every dial that reaches this point, whatever the loud argument is, so the
            // speaker is toggled when the line opens.
            _loudNeeded = true;
            bool success = false;
            try
            {
                success = _handset.Telephony.Dial(fixedNumber);
            }
            catch (Exception)
            {
            }
            // An exception from Dial leaves success false; the event still carries the converted
            // number.
            ThreadUtils.Rise(this, NtOutgoingCallInfoChanged, this,
                new OutgoingCallInfoEventArgs(fixedNumber, success));
            return success;
        }

        /// <summary>
        /// Any exception is reported as false.
        /// </summary>
        public bool Hold()
        {
            try
            {
                return _handset.Telephony.Hold();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
    partial class Starface
    {
        /// <summary>
        /// Logger for the Starface class, separate from the CtiManager logger.
        /// </summary>
        static Melvinor.Diagnostics.Logger log =
            new Melvinor.Diagnostics.Logger("Starface");

public partial class Detector{
private const string StarfacePipe = @"starface.winclient";
private const string StarfaceProc = @"STARFACE-WinClient.exe";

/// <summary>
/// Enumerates every local process and compares the file name of its main module with StarfaceProc,
/// ignoring case. Processes whose module cannot be read are skipped, and any failure in the
/// enumeration itself gives false.
/// </summary>
public static bool IsProcPresent
{ 
    get
    {
        try
        {
            string starfaceprocName = StarfaceProc.ToUpper();
            System.Diagnostics.Process[] localProcesses =
                System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process p in localProcesses)
            {
                try
                {
                    string other = new System.IO.FileInfo(new System.IO.FileInfo(p.MainModule.FileName).FullName).Name;

                    if (string.Compare(other, starfaceprocName, true) == 0) 
                    { return true; }
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception)
        {
        }
        return false;
    }
}

        /// <summary>
        /// Tries to open the pipe as an existing file for reading; a valid handle means the pipe
        /// exists, and the handle is closed at once.
        /// </summary>
        public static bool IsPipePresent
        {
            get 
            {
                try
                {
                    string pipename = @"\\.\pipe\" + StarfacePipe;

                    IntPtr ptrhandle = Microsoft.WinApi.CreateFile(pipename,
                        Microsoft.WinApi.EFileAccess.GenericRead,
                        0,
                        IntPtr.Zero,
                        Microsoft.WinApi.ECreationDisposition.OpenExisting,
                        Microsoft.WinApi.EFileAttributes.Normal,
                        IntPtr.Zero);

                    if (ptrhandle != Microsoft.WinApi.INVALID_HANDLE_VALUE)
                    {
                        Microsoft.WinApi.CloseHandle(ptrhandle);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Both checks always run; the pipe alone is enough, otherwise the process check decides.
        /// </summary>
        public static bool IsStarfaceRunning
        {
            get
            {
                bool pipePresent = IsPipePresent;
                bool procPresent = IsProcPresent;

                if (!pipePresent) return procPresent;

                return true;
            }
        }


public Detector()
{
}
}



    }

    /// <summary>
    /// Owns the TspServer: chooses and records its port, holds a named mutex for that port, and
    /// maps Dial and HangUp packets onto the ITspControl.
    /// </summary>
    public class TspServerManager : IDisposable
    {
        static Melvinor.Diagnostics.Logger log =
            new Melvinor.Diagnostics.Logger("TspSrvMgr");

        /// <summary>
        /// TspServer port save file
        /// </summary>
        private const string TSP_SERVER_PORT = "TspServerPort";
        private const string TSP_SERVER_PORT_FILE = "TspServerPort.{581eb035-c51c-403d-b495-7806d506aa92}";

        /// <summary>
        /// The Global prefix makes the mutex name visible across Windows sessions; the port number
        /// is appended, so port 13132 gets its own name.
        /// </summary>
        private const string TSP_MUTEX_NAME = @"Global\TspServerPort.{581eb035-c51c-403d-b495-7806d506aa92}";

        /// <summary>
        /// Port range for the search in StartServer; cycles is MAX_PORT minus MIN_PORT, which is
        /// 200.
        /// </summary>
        private static int MIN_PORT = 13131;
        private static int MAX_PORT = 13331;

        System.Threading.Mutex _mutexCurrentPort;
        TspServer _tspServer;
        ITspControl _tspControl;

        public TspServer Server
        {
            get { return _tspServer; }
        }

        /// <summary>
        /// The server is listening and the packet handlers are attached before the constructor
        /// returns.
        /// </summary>
        public TspServerManager(ITspControl tspControl)
        {
            _tspControl = tspControl;
            _tspServer = new TspServer();
            _mutexCurrentPort = null;
            StartServer();
        }

        /// <summary>
        /// The starting port comes from the first line of the temp file, or from Tweaker.Registry
        /// under TSP_SERVER_PORT when the file is absent, in which case an empty file is created
        /// first. Unparsable, empty or non-positive values fall back to MIN_PORT.
        /// </summary>
        private void StartServer()
        {
            string tspPort = string.Empty;
            string tspPortFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), TSP_SERVER_PORT_FILE);

            if (!System.IO.File.Exists(tspPortFilePath))
            {
                tspPort = Tweaker.Registry[TSP_SERVER_PORT];
                System.IO.FileStream created = System.IO.File.Create(tspPortFilePath);
                created.Close();
            }
            else
            {
                using (System.IO.StreamReader sr =
                    new System.IO.StreamReader(tspPortFilePath))
                {
                    if (sr.Peek() >= 0)
                    {
                        tspPort = sr.ReadLine();
                    }
                    sr.Close();
                }
            }

            int port = 0;
            try
            {
                port = Convert.ToInt32(tspPort);
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(tspPort) || port <= 0)
            {
                port = MIN_PORT;
            }

            // The port is increased before every attempt, so the stored port itself is not tried
            // first: a stored 13140 starts at 13141, and no stored value starts at 13132. Once
            // port exceeds MAX_PORT it wraps to MIN_PORT, and the loop stops at the first
            // successful listen or after 201 attempts.
            int numtr = 0;
            int cycles = MAX_PORT - MIN_PORT;

            do
            {
                if (port <= MAX_PORT)
                {
                    port += 1;
                }
                else
                {
                    port = MIN_PORT;
                }
                numtr = numtr + 1;
            }
            while (!_tspServer.ListenLocalhost(port) && numtr <= cycles);

            // The last port tried names the mutex and is written back to the file, which becomes
            // the starting point for the next run.
            string mutexName = TSP_MUTEX_NAME + port.ToString();

            bool createdNew = false;
            // Requests initial ownership; the mutex is kept until Dispose.
            _mutexCurrentPort = new System.Threading.Mutex(true, mutexName, out createdNew);

            using (System.IO.StreamWriter sw =
                new System.IO.StreamWriter(tspPortFilePath))
            {
                sw.WriteLine(port);
                sw.Close();
            }

            // Handlers are attached only after listening has started.
            _tspServer.DataReceived += new EventHandler(tsp_DataReceived);
            _tspServer.ClientConnectedChanged += new EventHandler(tsp_ClientConnectedChanged);
        }

        /// <summary>
        /// Reads one packet per notification and dispatches it; any exception, including those
        /// thrown by the command handlers, is ignored.
        /// </summary>
        void tsp_DataReceived(object sender, EventArgs e)
        {
            TspPacket packet = null;
            try
            {
                packet = _tspServer.GetPacket();
                TspPacketsAnalyzer(packet);
            }
            catch (Exception)
            {
            }
        }

        void tsp_ClientConnectedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Throws when the command is not Dial or has no Number parameter, so the only responses
        /// sent are success or error based on the result of Dial. Only the first Number parameter
        /// is used, and the return value is always false.
        /// </summary>
        private bool ProcessDialCommand(TspCommand cmd)
        {
            if (cmd.Name != CommandName.Dial)
            {
                throw new ArgumentException("Method argument has to be a dial command.");
            }

            CommandParamType numberParam = null;
            foreach (CommandParamType param in cmd.Parameters)
            {
                if (param.Name == CommandParamName.Number)
                {
                    numberParam = param;
                    break;
                }
            }

            if (numberParam != null)
            {
                bool dialed = _tspControl.Dial(numberParam.Value, true);
                if (dialed)
                {
                    _tspServer.SendSuccessResponse(cmd.Id, cmd.Name);
                }
                else
                {
                    _tspServer.SendErrorResponse(cmd.Id, cmd.Name);
                }
            }
            else
            {
                throw new ArgumentException("Dial command has to have number specified.");
            }
            return false;
        }

        /// <summary>
        /// Calls Hold rather than a hang-up method and always answers success, whatever Hold
        /// returns.
        /// </summary>
        private bool ProcessHangUpCommand(TspCommand cmd)
        {
            if (cmd.Name != CommandName.HangUp)
            {
                throw new ArgumentException("Method argument should be a hang up command.");
            }
            _tspControl.Hold();
            _tspServer.SendSuccessResponse(cmd.Id, cmd.Name);
            return true;
        }

        /// <summary>
        /// Only command packets are handled, and only Dial and HangUp; everything else is ignored
        /// without a response. Exceptions from the handlers are swallowed, so a malformed Dial gets
        /// no response at all.
        /// </summary>
        private void TspPacketsAnalyzer(TspPacket packet)
        {
            if (packet.Content == ContentType.Command)
            {
                TspCommand command = packet.Command;
                switch (command.Name)
                {
                    case CommandName.Dial:
                        try
                        {
                            ProcessDialCommand(command);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case CommandName.HangUp:
                        try
                        {
                            ProcessHangUpCommand(command);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Sends call-dropped and line-idle notifications so connected clients see an idle line,
        /// ignoring send failures, then disposes the server and releases the mutex.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_tspServer != null)
                {
                    _tspServer.SendCallDroppedNotification();
                    _tspServer.SendLineIdleNotification();
                }
            }
            catch (Exception)
            {
            }
            ThreadUtils.Dispose<TspServer>(ref _tspServer);
            ThreadUtils.Dispose<System.Threading.Mutex>(ref _mutexCurrentPort);
        }

        #endregion
    }
}
