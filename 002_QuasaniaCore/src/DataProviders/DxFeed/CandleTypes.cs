namespace Quasania.Core.DataProviders.DxFeed;

/// <summary>
/// The candle periods the client offers, in dxFeed's candle-period notation (count and type:
/// d day, w week, m minute).
/// </summary>
public static class CandleTypes
{
    public const string DayType = "d";
    public const string WeekType = "w";
    public const string MinuteType = "m";
    public const string OneMinuteType = "1m";
    public const string FiveMinutesType = "5m";
    public const string FifteenMinutesType = "15m";
    public const string ThirtyMinutesType = "30m";
}
