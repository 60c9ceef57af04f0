using System.ComponentModel;
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Candle intervals. The EnumMember value is the REST timeframe text and the Description the
    /// text of the websocket candlestick channel; both are the exchange's names.
    /// </summary>
    public enum KlineInterval
    {
        [EnumMember(Value = "1m"), Description("1m")]
        M1,

        [EnumMember(Value = "5m"), Description("5m")]
        M5,

        [EnumMember(Value = "15m"), Description("15m")]
        M15,

        [EnumMember(Value = "30m"), Description("30m")]
        M30,

        [EnumMember(Value = "1h"), Description("1h")]
        H1,

        [EnumMember(Value = "2h"), Description("2h")]
        H2,

        [EnumMember(Value = "4h"), Description("4h")]
        H4,

        [EnumMember(Value = "12h"), Description("12h")]
        H12,

        [EnumMember(Value = "1D"), Description("1D")]
        D1,

        [EnumMember(Value = "7D"), Description("7D")]
        D7,

        [EnumMember(Value = "14D"), Description("14D")]
        D14,

        [EnumMember(Value = "1M"), Description("1M")]
        MO1
    }
}
