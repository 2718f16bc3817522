using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Melvinor.Diagnostics;
using Melvinor.IO;

namespace Microsoft
{
    /// <summary>
    /// Window messages between processes: a window found by its caption (FindWindow) is handed a string as
    /// WM_COPYDATA (SendString). Under Mono a window lives in its own process only, so a process that registers a
    /// window message (as the program's main window does) serves its windows on a pipe named after its process id;
    /// FindWindow asks those pipes for the caption, SendString hands the string over the pipe, and the window gets it
    /// in its WndProc as WM_COPYDATA.
    /// </summary>
    public static partial class WinApi
    {
        public enum WindowMessages
        {
            WM_COPYDATA = 0x004A
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        #region fields

        private const string WINDOWS_PIPE = "QuickSync.Windows.";
        private const int PIPE_TIMEOUT = 1000;
        private const string FIND = "FIND";
        private const string COPYDATA = "COPYDATA";

        private static readonly Logger _pipeLog = new Logger("WinApi");
        private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly Dictionary<IntPtr, string> _remoteWindows = new Dictionary<IntPtr, string>();
        private static Thread _windowsServer;

        #endregion

        #region calls

        /// <summary>The message number of a name, the same in every process (0xC000 to 0xFFFF, as Windows gives them).</summary>
        public static IntPtr RegisterWindowMessage(string name)
        {
            lock (_remoteWindows)
            {
                if (_windowsServer == null)
                {
                    _windowsServer = new Thread(ServeWindows);
                    _windowsServer.IsBackground = true;
                    _windowsServer.Start();
                }
            }
            int hash = 0;
            foreach (char c in name)
                hash = (hash * 31 + c) & 0x3FFF;
            return new IntPtr(0xC000 + hash);
        }

        /// <summary>The window of this or another process whose caption is windowName; zero if there is none.</summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            IntPtr hWnd = FindOwnWindow(windowName);
            if (hWnd != IntPtr.Zero)
                return hWnd;
            foreach (string pipe in new FilesEnumerator(@"\\.\pipe\" + WINDOWS_PIPE + "*"))
            {
                if (pipe == OwnPipe)
                    continue;
                string answer = Ask(pipe, FIND + "\t" + windowName);
                long remote;
                if (long.TryParse(answer, out remote) && remote != 0)
                {
                    hWnd = new IntPtr(remote);
                    lock (_remoteWindows)
                        _remoteWindows[hWnd] = pipe;
                    return hWnd;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>Hands text to the window as WM_COPYDATA.</summary>
        public static void SendString(IntPtr hWnd, string text)
        {
            string pipe;
            lock (_remoteWindows)
                _remoteWindows.TryGetValue(hWnd, out pipe);
            if (pipe == null)
                CopyData(hWnd, text);
            else
                Ask(pipe, COPYDATA + "\t" + hWnd.ToInt64() + "\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>The string a WM_COPYDATA message carries (lParam).</summary>
        public static string GetString(IntPtr lParam)
        {
            COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            return Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2).TrimEnd('\0');
        }

        #endregion

        #region this process's windows

        private static string OwnPipe
        {
            get { return WINDOWS_PIPE + Process.GetCurrentProcess().Id; }
        }

        private static IntPtr FindOwnWindow(string caption)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Text == caption)
                    return form.Handle;
            }
            return IntPtr.Zero;
        }

        /// <summary>Gives the window the text as WM_COPYDATA on its own thread; false if there is no such window.</summary>
        private static bool CopyData(IntPtr hWnd, string text)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null)
                return false;
            window.BeginInvoke((MethodInvoker)delegate
            {
                COPYDATASTRUCT cds;
                cds.dwData = IntPtr.Zero;
                cds.cbData = (text.Length + 1) * 2;
                cds.lpData = Marshal.StringToHGlobalUni(text);
                IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
                try
                {
                    Marshal.StructureToPtr(cds, lParam, false);
                    _wndProc.Invoke(window, new object[] { Message.Create(hWnd, (int)WindowMessages.WM_COPYDATA, IntPtr.Zero, lParam) });
                }
                finally
                {
                    Marshal.FreeHGlobal(lParam);
                    Marshal.FreeHGlobal(cds.lpData);
                }
            });
            return true;
        }

        /// <summary>Answers other processes' FIND and COPYDATA requests, one a connection.</summary>
        private static void ServeWindows()
        {
            try
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream(OwnPipe, PipeDirection.InOut, 1))
                {
                    while (true)
                    {
                        pipe.WaitForConnection();
                        try
                        {
                            string[] request = ReadLine(pipe).Split('\t');
                            string answer = "0";
                            if (request[0] == FIND)
                                answer = FindOwnWindow(request[1]).ToInt64().ToString();
                            else if (request[0] == COPYDATA)
                                answer = CopyData(new IntPtr(long.Parse(request[1])), Encoding.UTF8.GetString(Convert.FromBase64String(request[2]))) ? "1" : "0";
                            WriteLine(pipe, answer);
                            pipe.WaitForPipeDrain();
                        }
                        catch (Exception ex)
                        {
                            _pipeLog.WriteError("window messages: {0}", ex.Message);
                        }
                        pipe.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                _pipeLog.WriteError("window messages: {0}", ex.Message);
            }
        }

        #endregion

        #region pipe

        /// <summary>Sends one request to another process's pipe; its answer, or null when it does not answer.</summary>
        private static string Ask(string pipeName, string request)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    pipe.Connect(PIPE_TIMEOUT);
                    WriteLine(pipe, request);
                    return ReadLine(pipe);
                }
            }
            catch (Exception ex)
            {
                _pipeLog.WriteError("{0}: {1}", pipeName, ex.Message);
                return null;
            }
        }

        private static void WriteLine(Stream pipe, string line)
        {
            byte[] data = Encoding.UTF8.GetBytes(line + "\n");
            pipe.Write(data, 0, data.Length);
            pipe.Flush();
        }

        private static string ReadLine(Stream pipe)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = pipe.ReadByte()) >= 0 && b != '\n')
                line.WriteByte((byte)b);
            return Encoding.UTF8.GetString(line.ToArray());
        }

        #endregion
    }
}
