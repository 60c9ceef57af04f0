namespace Quasania.Core.DataProviders.Enums
{
    /// <summary>
    /// What a connection trades on: the exchange's demo, the terminal server's paper account, the
    /// real broker account, or (Client) the exchange client's own test mode.
    /// </summary>
    public enum ConnectionType
    {
        Demo,
        ServerPaper,
        Broker,
        Client
    }
}
