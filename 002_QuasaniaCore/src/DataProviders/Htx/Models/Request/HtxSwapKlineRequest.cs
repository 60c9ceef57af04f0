using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

/// <summary>
/// The query of the swap kline endpoint: contract, period and the time range in Unix seconds.
/// </summary>
public class HtxSwapKlineRequest : IRequest
{
    [JsonProperty("contract_code")]
    public string ContractCode { get; set; }

    [JsonProperty("period")]
    public KlineInterval Period { get; set; }

    [JsonProperty("from")]
    [JsonConverter(typeof(EpochSecondsConverter))]
    public DateTime? From { get; set; }

    [JsonProperty("to")]
    [JsonConverter(typeof(EpochSecondsConverter))]
    public DateTime? To { get; set; }

    [JsonIgnore]
    public Instrument Instrument { get; set; }
}
