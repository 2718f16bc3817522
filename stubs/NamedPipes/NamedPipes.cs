// Stand-in for the named-pipe libraries FuzzTec.NamedPipes20 and AppModule.NamedPipes (Windows kernel32 pipes):
// the members the program calls, over System.IO.Pipes as Mono offers it (a Unix socket CoreFxPipe_<name> in the
// temp folder). A message is a 4-byte length and UTF-8 text.
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;

namespace AppModule.NamedPipes
{
    public class NamedPipeIOException : IOException
    {
        public NamedPipeIOException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}

namespace FuzzTec.NamedPipes20
{
    using AppModule.NamedPipes;

    public class NamedPipeConnection : IDisposable
    {
        private readonly PipeStream _stream;

        internal NamedPipeConnection(PipeStream stream)
        {
            _stream = stream;
        }

        public void WriteString(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            var buffer = new byte[bytes.Length + 4];
            BitConverter.GetBytes(bytes.Length).CopyTo(buffer, 0);
            bytes.CopyTo(buffer, 4);
            _stream.Write(buffer, 0, buffer.Length);
            _stream.Flush();
        }

        public string ReadString()
        {
            var len = BitConverter.ToInt32(ReadExactly(4), 0);
            return Encoding.UTF8.GetString(ReadExactly(len));
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            for (int done = 0; done < count; ) {
                int n = _stream.Read(buffer, done, count - done);
                if (n <= 0)
                    throw new NamedPipeIOException("The pipe was closed.", 109);
                done += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }

    public class NamedPipeClient : NamedPipeConnection
    {
        private NamedPipeClient(PipeStream stream) : base(stream) { }

        /// <summary>
        /// Connects when the server takes the connection (it sends one byte); while it serves another client this
        /// waits, as Windows' pipes do for a busy pipe, up to 5 s.
        /// </summary>
        public static NamedPipeClient Connect(string name)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(5000);
            while (true) {
                var stream = new NamedPipeClientStream(".", name, PipeDirection.InOut);
                Exception error;
                try {
                    stream.Connect(Math.Max(1, (int)(deadline - DateTime.UtcNow).TotalMilliseconds));
                    var accepted = new byte[1];
                    var read = stream.BeginRead(accepted, 0, 1, null, null);
                    if (read.AsyncWaitHandle.WaitOne(Math.Max(1, (int)(deadline - DateTime.UtcNow).TotalMilliseconds))
                            && stream.EndRead(read) == 1 && accepted[0] == ACCEPTED)
                        return new NamedPipeClient(stream);
                    error = new IOException("The server did not take the connection.");
                } catch (Exception ex) {
                    error = ex;
                }
                stream.Dispose();
                if (DateTime.UtcNow >= deadline)
                    throw new NamedPipeIOException(error.Message, 2);
                System.Threading.Thread.Sleep(50);
            }
        }

        internal const int ACCEPTED = 1;

        /// <summary>
        /// Whether a server listens on the pipe. A socket file that a killed process left behind is no pipe (Windows
        /// drops a pipe with its process); Linux lists the listening sockets in /proc/net/unix.
        /// </summary>
        public static bool NamedPipeExists(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + name);
            if (!File.Exists(path))
                return false;
            return !File.Exists(LISTENING) || File.ReadLines(LISTENING).Any(line => line.EndsWith(" " + path));
        }

        private const string LISTENING = "/proc/net/unix";
    }

    public class NamedPipeServer : IDisposable
    {
        private readonly NamedPipeServerStream _stream;

        public NamedPipeServer(string name)
        {
            _stream = new NamedPipeServerStream(name, PipeDirection.InOut, 1);
        }

        public NamedPipeConnection Accept()
        {
            _stream.WaitForConnection();
            _stream.WriteByte(NamedPipeClient.ACCEPTED);
            _stream.Flush();
            return new NamedPipeConnection(_stream);
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
