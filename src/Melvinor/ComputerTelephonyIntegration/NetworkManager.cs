/*
 * Runs a single-client TCP server that exchanges TspPacket messages, each framed as a 4-byte
 * length prefix followed by a protobuf body. StartServer binds the socket and arms an asynchronous
 * accept. Each accept callback keeps at most one live connection, starts ReceiveSynchronized on a
 * pool thread for it and arms the next accept. The receive loop decodes frames into the shared
 * queue and raises DataReceived, and consumers drain that queue with TryGetFirstPacket. SendPacket
 * frames a packet into a StateObject buffer and sends it asynchronously. When the connection ends,
 * the socket is freed and ClientConnectedChanged is raised.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using Melvinor.Diagnostics;
using System.Windows.Forms;

namespace Melvinor.ComputerTelephonyIntegration
{
    /// <summary>
    /// Switch on the server/client management
    /// </summary>
    internal class NetworkManager
    {
        #region Constants

        /// <summary>
        /// Text that the ToString helpers return for a null list or a null packet.
        /// </summary>
        private const string strNull = "<null>";

        #endregion

        #region Variables

        protected static Logger _log = new Logger("TSPNetworkMgr");
        
        /// <summary>
        /// Listening socket. It is null before StartServer, after a failed start and after
        /// StopServer, and ServerListening relies on that.
        /// </summary>
        private Socket _server = null;
        /// <summary>
        /// The one accepted client socket. It is replaced only when it is null or no longer
        /// connected, and FreeSocket sets it back to null when the connection ends.
        /// </summary>
        private Socket _connection = null;

        /// <summary>
        /// The receive thread adds decoded packets here, and TryGetFirstPacket removes them in
        /// arrival order.
        /// </summary>
        private ThreadSafeQueue<TspPacket> _receivedQueue;
        /// <summary>
        /// Static, so ProtoBuf serialize and deserialize calls are serialized across every
        /// NetworkManager instance, not just within one.
        /// </summary>
        private static object _serializationObj = new object();

        #endregion
 
        #region Events

        /// <summary>
        /// Raised on the receive thread, once for each packet that was decoded and queued, so
        /// handlers do not run on the UI thread.
        /// </summary>
        public event EventHandler DataReceived;
        /// <summary>
        /// Raised whenever the client socket is set or freed, from the accept, receive, send or
        /// stop paths; handlers should read ClientConnected rather than assume which way it
        /// changed.
        /// </summary>
        public event EventHandler ClientConnectedChanged;

        #endregion

        #region Properties

        /// <summary>
        /// True once the listening socket exists and is bound; false after StopServer because the
        /// field is then null.
        /// </summary>
        public bool ServerListening
        {
            get
            {
                bool result = false;
                if (_server != null)
                {
                    result = _server.IsBound;
                }

                return result;
            }
        }

        /// <summary>
        /// Reflects Socket.Connected, which reports the state as of the last operation, so a peer
        /// that has gone away may still read true until a send or receive fails.
        /// </summary>
        public bool ClientConnected
        {
            get
            {
                bool result = false;
                if (_connection != null)
                {
                    result = _connection.Connected;
                }

                return result;
            }
        }

        #endregion

        #region Private methods
        
        private void OnDataReceived()
        {
            if (DataReceived != null)
            {
                DataReceived(this, EventArgs.Empty);
            }
        }

        private void OnClientConnectedChanged()
        {
            if (ClientConnectedChanged != null)
            {
                ClientConnectedChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    
        #region Constructor

        public NetworkManager()
        {
            _receivedQueue = new ThreadSafeQueue<TspPacket>();
        }

        #endregion

        #region SERVER methods

        /// <summary>
        /// Shuts down and closes the socket, ignoring errors from one that is already closed or
        /// disposed, then clears the caller's reference through ref. The field passed in becomes
        /// null even if Close throws, and a null socket is left alone.
        /// </summary>
        private void FreeSocket(ref Socket socket)
        {
            if (socket != null)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }

                try
                {
                    socket.Close();
                }
                catch (Exception)
                {
                }
                finally
                {
                    socket = null;
                }
            }
        }

        /// <summary>
        /// Returns true once the IPv4 socket is bound, listening and has an accept pending. On a
        /// SocketException, such as a port already in use, the half-built socket is freed and false
        /// is returned. Other exceptions, such as ArgumentOutOfRangeException from IPEndPoint for
        /// an invalid port, reach the caller.
        /// </summary>
        public bool StartServer(IPAddress address, int port)
        {
            bool suc = false;

            try
            {
                _server = new Socket(AddressFamily.InterNetwork,
                                     SocketType.Stream,
                                     ProtocolType.IP);

                IPEndPoint localEP = new IPEndPoint(address, port);
                _server.Bind(localEP);

                // To be able to receive any client
                _server.Listen(0);

                // The first accept must be pending before returning so the first client is picked
                // up; every later accept is armed from the callback.
                StartAccept();

                suc = true;
            }
            catch (SocketException)
            {
                suc = false;
                FreeSocket(ref _server);
            }

            return suc;
        }

        /// <summary>
        /// Starts the first asynchronous accept; the IAsyncResult is not needed because the
        /// callback calls EndAccept itself.
        /// </summary>
        private void StartAccept()
        {
            IAsyncResult result = _server.BeginAccept(ServerBeginAcceptCallback, null);
        }

        /// <summary>
        /// Runs on an I/O thread for each incoming client. The new socket is kept only when no live
        /// connection exists; otherwise it is closed at once, so a second client that connects
        /// while the first is active is dropped. In both cases another accept is started, which
        /// keeps the server listening until StopServer disposes the socket.
        /// </summary>
        private void ServerBeginAcceptCallback(IAsyncResult result)
        {
            if (_server != null)
            {
                try
                {
                    Socket temp = _server.EndAccept(result);

                    if (_connection == null || !_connection.Connected)
                    {
                        // Turns off Nagle batching so small protocol frames go out at once.
                        temp.NoDelay = true;

                        _connection = temp;
                        // Raised before the receive loop starts, so handlers already see
                        // ClientConnected as true.
                        OnClientConnectedChanged();

                        // BeginInvoke runs the blocking receive loop on a thread pool thread.
                        // Passing the delegate as state lets the completion callback call
                        // EndInvoke on it.
                        MethodInvoker d = new MethodInvoker(ReceiveSynchronized);
                        d.BeginInvoke(ReceiveSynchronizedCallback, d);
                    }
                    else
                    {
                        FreeSocket(ref temp);
                    }

                    IAsyncResult accept = null;
                    accept = _server.BeginAccept(ServerBeginAcceptCallback, null);
                }
                catch (ObjectDisposedException)
                {
                    // We're shutting down
                }
            }
        }

        
        #endregion

        #region General methods
       
        #region Stop/close

        /// <summary>
        /// Closes the server
        /// </summary>
        public void StopServer()
        {
            // The listener is closed first so that no new client is accepted while the current one
            // is freed. The change event fires only when a client socket existed.
            FreeSocket(ref _server);
            if (_connection != null)
            {
                FreeSocket(ref _connection);
                OnClientConnectedChanged();
            }
        }

        #endregion
        
        #region ToString

        /// <summary>
        /// Formats each parameter as "(Name=Value)" and joins them with no separator; an empty list
        /// gives an empty string.
        /// </summary>
        private string ToString(List<CommandParamType> cpt)
        {
            if (cpt == null)
            {
                return strNull;
            }
            
            StringBuilder sb = new StringBuilder();

            foreach (CommandParamType t in cpt)
            {
                sb.AppendFormat("({0}={1})",t.Name, t.Value);
            }
            
            return sb.ToString();
        }

        private string ToString(List<NotifParamType> npt)
        {
            if (npt == null)
            {
                return strNull;
            }

            StringBuilder sb = new StringBuilder();

            foreach (NotifParamType t in npt)
            {
                sb.AppendFormat("({0}={1})", t.Name, t.Value);
            }

            return sb.ToString();
        }

        private string ToString(TspResponse res)
        {
            return string.Format("(id:{0}, cmd:{1}, res:{2})", res.Id, res.Command, res.Response);
        }

        private string ToString(TspCommand cmd)
        {
            return string.Format("(id:{0}, nm:{1}, prm:{2})", cmd.Id, cmd.Name, ToString(cmd.Parameters));
        }

        private string ToString(TspNotification ntf)
        {
            return string.Format("(id:{0}, nm:{1}, prm:{2}", ntf.Id, ntf.Name, ToString(ntf.Parameteres));
        }

        /// <summary>
        /// Prefixes the text with the Content tag and formats the member that Content names, so
        /// that member must be non-null; a Content value outside the enum gives "?unknown".
        /// </summary>
        private string ToString(TspPacket packet)
        {
            if (packet == null)
            {
                return strNull;
            }

            switch (packet.Content)
            {
                case ContentType.Command:
                    {
                        return string.Format("{0}:{1}", packet.Content, ToString(packet.Command));
                    }
                case ContentType.Notification:
                    {
                        return string.Format("{0}:{1}", packet.Content, ToString(packet.Notification));
                    }
                case ContentType.Response:
                    {
                        return string.Format("{0}:{1}", packet.Content, ToString(packet.Response));
                    }
                default:
                    {
                        return "?unknown";
                    }
            }
        }
        #endregion
       
        /// <summary>
        /// Deserializes one TspPacket from a stream that holds the body of a single frame and
        /// queues it. On any exception nothing is queued and false is returned, so the caller
        /// raises no DataReceived event for that frame and keeps reading.
        /// </summary>
        private bool ParseSinglePacket(Stream stream)
        {
            TspPacket packet = null;

            try
            {
                lock (_serializationObj)
                {
                    packet = ProtoBuf.Serializer.Deserialize<TspPacket>(stream);
                }

                _receivedQueue.Enqueue(packet);

                return true;
            }
            catch (Exception)
            {
                byte[] unknownRead = new byte[2048];
                stream.Position = 0;
                stream.Read(unknownRead, 0, 2048);
                string strRes = UTF8Encoding.UTF8.GetString(unknownRead);

                return false;
            }
        }

        /// <summary>
        /// Blocks until exactly readCount bytes are in buffer, looping because Receive may return
        /// fewer bytes than asked for; for example, readCount 4 served as reads of 1 and 3 bytes
        /// fills offset 0 and then offsets 1 to 3. A Receive result of 0 means the peer closed and
        /// gives false, as does any exception, including the socket being closed by StopServer.
        /// </summary>
        private bool ReadFromSocket(byte[] buffer, int readCount)
        {
            int res = 0;
            int currCount = 0;
            bool keepRunning = true;

            try
            {
                while (currCount < readCount)
                {
                    res = _connection.Receive(buffer, currCount, readCount - currCount, SocketFlags.None);
                    if (res > 0)
                    {
                        currCount += res;
                    }
                    else
                    {
                        keepRunning = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                keepRunning = false;
            }

            return keepRunning;
        }

        /// <summary>
        /// Reads frames until a read fails. Each frame is a 4-byte prefix, read by BitConverter in
        /// the machine's byte order, followed by that many body bytes. When this method returns,
        /// the pool work item ends and ReceiveSynchronizedCallback frees the connection.
        /// </summary>
        private void ReceiveSynchronized()
        {
            bool end = false;
            byte[] buffer = null;

            while(!end)
            {
                buffer = new byte[4];
                if (!ReadFromSocket(buffer, 4))
                    return;

                var len = BitConverter.ToInt32(buffer, 0);
                // A length above 2048 ends the loop, and with it the connection, instead of
                // allocating a buffer that size.
                if (len > NetworkManager.StateObject.BUFLEN)
                    return;

                // A length of zero or below reads no body, and the loop goes straight to the next
                // prefix.
                if (len > 0)
                {
                    buffer = new byte[len];
                    if (!ReadFromSocket(buffer, len))
                        return;

                    // The body is copied into a fresh stream and rewound, so the deserializer
                    // starts at offset 0 and sees only this frame.
                    MemoryStream st = new MemoryStream();
                    st.Write(buffer, 0, len);
                    st.Position = 0;
                    if (ParseSinglePacket(st))
                    {
                        OnDataReceived();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the receive loop returns. After EndInvoke completes the delegate call, the
        /// connection is freed and the change event is raised, which lets the accept callback keep
        /// the next client.
        /// </summary>
        private void ReceiveSynchronizedCallback(IAsyncResult result)
        {
            MethodInvoker d = (MethodInvoker)result.AsyncState;

            d.EndInvoke(result);

            if (_connection != null)
            {
                FreeSocket(ref _connection);
                OnClientConnectedChanged();
            }
        }

        #region Methods for sending

        /// <summary>
        /// Sends a TspPacket to the TSP client.
        /// </summary>
        /// <param name="packet">A TspPacket to send</param>
        public void SendPacket(TspPacket packet)
        {
            // Nothing is sent when there is no client socket. SocketException and
            // ObjectDisposedException are swallowed, so callers get no sign that a packet was
            // dropped.
            try
            {
                if (_connection != null)
                {
                    MemoryStream st = new MemoryStream();
                    lock (_serializationObj)
                    {
                        ProtoBuf.Serializer.Serialize(st, packet);
                    }
                    st.Position = 0;

                    int size = (int)st.Length;
                    // The prefix is written in the machine's byte order, which matches what
                    // BitConverter.ToInt32 reads on the receive side.
                    byte[] lengthBuffer = BitConverter.GetBytes(size);
                    if (lengthBuffer.Length != 4)
                    {
                        throw new ArgumentOutOfRangeException("SendPacket >> Int32 not converted 4 bytes!");
                    }

                    // Each send gets its own 2048-byte buffer that holds both prefix and body, so
                    // the body may be at most 2044 bytes. For a 100-byte body, bytes 0 to 3 hold
                    // the length, bytes 4 to 103 hold the body, and 104 bytes are sent.
                    NetworkManager.StateObject state = new NetworkManager.StateObject(_connection);
                    // The ArgumentOutOfRangeException thrown here is not one of the caught types
                    // below, so it reaches the caller.
                    if ((size + lengthBuffer.Length) > NetworkManager.StateObject.BUFLEN)
                    {
                        throw new ArgumentOutOfRangeException("SendPacket >> Message size > StateObject.DEFAULT_BUFLEN");
                    }

                    lengthBuffer.CopyTo(state.Buffer, 0);
                    st.Read(state.Buffer, lengthBuffer.Length, size);

                    // The StateObject travels as async state so that SendCallback can read both
                    // the socket and the length prefix.
                    IAsyncResult res = _connection.BeginSend(state.Buffer, 0, size + 4, SocketFlags.None, SendCallback, state);

                    // Waits up to 500 ms for the send; a timeout is not reported, and the send may
                    // still finish later.
                    res.AsyncWaitHandle.WaitOne(500, true);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Completes the send and compares the bytes sent with the prefix value plus 4, which is
        /// 104 for a 100-byte body. A shorter count closes the socket and raises
        /// ClientConnectedChanged.
        /// </summary>
        private void SendCallback(IAsyncResult result)
        {
            NetworkManager.StateObject state = (NetworkManager.StateObject)result.AsyncState;
            Socket conn = state.Connection;

            try
            {
                if (result.IsCompleted)
                {
                    int sentBytes = conn.EndSend(result);
                    var bytes = new[] { state.Buffer[0], state.Buffer[1], state.Buffer[2], state.Buffer[3] };
                    int expectedBytes = BitConverter.ToInt32(bytes, 0);
                    if (sentBytes != expectedBytes + 4)
                    {
                        FreeSocket(ref conn);
                        OnClientConnectedChanged();
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        #endregion

        #region generic GET PACKETS

        /// <summary>
        /// Returns the oldest queued packet, or null when the queue is empty; the queue lock is
        /// held only while checking and dequeuing.
        /// </summary>
        public TspPacket TryGetFirstPacket()
        {
            TspPacket result = null;

            using (ILockedQueue<TspPacket> lockedQueue = _receivedQueue.Lock())
            {
                if (lockedQueue.Count > 0)
                {
                    result = lockedQueue.Dequeue();
                }
            }

            return result;
        }
        
        #endregion

        #endregion

        #region Classes

        /// <summary>
        /// Carries the socket and a fresh fixed-size buffer through one asynchronous send.
        /// </summary>
        private class StateObject
        {
            /// <summary>
            /// Caps a received body at 2048 bytes and a whole send frame, 4-byte prefix included,
            /// at 2048 bytes.
            /// </summary>
            public const int BUFLEN = 2048; // Receive buffer

            private byte[] _buffer;
            public Socket Connection;

            public byte[] Buffer
            {
                get { return _buffer; }
            }

            public StateObject()
            {
                _buffer = new byte[BUFLEN];
                Connection = null;
            }

            public StateObject(Socket socket) : this()
            {
                Connection = socket;
            }
        }
        #endregion
    }
}
