using System;
using System.IO;
using System.IO.Pipes;

namespace Melvinor.Threading
{
    /// <summary>
    /// A named mutex every process sees, as Windows' "Global\" mutexes are (Mono's named mutexes stay inside their
    /// process): the owner serves a pipe of that name while it holds the mutex, and a process that can connect to the
    /// pipe finds the mutex taken. The owner holds it from its creation on.
    /// </summary>
    public sealed class GlobalMutex : IDisposable
    {
        private const int PROBE_TIMEOUT = 500;

        private readonly NamedPipeServerStream _pipe;

        public GlobalMutex(bool initiallyOwned, string name, out bool createdNew)
        {
            string pipeName = name.Replace('\\', '_');
            using (NamedPipeClientStream probe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                try
                {
                    probe.Connect(PROBE_TIMEOUT);
                    createdNew = false;
                    return;
                }
                catch (TimeoutException)
                {
                }
                catch (IOException)
                {
                }
            }
            createdNew = true;
            _pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _pipe.BeginWaitForConnection(AnswerProbe, null);
        }

        private void AnswerProbe(IAsyncResult ar)
        {
            try
            {
                _pipe.EndWaitForConnection(ar);
                _pipe.Disconnect();
                _pipe.BeginWaitForConnection(AnswerProbe, null);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            if (_pipe != null)
                _pipe.Dispose();
        }
    }
}
