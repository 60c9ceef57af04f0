/*
 * Maps a spot ticker snapshot for one currency pair. Every price, volume and change field keeps
 * the raw string from the payload, so callers must parse it before doing arithmetic. The only
 * numeric member is etf_pre_timestamp, which is read as a long.
 */
namespace Quasania.Core.DataProviders.GateIo.Models.Response;

public class SpotTickerResponse {
    [Newtonsoft.Json.JsonProperty("currency_pair")]
    public string CurrencyPair { get; set; }

    [Newtonsoft.Json.JsonProperty("last")]
    public string Last { get; set; }

    [Newtonsoft.Json.JsonProperty("lowest_ask")]
    public string LowestAsk { get; set; }

    [Newtonsoft.Json.JsonProperty("highest_bid")]
    public string HighestBid { get; set; }

    [Newtonsoft.Json.JsonProperty("change_percentage")]
    public string ChangePercentage { get; set; }

    /// <summary>
    /// Two separate change figures keyed by UTC offset, both kept as unconverted strings beside
    /// change_percentage.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("change_utc0")]
    public string ChangeUtc0 { get; set; }

    [Newtonsoft.Json.JsonProperty("change_utc8")]
    public string ChangeUtc8 { get; set; }

    [Newtonsoft.Json.JsonProperty("base_volume")]
    public string BaseVolume { get; set; }

    [Newtonsoft.Json.JsonProperty("quote_volume")]
    public string QuoteVolume { get; set; }

    [Newtonsoft.Json.JsonProperty("high_24h")]
    public string High24h { get; set; }

    [Newtonsoft.Json.JsonProperty("low_24h")]
    public string Low24h { get; set; }

    /// <summary>
    /// The etf_* strings stay null when the payload omits them, and etf_pre_timestamp then stays 0.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("etf_net_value")]
    public string EtfNetValue { get; set; }

    [Newtonsoft.Json.JsonProperty("etf_pre_net_value")]
    public string EtfPreNetValue { get; set; }

    /// <summary>
    /// Declared long rather than int, so values beyond the 32-bit range still fit.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("etf_pre_timestamp")]
    public long EtfPreTimestamp { get; set; }

    [Newtonsoft.Json.JsonProperty("etf_leverage")]
    public string EtfLeverage { get; set; }
}
