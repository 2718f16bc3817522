/*
 * Wraps a named-pipe client so that each Invoke sends one string and reads one string back,
 * returning the literal "ERROR" instead of throwing when either step fails. The connection opens
 * in the constructor and is held until Dispose.
 */
using System;
using System.Diagnostics;
using FuzzTec.NamedPipes20;

namespace Melvinor.IO
{
    public class NamedPipeStringClient : IDisposable
    {
        private NamedPipeClient _cli;

        public NamedPipeStringClient(string name)
        {
            _cli = NamedPipeClient.Connect(name);
        }

        public static bool Exists(string path)
        {
            // A null or empty path reports false without querying the pipe library.
            if (String.IsNullOrEmpty(path))
                return false;

            return NamedPipeClient.NamedPipeExists(path);
        }

        public string Invoke(string package)
        {
            try {

                var sw = Stopwatch.StartNew();
                _cli.WriteString(package);
                var response = _cli.ReadString();
                sw.Stop();

                return response;

            } catch (Exception) {
                return "ERROR";
            }
        }

        public void Dispose()
        {
            _cli.Dispose();
        }
    }
}
