using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.Interfaces;

using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

/// <summary>
/// Only Symbol is written to JSON; MarketType is ignored there and carries DataMember order only.
/// </summary>
public class DepthRequest : IRequest
{
    /// <summary>
    /// category
    /// <para>product type</para> 
    /// Unified account: spot, linear, inverse, option
    /// </summary>
    [DataMember(Order = 1), JsonIgnore]
    public BitStampMarketType MarketType { get; set; }

    /// <summary>
    /// Symbol name, like  BTCUSDT, uppercase only
    /// </summary>
    [DataMember(Order = 2)]
    [JsonProperty("symbol")]
    public string Symbol { get; set; }
}
