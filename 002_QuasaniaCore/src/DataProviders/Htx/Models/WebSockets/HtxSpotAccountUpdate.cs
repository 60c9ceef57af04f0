/*
 * Deserialization target for a spot account balance change pushed over the HTX websocket, with
 * Newtonsoft.Json mapping the camelCase field names and StringToDoubleConverter reading balance
 * and available into doubles.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

public class HtxSpotAccountUpdate : IWebSocketResponse
{
    [JsonProperty("currency")]
    public string Currency { get; set; }

    [JsonProperty("accountId")]
    public long AccountId { get; set; }

    [JsonProperty("balance")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Balance { get; set; }

    /// <summary>
    /// Nullable, unlike Balance, so this property can hold no value for a message.
    /// </summary>
    [JsonProperty("available")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Available { get; set; }

    [JsonProperty("changeType")]
    public string ChangeType { get; set; }

    [JsonProperty("accountType")]
    public string AccountType { get; set; }

    [JsonProperty("changeTime")]
    public long? ChangeTime { get; set; }

    [JsonProperty("seqNum")]
    public long SeqNum { get; set; }
}
