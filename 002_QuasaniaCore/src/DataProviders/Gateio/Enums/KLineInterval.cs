/*
 * Lists the candle lengths the client can request. KLineIntervalsByMinutes keys each one by its
 * minutes, and each EnumMember value is the string Gate expects.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>Candle intervals of Gate's candlestick endpoints.</summary>
    public enum KLineInterval
    {
        [EnumMember(Value = "1m")]
        OneMinute,

        [EnumMember(Value = "5m")]
        FiveMinutes,

        [EnumMember(Value = "15m")]
        FifteenMinutes,

        [EnumMember(Value = "30m")]
        ThirtyMinutes,

        [EnumMember(Value = "1h")]
        OneHour,

        [EnumMember(Value = "4h")]
        FourHours,

        [EnumMember(Value = "8h")]
        EightHours,

        [EnumMember(Value = "1d")]
        OneDay,

        /// <summary>
        /// 10080 minutes, so a weekly series of value 1 maps here.
        /// </summary>
        [EnumMember(Value = "7d")]
        SevenDays,

        /// <summary>
        /// 43200 minutes, so a one-month series ("M") is requested as 30-day candles.
        /// </summary>
        [EnumMember(Value = "30d")]
        ThirtyDays
    }
}
