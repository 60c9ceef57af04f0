namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// tpslType of a spot cancel: a normal order, not a take-profit/stop-loss one.
    /// </summary>
    public static class BitGetOrderRequestType
    {
        public const string Normal = "normal";
    }
}
