namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The swap kline endpoint's reply: the candles in "data".
/// </summary>
public class HtxSwapKlineResponse : BaseCollectionResponse<HtxSpotWsKlineItem>
{
}
