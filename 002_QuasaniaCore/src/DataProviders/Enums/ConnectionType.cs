namespace Quasania.Core.DataProviders.Enums
{
    /// <summary>
    /// What a connection trades on: the exchange's demo, the terminal server's paper account or
    /// the real broker account.
    /// </summary>
    public enum ConnectionType
    {
        Demo,
        ServerPaper,
        Broker
    }
}
