/*
 * Holds one OKX depth payload: ask and bid levels built by OkxOrderBookLevelListConverter, a raw
 * timestamp string, sequence ids and a checksum. Missing sequence ids read as 0, and a missing
 * checksum as null.
 */
namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Converter;
using Newtonsoft.Json;

public class OkxDepthData
{
    [JsonProperty("asks")]
    [JsonConverter(typeof(OkxOrderBookLevelListConverter))]
    public List<OkxOrderBookLevel>? Asks { get; set; }

    [JsonProperty("bids")]
    [JsonConverter(typeof(OkxOrderBookLevelListConverter))]
    public List<OkxOrderBookLevel>? Bids { get; set; }
    
    [JsonProperty("ts")]
    public string? Timestamp { get; set; }
    
    [JsonProperty("seqId")]
    public long SequenceId { get; set; }
    
    [JsonProperty("prevSeqId")]
    public long PreviousSequenceId { get; set; }
    
    [JsonProperty("checksum")]
    public int? Checksum { get; set; }
}
