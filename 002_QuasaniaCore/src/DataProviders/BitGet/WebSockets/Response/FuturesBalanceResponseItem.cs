/*
 * Maps one futures balance entry from a BitGet WebSocket message onto typed properties through
 * Newtonsoft.Json attributes, reading every numeric field through StringToDoubleConverter instead
 * of Newtonsoft's default number handling.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

public class FuturesBalanceResponseItem
{
    
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }
    
    [JsonProperty("frozen"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Frozen { get; set; }
    
    [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }
 
    [JsonProperty("maxOpenPosAvailable"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxOpenPosAvailable { get; set; }
    
    [JsonProperty("maxTransferOut"), JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxTransferOut { get; set; }
    
    [JsonProperty("equity"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Equity { get; set; }
    
    [JsonProperty("usdtEquity"), JsonConverter(typeof(StringToDoubleConverter))]
    public double UsdtEquity { get; set; }
    
    [JsonProperty("crossedRiskRate"), JsonConverter(typeof(StringToDoubleConverter))]
    public double CrossedRiskRate { get; set; }

    /// <summary>
    /// The JSON key is unrealizedPL while the property is UnrealizedPnL; the JsonProperty
    /// attribute, not the property name, decides the mapping, so renaming the property leaves
    /// deserialization unchanged.
    /// </summary>
    [JsonProperty("unrealizedPL"), JsonConverter(typeof(StringToDoubleConverter))]
    public double UnrealizedPnL { get; set; }
}
