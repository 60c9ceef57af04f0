/*
 * Account snapshot deserialized from BitGet JSON with Newtonsoft attributes. Each JSON key is
 * mapped by name to a property. Balance, equity, risk-rate and leverage fields pass through
 * StringToDoubleConverter and land as doubles. Mode, coupon and profit-and-loss fields are kept as
 * the raw strings the JSON carries, so callers must parse them themselves.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

public class AccountResponse
{
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    /// <summary>
    /// Locked has no converter, unlike Available below, so it stays a string and is not usable in
    /// arithmetic without parsing.
    /// </summary>
    [JsonProperty("locked")]
    public string Locked { get; set; }

    [JsonProperty("available")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }

    [JsonProperty("crossedMaxAvailable")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double CrossedMaxAvailable { get; set; }

    [JsonProperty("isolatedMaxAvailable")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double IsolatedMaxAvailable { get; set; }

    [JsonProperty("maxTransferOut")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MaxTransferOut { get; set; }

    [JsonProperty("accountEquity")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AccountEquity { get; set; }

    [JsonProperty("usdtEquity")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double UsdtEquity { get; set; }

    [JsonProperty("btcEquity")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BtcEquity { get; set; }

    [JsonProperty("crossedRiskRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double CrossedRiskRate { get; set; }

    [JsonProperty("crossedMarginLeverage")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double CrossedMarginLeverage { get; set; }

    [JsonProperty("isolatedLongLever")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double IsolatedLongLever { get; set; }

    [JsonProperty("isolatedShortLever")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double IsolatedShortLever { get; set; }

    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    [JsonProperty("posMode")]
    public string PosMode { get; set; }

    /// <summary>
    /// The three unrealized profit-and-loss fields have no converter and keep their string form.
    /// </summary>
    [JsonProperty("unrealizedPL")]
    public string UnrealizedPnL { get; set; }

    [JsonProperty("coupon")]
    public string Coupon { get; set; }

    [JsonProperty("crossedUnrealizedPL")]
    public string CrossedUnrealizedPnL { get; set; }

    [JsonProperty("isolatedUnrealizedPL")]
    public string IsolatedUnrealizedPnL { get; set; }

    [JsonProperty("assetMode")]
    public string AssetMode { get; set; }
}
