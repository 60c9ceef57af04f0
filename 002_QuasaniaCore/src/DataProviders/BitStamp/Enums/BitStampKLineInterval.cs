using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// Candle steps of the ohlc endpoint; the value is the step in seconds, sent as the "step"
    /// query parameter through its EnumMember text.
    /// </summary>
    public enum BitStampKLineInterval
    {
        [EnumMember(Value = "60")] OneMinute = 60,

        [EnumMember(Value = "180")] ThreeMinutes = 180,

        [EnumMember(Value = "300")] FiveMinutes = 300,

        [EnumMember(Value = "900")] FifteenMinutes = 900,

        [EnumMember(Value = "1800")] ThirtyMinutes = 1800,

        [EnumMember(Value = "3600")] OneHour = 3600,

        [EnumMember(Value = "7200")] TwoHours = 7200,

        [EnumMember(Value = "14400")] FourHours = 14400,

        [EnumMember(Value = "21600")] SixHours = 21600,

        [EnumMember(Value = "43200")] TwelveHours = 43200,

        [EnumMember(Value = "86400")] OneDay = 86400,

        [EnumMember(Value = "259200")] ThreeDays = 259200
    }
}
