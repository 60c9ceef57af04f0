namespace Quasania.Core.DataProviders.Common.Enums
{
    /// <summary>
    /// How long an order stays working. The short names are the ones the crypto exchanges use
    /// (POC = post only).
    /// </summary>
    public enum TimeInForce
    {
        GTC,
        IOC,
        FOK,
        POC,
        Day,
        GoodTillCancel,
        FillOrKill,
        ImmediateOrCancel,
        ImmediateOrKill,
        GoodTillUntilExpire,
        GoodTillSpecifiedTime,
        GOOD_TILL_CANCEL,
        IMMEDIATE_OR_CANCEL,
        FILL_OR_KILL
    }
}
