/*
 * Maps a spot trading-pair description from JSON: pair id, base and quote currencies, fee,
 * order-size limits, precisions, trading status and start times. No converters are used, so fee
 * and the min/max amounts remain strings that callers must parse, while the precisions and start
 * times arrive as ints.
 */
namespace Quasania.Core.DataProviders.GateIo.Models.Response;

public class SpotInstrumentResponse {
    [Newtonsoft.Json.JsonProperty("id")]
    public string Id { get; set; }
    
    [Newtonsoft.Json.JsonProperty("base")]
    public string Base { get; set; }
    
    [Newtonsoft.Json.JsonProperty("base_name")]
    public string BaseName { get; set; }
    
    [Newtonsoft.Json.JsonProperty("quote")]
    public string Quote { get; set; }
    
    [Newtonsoft.Json.JsonProperty("quote_name")]
    public string QuoteName { get; set; }
    
    [Newtonsoft.Json.JsonProperty("fee")]
    public string Fee { get; set; }
    
    /// <summary>
    /// A limit missing from the payload stays null rather than zero, so check for null before
    /// parsing.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("min_base_amount")]
    public string MinBaseAmount { get; set; }
    
    [Newtonsoft.Json.JsonProperty("min_quote_amount")]
    public string MinQuoteAmount { get; set; }
    
    [Newtonsoft.Json.JsonProperty("max_base_amount")]
    public string MaxBaseAmount { get; set; }
    
    [Newtonsoft.Json.JsonProperty("max_quote_amount")]
    public string MaxQuoteAmount { get; set; }
    
    [Newtonsoft.Json.JsonProperty("amount_precision")]
    public int AmountPrecision { get; set; }
    
    [Newtonsoft.Json.JsonProperty("precision")]
    public int Precision { get; set; }
    
    [Newtonsoft.Json.JsonProperty("trade_status")]
    public string TradeStatus { get; set; }
    
    [Newtonsoft.Json.JsonProperty("sell_start")]
    public int SellStart { get; set; }
    
    [Newtonsoft.Json.JsonProperty("buy_start")]
    public int BuyStart { get; set; }
}
