/*
 * Starts Handset.exe under mono with its own temp state folder, a settings.txt written from the
 * given lines, and a port of the stub's choosing. Output and error lines are collected by event
 * handlers into one locked list. The constructor blocks until a LISTENING line appears and reads
 * the port from it. WaitFor searches that list, Type feeds standard input, and Dispose kills the
 * process and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace QuickSync.Tests
{
    /// <summary>Runs stubs/Handset (Handset.exe under mono) on 127.0.0.1, a free port and a temp state folder.</summary>
    public sealed class HandsetStandIn : IDisposable
    {
        private readonly Process _p;
        /// <summary>
        /// Filled from the process's reader threads, so every read and write locks it; error lines
        /// carry a leading "! ".
        /// </summary>
        private readonly List<string> _out = new List<string>();

        public HandsetStandIn(params string[] settings) : this("", settings)
        {
        }

        /// <summary>With more of its command line, e.g. "--discovery 0".</summary>
        public HandsetStandIn(string args, string[] settings)
        {
            StateDir = Path.Combine(Path.GetTempPath(), "handset-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StateDir);
            File.WriteAllLines(Path.Combine(StateDir, "settings.txt"), settings);
            string exe = Path.Combine(TestDir, "Handset.exe");
            // "--port 0" leaves the port to the stub; both paths are quoted so spaces survive, and
            // the extra args go last.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" --port 0 --state \"" + StateDir + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            _p = Process.Start(psi);
            _p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_out) _out.Add(e.Data); };
            _p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_out) _out.Add("! " + e.Data); };
            _p.BeginOutputReadLine();
            _p.BeginErrorReadLine();
            // Allows 20 s for mono to start; without a LISTENING line WaitFor throws and
            // construction fails.
            string first = WaitFor(l => l.StartsWith("LISTENING"), 20000);
            // "LISTENING 40123" splits on spaces into two words; the second, 40123, becomes Port.
            Port = int.Parse(first.Split(' ')[1]);
        }

        /// <summary>The tests' build folder (not xunit's shadow copy).</summary>
        public static string TestDir
        {
            // CodeBase keeps the assembly's original file URI even under shadow copying; LocalPath
            // turns it into a folder path.
            get { return Path.GetDirectoryName(new Uri(typeof(HandsetStandIn).Assembly.CodeBase).LocalPath); }
        }

        public string StateDir { get; private set; }
        public int Port { get; private set; }

        public string Url
        {
            get { return "oblenia-ip://127.0.0.1:" + Port; }
        }

        /// <summary>A line typed on the stand-in's standard input ("ring 0891234 Name").</summary>
        public void Type(string line)
        {
            _p.StandardInput.WriteLine(line);
            _p.StandardInput.Flush();
        }

        /// <summary>
        /// Returns the first matching line captured so far, old or new, polling every 20 ms; on
        /// timeout the exception lists every captured line joined with " | ".
        /// </summary>
        public string WaitFor(Func<string, bool> match, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                lock (_out)
                {
                    string l = _out.FirstOrDefault(match);
                    if (l != null)
                        return l;
                }
                Thread.Sleep(20);
            }
            lock (_out)
                throw new TimeoutException("stand-in printed no matching line: " + string.Join(" | ", _out));
        }

        public void Dispose()
        {
            // Kill throws if the process has already exited; the catch lets Dispose still release
            // the handle and delete the folder.
            try { _p.Kill(); } catch (Exception) { }
            _p.Dispose();
            try { Directory.Delete(StateDir, true); } catch (Exception) { }
        }
    }
}
