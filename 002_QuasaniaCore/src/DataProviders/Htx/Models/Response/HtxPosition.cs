using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// An open USDT-margined cross position: size in contracts, "buy" or "sell" direction, opening
/// price and unrealized profit.
/// </summary>
public class HtxPosition
{
    [JsonProperty("contract_code")]
    public string ContractCode { get; set; }

    [JsonProperty("volume")]
    public decimal PositionSize { get; set; }

    [JsonProperty("direction")]
    public string Direction { get; set; }

    [JsonProperty("cost_open")]
    public decimal AveragePrice { get; set; }

    [JsonProperty("profit_unreal")]
    public decimal UnrealizedPnl { get; set; }
}
