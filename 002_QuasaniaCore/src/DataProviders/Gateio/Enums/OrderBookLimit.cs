namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>Whether a depth book keeps only its Levels best prices per side.</summary>
    public enum OrderBookLimit
    {
        Unlimited,
        Limited
    }
}
