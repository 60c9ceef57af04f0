using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Enums;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

/// <summary>
/// Fields shared by instant orders; the market order type extends it with price and stop settings.
/// </summary>
public class BitStampInstantOrderRequest
{
    /// <summary>
    /// Defaults to "cross", so requests that never set MarginMode still send a margin mode.
    /// </summary>
    private string marginMode = "cross";

    /// <summary>
    /// Order quantity in crypto. Use `quote_quantity` for quote quantity
    /// </summary>
    [JsonProperty("amount")]
    public double Amount { get; set; }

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
        // Plain backing field, with no check that the value is "cross" or "isolated".
        get => marginMode;
        set => marginMode = value;
    }

    /// <summary>
    /// Only valid for futures markets
    /// </summary>
    [JsonProperty("leverage")]
    public string Leverage { get; set; }

    /// <summary>
    /// true
    /// <para>
    /// Use reduce-only mode
    /// </para>
    /// </summary>
    [JsonProperty("reduce_only")]
    public bool ReduceOnly { get; set; } = false;
}

/// <summary>
/// https://www.bitstamp.net/api/v2/instant_order/{market_type}/{market_symbol}/{side}
/// </summary>
public class BitStampMarketOrderRequest : BitStampInstantOrderRequest
{
    #region Properties
    /// <summary>
    /// A double, not nullable, so zero is written when no price is set.
    /// </summary>
    [JsonProperty("price")]
    public double Price { get; set; }

    /// <summary>
    /// Order subtype. Users can modify this parameter at their own risk
    /// </summary>
    [JsonProperty("subtype")]
    public BitStampOrderSubType SubType { get; set; }

    /// <summary>
    /// Stop price
    /// </summary>
    [JsonProperty("stop_price", NullValueHandling = NullValueHandling.Ignore)]
    public double? StopPrice { get; set; }

    /// <summary>
    /// Stop trigger type
    /// </summary>
    [JsonProperty("trigger")]
    public BitStampOrderTrigger Trigger { get; set; }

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
    #endregion
}
