using System;
using System.Runtime.InteropServices;

namespace Microsoft
{
    /// <summary>
    /// kernel32's CreateFile and CloseHandle, as the program uses them to see whether a named pipe is offered. Under
    /// Mono a pipe "\\.\pipe\&lt;name&gt;" is the pipe stand-in's (stubs/NamedPipes): it opens while a server offers it.
    /// </summary>
    public static partial class WinApi
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        private const string PIPE_PREFIX = @"\\.\pipe\";

        /// <summary>The handle given for a pipe under Mono; nothing is held open behind it.</summary>
        private static readonly IntPtr PIPE_HANDLE = new IntPtr(1);

        [Flags]
        public enum EFileAccess : uint
        {
            GenericRead = 0x80000000,
            GenericWrite = 0x40000000
        }

        public enum ECreationDisposition : uint
        {
            OpenExisting = 3
        }

        [Flags]
        public enum EFileAttributes : uint
        {
            Normal = 0x80
        }

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr NativeCreateFile(string fileName, EFileAccess access, uint share, IntPtr security,
            ECreationDisposition disposition, EFileAttributes attributes, IntPtr template);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool NativeCloseHandle(IntPtr handle);

        public static IntPtr CreateFile(string fileName, EFileAccess access, uint share, IntPtr security,
            ECreationDisposition disposition, EFileAttributes attributes, IntPtr template)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return NativeCreateFile(fileName, access, share, security, disposition, attributes, template);
            if (fileName.StartsWith(PIPE_PREFIX) && FuzzTec.NamedPipes20.NamedPipeClient.NamedPipeExists(fileName.Substring(PIPE_PREFIX.Length)))
                return PIPE_HANDLE;
            return INVALID_HANDLE_VALUE;
        }

        public static bool CloseHandle(IntPtr handle)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return NativeCloseHandle(handle);
            return handle == PIPE_HANDLE;
        }
    }
}
