using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Htx.Models.Request.Custom;

/// <summary>
/// A depth subscription: symbol, market and the lot size that turns the book's sizes into
/// quantities.
/// </summary>
public class DepthDataRequest : IRequest
{
    public string Symbol { get; set; }

    public MarketType MarketType { get; set; }

    public double? MinLotSize { get; set; }

    public int? Levels { get; set; }
}
