using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Okx.Enums
{
    /// <summary>
    /// Underlying values are minutes, e.g. OneDay = 24 × 60 = 1440. OneMonth = 30 × 1440 = 43200;
    /// bars shorter than a minute carry minus their seconds. Wire strings are case-sensitive: "1m"
    /// is a minute and "1M" a month.
    /// </summary>
    public enum KlineInterval
    {
        [EnumMember(Value = "1s")] OneSecond = -1,

        [EnumMember(Value = "15s")] FifteenSeconds = -15,

        [EnumMember(Value = "30s")] ThirtySeconds = -30,

        [EnumMember(Value = "1m")] OneMinute = 1,

        [EnumMember(Value = "3m")] ThreeMinutes = 3,

        [EnumMember(Value = "5m")] FiveMinutes = 5,

        [EnumMember(Value = "15m")] FifteenMinutes = 15,

        [EnumMember(Value = "30m")] ThirtyMinutes = 30,

        [EnumMember(Value = "1H")] OneHour = 60,

        [EnumMember(Value = "2H")] TwoHours = 120,

        [EnumMember(Value = "4H")] FourHours = 240,

        [EnumMember(Value = "6H")] SixHours = 360,

        [EnumMember(Value = "12H")] TwelveHours = 720,

        [EnumMember(Value = "1D")] OneDay = 1440,

        [EnumMember(Value = "1W")] OneWeek = 10080,

        [EnumMember(Value = "1M")] OneMonth = 43200,
    }
}
