// Stand-in for tapi32.dll's list of the installed telephony service providers (lineGetProviderList): this machine
// has the program's own provider, the GQS TSP; its side of the TSP server's socket is played by a test or a person
// (see README).
namespace Tapi32
{
    public static class Providers
    {
        public static string[] GetProviderList()
        {
            return new string[] { "GQSTSP.tsp" };
        }
    }
}
