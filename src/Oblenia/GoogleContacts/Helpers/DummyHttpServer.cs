/*
 * Runs a minimal HTTP responder on the loopback interface. Start binds a TcpListener to the first
 * free port from 8181 upward and returns that port, or 0 if no port could be bound; a background
 * thread then accepts clients one at a time. For each client it reads request lines up to the
 * first blank line, writes them to Trace, and sends a fixed 200 response. Dispose stops the
 * listener, which makes the pending accept fail and ends the loop, then aborts the thread; it
 * relies on both fields set by a successful Start.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Melvinor.Diagnostics;
using System.Text;
using System.Diagnostics;

namespace Oblenia.GoogleContacts.Helpers
{
    /// <summary>
    /// Dummy HTTP server
    /// </summary>
    public class DummyHttpServer : IDisposable
    {
        /// <summary>
        /// Port where we start find a listen free port
        /// </summary>
        private const int FirstPort = 8181;

        /// <summary>
        /// Thread to listen TCP clients
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// Server
        /// </summary>
        private TcpListener _srv;

        /// <summary>
        /// Start the server
        /// </summary>
        public int Start()
        {
            int? port = CreateTcpListenerOnFirstFreePort();
            if (!port.HasValue)
                return 0;

            ThreadStart ts = (() =>
            {
                // An IOException from one client is logged and the loop moves on to the next
                // client; a SocketException or InvalidOperationException, as raised once the
                // listener is stopped, ends the thread.
                while (true)
                {
                    try
                    {
                    using (TcpClient client = _srv.AcceptTcpClient())
                    {
                        Stream stream = client.GetStream();
                        TextReader reader = new StreamReader(stream);

                        string current;
                        do
                        {
                            // ReadLine returns null at the end of the stream and an empty string
                            // at the blank line that ends the headers; both stop the reading, so a
                            // request body is never read.
                            current = reader.ReadLine();
                            if(String.IsNullOrEmpty(current))
                                break;

                            Trace.WriteLine(current);
                        } 
                        while (true);

                        TextWriter writer = new StreamWriter(stream);

                        // Write answer
                        byte[] data = Encoding.UTF8.GetBytes("dummy answer");
                        writer.WriteLine("HTTP/1.0 200 OK");
                        writer.WriteLine("Server: OBLENIA");
                        writer.WriteLine("Content-Length: {0}", data.Length);
                        writer.WriteLine(String.Empty);
                        // The writer is flushed before the body bytes go straight to the stream,
                        // so the buffered headers are sent first. Content-Length is the UTF-8 byte
                        // count, which is 12 for this body.
                        writer.Flush();
                        stream.Write(data, 0, data.Length);
                        stream.Flush();
                    }
                    }
                    catch (IOException e)
                    {
                        _logger.WriteError(e.ToString());
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    catch (InvalidOperationException)
                    {
                        return;
                    }
                }
            });
            _thread = new Thread(ts);
            _thread.IsBackground = true; // stop the thread when the program is stopped.
            _thread.Start();
            return port.Value;
        }

        /// <summary>
	    /// Dispose the object
		/// </summary>
		public void Dispose()
        {
            _srv.Stop();

            _thread.Abort();
        }

        /// <summary>
        /// Create a TCP Listener on the first listen free port
        /// </summary>
        /// <returns>Returns null on failure</returns>
        private int? CreateTcpListenerOnFirstFreePort()
        {
            int currentPort = FirstPort;

            _srv = null;
            // Each port that fails to bind is logged and the next one is tried, up to 65535; _srv
            // stays null only if every port failed.
            while (currentPort < 65536)
            {
                _srv = new TcpListener(IPAddress.Loopback, currentPort);
                try
                {
                    _srv.Start();
                }
                catch (SocketException e)
                {
                    _logger.WriteError(e.ToString());
                    _srv = null;
                    currentPort++;
                    continue;
                }
                break;
            }
            if (_srv == null)
            {
                _logger.WriteError("Server can't be created.");
                return null;
            }
            _logger.WriteInfo("Server started at: " + _srv.LocalEndpoint);

            return currentPort;
        }

        static readonly Logger 
            _logger = new Logger("Dummy HTTP Server");
    }
}
