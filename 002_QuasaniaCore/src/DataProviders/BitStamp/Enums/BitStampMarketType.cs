using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// The market kinds of the exchange. The client compares the "market_type" text of markets and
    /// tickers with Spot's EnumMember value, case-insensitively; any other text is Futures.
    /// </summary>
    public enum BitStampMarketType
    {
        [EnumMember(Value = "SPOT")] Spot,

        Futures,

        CFD
    }
}
