using System;
using System.Net;
using Melvinor.Diagnostics;
using System.Xml.Serialization;

namespace Melvinor.ComputerTelephonyIntegration
{
    /// <summary>
    /// Handles the server tasks and the communication between TSP and the 3D Telephony Server application
    /// </summary>
    public class TspServer : IDisposable
    {
        #region fields

        private static Logger _log = new Logger("TspServer");
        private NetworkManager _networkMgr;
        /// <summary>
        /// Set only by GetPacket, from the first CmdNumber parameter of a command packet. It is
        /// null until then and keeps its value across packets that carry no number.
        /// </summary>
        private string _currentNumber;
        
        #endregion

        #region events

        public event EventHandler DataReceived;
        public event EventHandler ClientConnectedChanged;

        #endregion
        #region properties

        public string CurrentNumber
        {
            get { return _currentNumber; }
        }

        public bool IsClientConnected
        {
            get
            {
                return _networkMgr.ClientConnected;
            }
        }

        #endregion
        #region event invoking

        void OnClientConnectedChanged()
        {
            // Both events carry EventArgs.Empty. Subscribers learn only that something changed and
            // must query IsClientConnected or call GetPacket themselves.
            if (ClientConnectedChanged != null)
            {
                ClientConnectedChanged(this, EventArgs.Empty);
            }
        }

        void OnDataReceived()
        {
            if (DataReceived != null)
            {
                DataReceived(this, EventArgs.Empty);
            }
        }

        #endregion
        #region constructors

        public TspServer()
        {
            _networkMgr = new NetworkManager();
            // NetworkManager events are re-raised with this TspServer as sender, so UI handlers
            // never see the NetworkManager.
            _networkMgr.DataReceived += _networkMgr_DataReceived;
            _networkMgr.ClientConnectedChanged+=_networkMgr_ClientConnectedChanged;
        }
        #endregion
        
        #region network events receipt
        void _networkMgr_ClientConnectedChanged(object sender, EventArgs e)
        {
            //Notify UI
            OnClientConnectedChanged();
        }

        void _networkMgr_DataReceived(object sender, EventArgs e)
        {
            // No packet is passed along. Handlers pull it with GetPacket, which also updates
            // CurrentNumber.
            OnDataReceived();
        }
        #endregion

        #region public start/stop
        /// <summary>
        /// Starts the server in the specified IP and port
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="port">The port number</param>
        /// 
        public bool Listen(IPAddress address, int port)
        {
            return _networkMgr.StartServer(address, port);
        }

        public bool Listen(string address, int port)
        {
            // IPAddress.Parse throws FormatException for a malformed address and
            // ArgumentNullException for null.
            return Listen(IPAddress.Parse(address), port);
        }

        public bool devListen()
        {
            return Listen(IPAddress.Parse("127.0.0.1"), 13000);
        }

        public bool ListenLocalhost(int port)
        {
            return Listen(IPAddress.Parse("127.0.0.1"), port);
        }

        /// <summary>
        /// Stop listening for clients
        /// </summary>
        public void StopListening()
        {
            _networkMgr.StopServer();
        }

        #endregion

        #region notifications
        private void SendLineBusyNotification(string number)
        {
            TspPacket packet = TspProtocolManager.CreateLineBusyNotification(number);

            _networkMgr.SendPacket(packet);
        }

        /// <summary>
        /// Sends a LineBusy notification. Note that a command carrying a phone number must have been 
        /// received through GetPacket() before, to set the current phone number
        /// </summary>
        public void SendLineBusyNotification()
        {
            // Throws ArgumentException while _currentNumber is still null or empty, for example
            // before any dial command has been read with GetPacket.
            SendLineBusyNotification(_currentNumber);
        }


        private void SendLineIdleNotification(string number)
        {
            TspPacket packet = TspProtocolManager.CreateLineIdleNotification(number);

            _networkMgr.SendPacket(packet);
        }

        /// <summary>
        /// Sends a LineIdle notification. Note that a command carrying a phone number must have been 
        /// received through GetPacket() before, to set the current phone number
        /// </summary>
        public void SendLineIdleNotification()
        {
            SendLineIdleNotification(_currentNumber);
        }

        private void SendCallDroppedNotification(string number)
        {
            TspPacket packet = TspProtocolManager.CreateCallDroppedNotification(number);

            _networkMgr.SendPacket(packet);
        }

        /// <summary>
        /// Sends a CallDropped notification. Note that a command carrying a phone number must have been 
        /// received through GetPacket() before, to set the current phone number
        /// </summary>
        public void SendCallDroppedNotification()
        {
            SendCallDroppedNotification(_currentNumber);
        }


        private void SendCallEstablishedNotification(string number)
        {
            TspPacket packet = TspProtocolManager.CreateCallEstablishedNotification(number);

            _networkMgr.SendPacket(packet);
        }

        /// <summary>
        /// Sends a CallEstablished notification. Note that a command carrying a phone number must have been 
        /// received through GetPacket() before, to set the current phone number
        /// </summary>
        public void SendCallEstablishedNotification()
        {
            SendCallEstablishedNotification(_currentNumber);
        }

        #endregion
        #region responses
        /// <summary>
        /// Sends the success response.
        /// </summary>
        /// <param name="cmdId">The command id.</param>
        /// <param name="cmdName">Name of the command.</param>
        public void SendSuccessResponse(uint cmdId, CommandName cmdName)
        {
            TspPacket packet = TspProtocolManager.CreateOkResponse(cmdId, cmdName);
            _networkMgr.SendPacket(packet);
        }

        /// <summary>
        /// Sends the error response.
        /// </summary>
        /// <param name="cmdId">The command id.</param>
        /// <param name="cmdName">Name of the command.</param>
        public void SendErrorResponse(uint cmdId, CommandName cmdName)
        {
            TspPacket packet = TspProtocolManager.CreateErrorResponse(cmdId, cmdName);
            _networkMgr.SendPacket(packet);
        }
        #endregion
        #region generic GET PACKETS

        public TspPacket GetPacket()
        {
            // A null result means nothing is queued. It is turned into an exception, so call
            // GetPacket after DataReceived or be ready to catch.
            TspPacket packet = _networkMgr.TryGetFirstPacket();

            if (packet == null)
            {
                throw new InvalidOperationException("The queue is empty");
            }

            // Only command packets can change the current number. Notifications and responses
            // leave it as it is.
            if (packet.Content == ContentType.Command)
            {
                TspCommand cmd = packet.Command;
                foreach (CommandParamType prm in cmd.Parameters)
                {
                    if (prm.Name == CommandParamName.CmdNumber)
                    {
                        _currentNumber = prm.Value;
                        // Only the first CmdNumber parameter counts. Any later ones in the same
                        // command are ignored.
                        break;
                    }
                }
            }

            return packet;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Ensures to kill the server if needed.
        /// </summary>
        public void Dispose()
        {
            // Stops the server only if it is listening, and swallows any exception so Dispose
            // itself never throws.
            if (_networkMgr.ServerListening)
            {
                try
                {
                    _networkMgr.StopServer();
                }
                catch (System.Exception)
                {
                }
            }
        }

        #endregion
    }
}
