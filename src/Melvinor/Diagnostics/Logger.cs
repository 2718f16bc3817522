/*
 * Formats log lines and writes them to System.Diagnostics.Trace, one per call, each tagged with
 * its level and the channel name.
 */
using System;
using System.Diagnostics;

namespace Melvinor.Diagnostics
{
    /// <summary>
    /// Named log channel: every line goes to the trace listeners with a time stamp and the channel name.
    /// </summary>
    public class Logger
    {
        #region fields

        private readonly string _name;

        #endregion

        #region constructors

        public Logger(string name)
        {
            _name = name;
        }

        #endregion

        #region writing

        public void WriteInfo(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public void WriteError(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        public void Sleep(int ms, string reason)
        {
            WriteInfo("sleep {0} ms: {1}", ms, reason);
            System.Threading.Thread.Sleep(ms);
        }

        private void Write(string level, string format, object[] args)
        {
            // A message with no arguments skips String.Format, so text holding braces, such as
            // "{x}", is logged as it is instead of throwing.
            string text = (args == null || args.Length == 0) ? format : String.Format(format, args);
            // The stamp is local time to the millisecond, giving lines such as "14:03:07.250 INFO
            // [Link] text".
            Trace.WriteLine(String.Format("{0:HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, level, _name, text));
        }

        #endregion
    }
}
