using System;
using System.Runtime.InteropServices;
using Melvinor.Diagnostics;
using TAPI3Lib;

namespace InternalDB
{
    /// <summary>
    /// The Windows dialing rules (TAPI): valid once TAPI could be initialised; then its dialog edits the rules.
    /// </summary>
    public static class TAPIManager
    {
        private static readonly Logger Log = new Logger("TAPI");
        private static TAPIClass _tapi;

        public static bool IsValid
        {
            get { return _tapi != null; }
        }

        public static void Initialize()
        {
            try {
                TAPIClass tapi = new TAPIClass();
                tapi.Initialize();
                _tapi = tapi;
            } catch (COMException ex) {
                Log.WriteError("TAPI not available: {0}", ex.Message);
                _tapi = null;
            }
        }

        public static void ShowTranslateDialog(IntPtr owner)
        {
            if (IsValid) {
                _tapi.TranslateDialog(owner);
            }
        }
    }
}
