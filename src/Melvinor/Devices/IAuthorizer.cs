namespace Melvinor.Devices
{
    /// <summary>
    /// Asks the user for what a link needs before it carries data: Bluetooth pairing, the system PIN of a network link.
    /// </summary>
    public interface IAuthorizer
    {
        void PerformBluetoothPairing(IDataLinkProvider cp);

        string QueryNetworkAuthorization(IDataLinkProvider cp);
    }
}
