/*
 * Maps a BitGet futures account asset response, read with Newtonsoft.Json, into
 * FuturesAssetsResponseItem, which nests a list of FutureAsset entries under the assetList key.
 * Only Available here and the two numeric fields of FutureAsset pass through
 * StringToDoubleConverter; every other amount keeps the raw string from the JSON, so callers must
 * parse it before doing arithmetic.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

public class FuturesAssetsResponseItem
{
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }
    [JsonProperty("locked")]
    public string Locked { get; set; }
    /// <summary>
    /// Available has no initializer, but as a double it still holds 0 when the key is missing.
    /// </summary>
    [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }
    [JsonProperty("crossedMaxAvailable")]
    public string CrossedMaxAvailable { get; set; }
    [JsonProperty("isolatedMaxAvailable")]
    public string IsolatedMaxAvailable { get; set; }
    [JsonProperty("maxTransferOut")]
    public string MaxTransferOut { get; set; }
    [JsonProperty("accountEquity")]
    public string AccountEquity { get; set; }
    [JsonProperty("usdtEquity")]
    public string UsdtEquity { get; set; }
    [JsonProperty("btcEquity")]
    public string BtcEquity { get; set; }
    [JsonProperty("crossedRiskRate")]
    public string CrossedRiskRate { get; set; }
    [JsonProperty("unrealizedPL")]
    public string UnrealizedPL { get; set; }
    [JsonProperty("coupon")]
    public string Coupon { get; set; } //體驗金
    /// <summary>
    /// Renaming this property does not affect binding, but the attribute string must stay exactly
    /// unionTotalMagin for the value to be read.
    /// </summary>
    [JsonProperty("unionTotalMagin")]
    public string UnionTotalMagin { get; set; }
    [JsonProperty("unionAvailable")]
    public string UnionAvailable { get; set; }
    [JsonProperty("unionMm")]
    public string UnionMm { get; set; }
    /// <summary>
    /// AssetList stays null, not empty, when the response has no assetList key.
    /// </summary>
    [JsonProperty("assetList")]
    public List<FutureAsset> AssetList { get; set; }
    [JsonProperty("isolatedMargin")]
    public string IsolatedMargin { get; set; }
    [JsonProperty("crossedMargin")]
    public string CrossedMargin { get; set; }
    /// <summary>
    /// These two PnL property names differ from their PL JSON keys; binding depends only on the
    /// attribute strings, so those must keep the JSON spelling.
    /// </summary>
    [JsonProperty("crossedUnrealizedPL")]
    public string CrossedUnrealizedPnL { get; set; }
    [JsonProperty("isolatedUnrealizedPL")]
    public string IsolatedUnrealizedPnL { get; set; }
    [JsonProperty("assetMode")]
    public string AssetMode { get; set; } //union、single 聯合保證金 單幣種保證金
}

public class FutureAsset
{
    [JsonProperty("coin")]
    public string Coin { get; set; }

    [JsonProperty("balance"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Balance { get; set; }
    [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }
}
