/*
 * Kinds of series and data. Numbers are set explicitly, so Minute is 0 and the default even though
 * Tick and Second are declared first, and only Tick through Month carry a Description.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum DataSeriesType
    {
        [Description("Tick")]
        Tick = 6,

        [Description("Second")]
        Second = 5,

        [Description("Minute")]
        Minute = 0,

        [Description("Hour")]
        Hour = 1,

        [Description("Day")]
        Day = 2,

        [Description("Week")]
        Week = 3,

        [Description("Month")]
        Month = 4,

        /// <summary>
        /// From here on the values run from 7 to 53 with no gaps. CandleStick and Candlestick
        /// differ only in case, yet they are separate values.
        /// </summary>
        Candle = 7,
        CandleStick = 8,
        Candlestick = 9,
        IntPeriod = 10,
        StringPeriod = 11,
        TimeFrame = 12,
        Range = 13,
        Renko = 14,
        VolumeBar = 15,
        ActionBar = 16,
        Footprint = 17,
        Line = 18,
        Live = 19,
        Server = 20,
        L2 = 21,
        MarketDepth = 22,
        LastPrice = 23,
        Bid = 24,
        Quote = 25,
        Volume = 26,
        Action = 27,
        Side = 28,
        Type = 29,
        Status = 30,
        Date = 31,
        Time = 32,
        DateTime = 33,
        Float = 34,
        Double = 35,
        Integer = 36,
        Long = 37,
        Numeric = 38,
        Boolean = 39,
        Scalar = 40,
        Currency = 41,
        Contract = 42,
        Spot = 43,
        StockUS = 44,
        FutureUS = 45,
        IndexUS = 46,
        StockLocalEU = 47,
        Forex = 48,
        CFD = 49,
        FromCollection = 50,
        OpenedPositions = 51,
        ClosedPositions = 52,
        PaperOpen = 53
    }
}
