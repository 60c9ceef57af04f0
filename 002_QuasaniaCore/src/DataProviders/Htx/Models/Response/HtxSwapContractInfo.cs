/*
 * Deserialization target for one contract entry, with Newtonsoft.Json filling each property from
 * the snake_case field its attribute names.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One USDT-margined contract of the contract list (swap_contract_info). ContractStatus 1 is a
/// listed contract.
/// </summary>
public class HtxSwapContractInfo
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("contract_code")]
    public string ContractCode { get; set; }

    /// <summary>
    /// Decimal rather than double, so sizes and ticks such as 0.001 keep their exact value in
    /// arithmetic.
    /// </summary>
    [JsonProperty("contract_size")]
    public decimal ContractSize { get; set; }

    [JsonProperty("price_tick")]
    public decimal PriceTick { get; set; }

    /// <summary>
    /// The dates are kept as the reply's raw strings; nothing in this type parses them.
    /// </summary>
    [JsonProperty("delivery_date")]
    public string DeliveryDate { get; set; }

    [JsonProperty("delivery_time")]
    public string DeliveryTime { get; set; }

    [JsonProperty("create_date")]
    public string CreateDate { get; set; }

    [JsonProperty("contract_status")]
    public int ContractStatus { get; set; }

    [JsonProperty("settlement_date")]
    public string SettlementDate { get; set; }

    [JsonProperty("support_margin_mode")]
    public string SupportMarginMode { get; set; }

    [JsonProperty("business_type")]
    public string BusinessType { get; set; }

    [JsonProperty("pair")]
    public string Pair { get; set; }

    [JsonProperty("contract_type")]
    public string ContractType { get; set; }

    [JsonProperty("trade_partition")]
    public string TradePartition { get; set; }

    [JsonProperty("open_type")]
    public int OpenType { get; set; }

    /// <summary>
    /// Untyped lists: Newtonsoft.Json fills them with JSON tokens of whatever shape each element
    /// has.
    /// </summary>
    [JsonProperty("adjust")]
    public List<object> Adjust { get; set; }

    [JsonProperty("price_estimated")]
    public List<object> PriceEstimated { get; set; }
}
