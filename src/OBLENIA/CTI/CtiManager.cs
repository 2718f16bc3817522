using System;
using Melvinor.Diagnostics;

namespace OBLENIA.CTI
{
    public enum TapiStatus
    {
        Unpresent,
        ObleniaTapiFailure,
        Present
    }

    /// <summary>
    /// The Windows telephony (TAPI) side of CTI: TAPI must be there, with the program's telephony driver (the GQS TSP,
    /// which hands the calls of TAPI programs to the TSP server) among its service providers.
    /// </summary>
    public class CtiManager
    {
        private static Logger log = new Logger("TapiCheck");

        private const string OBLENIA_TSP = "GQSTSP.tsp";

        public TapiStatus CheckTapiState()
        {
            string[] providers;
            try
            {
                providers = Tapi32.Providers.GetProviderList();
            }
            catch (Exception ex)
            {
                log.WriteError("TAPI: {0}", ex.Message);
                return TapiStatus.Unpresent;
            }
            foreach (string provider in providers)
            {
                if (string.Compare(provider, OBLENIA_TSP, StringComparison.OrdinalIgnoreCase) == 0)
                    return TapiStatus.Present;
            }
            return TapiStatus.ObleniaTapiFailure;
        }
    }
}
