namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// Server: orders go to the terminal server's paper account (the client runs in test mode);
    /// App: orders go to the broker account of the TWS or IB Gateway program.
    /// </summary>
    public enum IBConnectionType
    {
        Server,
        App
    }
}
