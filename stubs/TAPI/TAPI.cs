// Stand-in for Windows telephony (TAPI, the TAPI3Lib COM interop) as the dialing rules use it: this machine has no
// telephony service, so initialising it fails as it does on a Windows without TAPI.
using System;
using System.Runtime.InteropServices;

namespace TAPI3Lib
{
    public class TAPIClass
    {
        private const int TAPI_E_NOT_INITIALIZED = unchecked((int)0x80040066);

        public void Initialize()
        {
            throw new COMException("No telephony service on this system.", TAPI_E_NOT_INITIALIZED);
        }

        public void TranslateDialog(IntPtr owner)
        {
            throw new COMException("No telephony service on this system.", TAPI_E_NOT_INITIALIZED);
        }
    }
}
