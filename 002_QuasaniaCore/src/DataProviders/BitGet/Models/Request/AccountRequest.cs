/*
 * Carries the symbol, product type and margin coin for an account query. JsonProperty sets each
 * JSON key, and DataMember orders 1 to 3 fix their sequence.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;

public class AccountRequest : IRequest {

    [DataMember(Order = 1)]
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [DataMember(Order = 2)]
    [JsonProperty("productType")]
    public string ProductType { get; set; }

    [DataMember(Order = 3)]
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }
}
