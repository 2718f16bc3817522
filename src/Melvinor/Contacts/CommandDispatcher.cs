/*
 * Maps command names to handler delegates and runs them by name. A missing name, or any exception
 * a handler throws, is turned into an "ERROR: '...'" reply string, so a caller gets text back
 * rather than an exception. Subclasses register their handlers into the shared map from their
 * constructors, after the base constructor has added the "?" help command.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Melvinor.Diagnostics;

namespace Melvinor.Contacts
{
    public class CommandDispatcher
    {
        protected class DispatchMap : Dictionary<string, DispatchHandle> { }
        /// <summary>
        /// A handler takes the parsed arguments and returns the reply text; Dispatch passes a null
        /// return through unchanged.
        /// </summary>
        protected delegate string DispatchHandle(NameValueCollection args);
        protected DispatchMap _dispatch = new DispatchMap();

        private readonly string _name;

        public string Name => _name;

        public CommandDispatcher(string name)
        {
            _name = name;
            // Added before any subclass constructor runs, so a subclass that adds "?" again makes
            // Dictionary.Add throw.
            _dispatch.Add("?", GetHelp);
        }

        public static string FormatError(string error)
        {
            return String.Format("{0}: '{1}'", ContactsSourceServer.Result.S_ERR, error);
        }

        public string Dispatch(string cmd, NameValueCollection nvc)
        {
            DispatchHandle ctrl;
            if (_dispatch.TryGetValue(cmd, out ctrl))
            {
                try
                {
                    return ctrl(nvc);
                }
                catch (Exception ex)
                {
                    return FormatError(ex.Message);
                }
            }
            // Example: cmd "foo" yields "ERROR: 'no such function: 'foo''", with the quoted name
            // nested inside the outer quotes.
            return FormatError("no such function: '" + cmd + "'");
        }

        private string GetHelp(NameValueCollection args)
        {
            // With no arguments it lists every registered name as a "cmd=<name>" line, joined with
            // CRLF. Otherwise only the "cmd" argument is looked up, and it is echoed back if it
            // exists.
            if (args.Count == 0)
            {
                // summary
                var text = new List<string>();
                foreach (string key in _dispatch.Keys)
                    text.Add("cmd=" + key);
                return String.Join("\r\n", text.ToArray());
            }

            // single
            string cmd = args["cmd"];
            if (String.IsNullOrEmpty(cmd))
                return "INVALID_ARG";

            DispatchHandle handle;
            if (!_dispatch.TryGetValue(cmd, out handle))
                return FormatError("no such function");

            return "cmd=" + cmd;
        }

        private static readonly Logger _log = new Logger("CommandDispatcher");
    }
}
