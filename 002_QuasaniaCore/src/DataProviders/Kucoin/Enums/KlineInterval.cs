/*
 * Kline intervals with their wire strings; the underlying values are minutes, e.g. OneHour = 60
 * and OneDay = 24 × 60 = 1440.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum KlineInterval
    {
        [EnumMember(Value = "1min")] OneMinute = 1,

        [EnumMember(Value = "3min")] ThreeMinutes = 3,

        [EnumMember(Value = "5min")] FiveMinutes = 5,

        [EnumMember(Value = "15min")] FifteenMinutes = 15,

        [EnumMember(Value = "30min")] ThirtyMinutes = 30,

        [EnumMember(Value = "1hour")] OneHour = 60,

        [EnumMember(Value = "2hour")] TwoHours = 120,

        [EnumMember(Value = "4hour")] FourHours = 240,

        [EnumMember(Value = "6hour")] SixHours = 360,

        [EnumMember(Value = "8hour")] EightHours = 480,

        [EnumMember(Value = "12hour")] TwelveHours = 720,

        [EnumMember(Value = "1day")] OneDay = 1440,

        [EnumMember(Value = "1week")] OneWeek = 10080,

        /// <summary>
        /// OneMonth = 10081 is one above OneWeek = 10080, so sorting by value still puts it last.
        /// </summary>
        [EnumMember(Value = "1month")] OneMonth = 10081,
    }
}
