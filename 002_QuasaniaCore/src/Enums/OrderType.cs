/*
 * Order types with explicit numbers. Unknown is 99 and hidden by Browsable(false), and LIMIT,
 * MARKET, STOP_LIMIT and STOP_MARKET are separate values 14–17, not aliases of Limit, Market,
 * StopLimit and StopMarket.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum OrderType
    {
        Limit = 0,
        Market = 1,
        MIT = 2,
        StopLimit = 3,
        StopMarket = 4,
        [Browsable(false)]
        Unknown = 99,

        Stop = 5,
        TakeProfitLimit = 6,
        TakeProfitMarket = 7,
        MarketStop = 8,
        TrailingStopMarket = 9,
        StopLimitIfTouched = 10,
        LimitWithMarketBuy = 11,
        Untriggered = 12,
        IOC = 13,
        LIMIT = 14,
        MARKET = 15,
        STOP_LIMIT = 16,
        STOP_MARKET = 17
    }
}
