namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The spot websocket's reply to a kline request: its "status" and the candles in "data".
/// </summary>
public class HtxSpotWsKlineResponse : BaseCollectionResponse<HtxSpotWsKlineItem>
{
}
