using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// A candle request; its JSON names are the query parameters of the candle address, and the
/// market type picks the address.
/// </summary>
public abstract class GetKlinesCandleSticksRequest : IRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonIgnore]
    public abstract KucoinMarketType MarketType { get; }

    [JsonIgnore]
    public bool IsTestMode { get; set; }
}
