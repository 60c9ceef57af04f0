using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Order side; the EnumMember value is the text the exchange sends and reads.
    /// </summary>
    public enum CryptocomOrderSide
    {
        [EnumMember(Value = "BUY")]
        Buy,

        [EnumMember(Value = "SELL")]
        Sell
    }
}
