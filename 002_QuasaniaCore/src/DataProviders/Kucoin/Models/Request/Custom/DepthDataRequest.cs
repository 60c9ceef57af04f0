using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request.Custom;

/// <summary>
/// A depth subscription: the symbol, its market and the book's depth.
/// </summary>
public class DepthDataRequest : IRequest
{
    public string Symbol { get; set; }

    public double? MinLotSize { get; set; }

    public KucoinMarketType MarketType { get; set; }

    public int Levels { get; set; }
}
