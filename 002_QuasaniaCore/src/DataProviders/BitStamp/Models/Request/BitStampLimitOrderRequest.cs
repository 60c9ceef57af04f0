using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Enums;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

/// <summary>
/// https://www.bitstamp.net/api/v2/limit_order/{market_type}/{market_symbol}/{side}
/// </summary>
public class BitStampLimitOrderRequest
{
    /// <summary>
    /// Defaults to "cross" as in the instant order request; this class repeats those fields instead
    /// of inheriting them.
    /// </summary>
    private string marginMode = "cross";

    /// <summary>
    /// Serialized by the default enum handling with no StringEnumConverter, so the numeric enum
    /// value is written unless the enum type says otherwise.
    /// </summary>
    [JsonProperty("subtype")] public BitStampOrderSubType SubType { get; set; }

    /// <summary>
    /// Order quantity in crypto. Use `quote_quantity` for quote quantity
    /// </summary>
    [JsonProperty("amount")]
    public double Amount { get; set; }

    /// <summary>
    /// Defines the price in crypto for a limit order.
    /// </summary>
    [JsonProperty("price")]
    public double Price { get; set; }

    /// <summary>
    /// Defines the price in crypto for limit price for stop order.
    /// </summary>
    [JsonProperty("limit_price", NullValueHandling = NullValueHandling.Ignore)]
    public double? LimitPrice { get; set; }

    /// <summary>
    /// Valid for the remainder of the day
    /// </summary>
    [JsonProperty("daily_order")]
    public bool DailyOrder { get; set; }

    /// <summary>
    /// Immediate or Cancel
    /// </summary>
    [JsonProperty("ioc_order")]
    public bool IocOrder { get; set; }

    /// <summary>
    /// Fill or Kill
    /// </summary>
    [JsonProperty("fok_order")]
    public bool FokOrder { get; set; }

    /// <summary>
    /// Must occur or Post-Only.
    /// </summary>
    [JsonProperty("moc_order")]
    public bool MokOrder { get; set; }

    /// <summary>
    /// Good Till Date.
    /// </summary>
    [JsonProperty("gtd_order")]
    public bool GtdOrder { get; set; }

    /// <summary>
    /// Timestamp in milliseconds, required for gtd orders
    /// </summary>
    [JsonProperty("expire_time")]
    public long ExpireTime { get; set; }

    /// <summary>
    /// 	
    /// User-defined id. Can be any string, but must be unique
    /// </summary>
    [JsonProperty("client_order_id")]
    public string ClientOrderId { get; set; }

    /// <summary>
    ///  cross. Can be one between cross or isolated.
    /// </summary>
    [JsonProperty("margin_mode")]
    public string MarginMode
    {
        // No check on the value; any string is sent as margin_mode.
        get => marginMode;
        // Setting null writes a JSON null, since this property has no NullValueHandling.
        set => marginMode = value;
    }

    /// <summary>
    /// Only valid for futures markets
    /// </summary>
    [JsonProperty("leverage")]
    public string Leverage { get; set; }

    /// <summary>
    /// Stop price
    /// </summary>
    [JsonProperty("stop_price", NullValueHandling = NullValueHandling.Ignore)]
    public double? StopPrice { get; set; }

    /// <summary>
    /// Stop trigger type
    /// </summary>
    [JsonProperty("trigger")]
    public string Trigger { get; set; }

    /// <summary>
    /// Activation price of the Trailing Stop order 
    /// </summary>
    [JsonProperty("activation_price", NullValueHandling = NullValueHandling.Ignore)]
    public double? ActivationPrice { get; set; }

    /// <summary>
    /// Value between 0.1 % and 10 % in increments of 0.1 to attach to the conditional order.
    /// <para> 
    /// If trailing stop order, floating point number delta from ‘activation_price’ as a percentage.
    /// </para>
    /// </summary>
    [JsonProperty("trailing_delta")]
    public string TrailingDelta { get; set; }

    /// <summary>
    /// true
    /// <para>
    /// Use reduce-only mode
    /// </para>
    /// </summary>
    [JsonProperty("reduce_only")]
    public bool ReduceOnly { get; set; } = false;
}
