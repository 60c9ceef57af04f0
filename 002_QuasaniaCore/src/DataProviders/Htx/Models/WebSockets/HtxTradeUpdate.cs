namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// A trade push of "market.{symbol}.trade.detail": the trades are in tick.data.
/// </summary>
public class HtxTradeUpdate : BaseApiResponse<HtxTradeTick>
{
}
