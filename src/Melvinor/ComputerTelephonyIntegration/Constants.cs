/*
 * Integer-backed enums with explicit values name notification kinds, notification parameters and
 * response results, where zero is OK and minus one Error.
 */
namespace Melvinor.ComputerTelephonyIntegration {

    public enum NotifName : int {

        NotifLineBusy = 1,
        NotifLineIdle = 2,
        NotifCallEstablished = 3,
        NotifCallDropped = 4,

    }

    public enum NotifParamName : int {

        ParamName = 1,
        ParamNumber = 2,

    }

    public enum ResponseValue : int {

        OK = 0,
        Error = -1,

    }

}
