/*
 * Describes one position record as Newtonsoft.Json reads it, with a nested CloseOrder object for
 * "close_order". Prices and most profit figures (entry, liquidation and mark price, unrealised,
 * realised and history pnl) pass through StringToDoubleConverter, so they arrive as doubles.
 * Leverage, margin, value and the other pnl parts stay as raw strings for callers to parse. Size,
 * ranking, pending orders, update time and update id are read directly as int.
 */
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response;

/// <summary>
/// Every member is a settable auto-property, so the serializer fills it by its JSON key. A key
/// missing from the payload leaves the default value: null, 0 or false.
/// </summary>
public class PositionResponse {
    [Newtonsoft.Json.JsonProperty("user")]
    public int User { get; set; }
    
    [Newtonsoft.Json.JsonProperty("contract")]
    public string Contract { get; set; }
    
    [Newtonsoft.Json.JsonProperty("size")]
    public int Size { get; set; }
    
    [Newtonsoft.Json.JsonProperty("leverage")]
    public string Leverage { get; set; }
    
    [Newtonsoft.Json.JsonProperty("risk_limit")]
    public string RiskLimit { get; set; }
    
    [Newtonsoft.Json.JsonProperty("leverage_max")]
    public string LeverageMax { get; set; }
    
    /// <summary>
    /// Bound to the JSON key maintenance_rate; code must read it through the property name
    /// MaintenanceMate.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("maintenance_rate")]
    public string MaintenanceMate { get; set; }
    
    [Newtonsoft.Json.JsonProperty("value")]
    public string Value { get; set; }
    
    [Newtonsoft.Json.JsonProperty("margin")]
    public string Margin { get; set; }
    
    /// <summary>
    /// This field and each later one marked with StringToDoubleConverter become a double here, so
    /// callers can do arithmetic without parsing text.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("entry_price")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double EntryPrice { get; set; }
    
    [Newtonsoft.Json.JsonProperty("liq_price")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double LiqPrice { get; set; }
    
    [Newtonsoft.Json.JsonProperty("mark_price")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double MarkPrice { get; set; }
    
    [Newtonsoft.Json.JsonProperty("unrealised_pnl")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double UnrealisedPnl { get; set; }
    
    [Newtonsoft.Json.JsonProperty("realised_pnl")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double RealisedPnl { get; set; }
    
    /// <summary>
    /// pnl_pnl, pnl_fund and pnl_fee have no converter and stay strings, unlike realised_pnl above.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("pnl_pnl")]
    public string PnlPnl { get; set; }
    
    [Newtonsoft.Json.JsonProperty("pnl_fund")]
    public string PnlFund { get; set; }
    
    [Newtonsoft.Json.JsonProperty("pnl_fee")]
    public string PnlFee { get; set; }
    
    [Newtonsoft.Json.JsonProperty("history_pnl")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double HistoryPnl { get; set; }
    
    [Newtonsoft.Json.JsonProperty("last_close_pnl")]
    public string LastClosePnl { get; set; }
    
    [Newtonsoft.Json.JsonProperty("realised_point")]
    public string RealisedPoint { get; set; }
    
    [Newtonsoft.Json.JsonProperty("history_point")]
    public string HistoryPoint { get; set; }
    
    [Newtonsoft.Json.JsonProperty("adl_ranking")]
    public int AdlRanking { get; set; }
    
    [Newtonsoft.Json.JsonProperty("pending_orders")]
    public int PendingOrders { get; set; }
    
    /// <summary>
    /// Filled from the CloseOrder class below. A JSON null or a missing key leaves this property
    /// null, so check it before reading Id or Price.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("close_order")]
    public CloseOrder CloseOrder { get; set; }
    
    [Newtonsoft.Json.JsonProperty("mode")]
    public string Mode { get; set; }
    
    [Newtonsoft.Json.JsonProperty("update_time")]
    public int UpdateTime { get; set; }
    
    [Newtonsoft.Json.JsonProperty("update_id")]
    public int UpdateId { get; set; }
    
    [Newtonsoft.Json.JsonProperty("cross_leverage_limit")]
    public string CrossLeverageLimit { get; set; }
}

/// <summary>
/// Nested object for close_order; its price also goes through StringToDoubleConverter.
/// </summary>
public class CloseOrder {
    [Newtonsoft.Json.JsonProperty("id")]
    public int Id { get; set; }
    
    [Newtonsoft.Json.JsonProperty("price")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }
    
    [Newtonsoft.Json.JsonProperty("is_liq")]
    public bool IsLiq { get; set; }
}
