using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One spot trading pair of the symbol list (/v1/common/symbols). Base and quote currency and
/// the price, amount and value precisions come under that endpoint's names; the other fields
/// bind by their own names where a reply carries them.
/// </summary>
public class HtxSpotSymbolInfo
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

    [JsonProperty("base-currency")]
    public string Bc { get; set; }

    [JsonProperty("quote-currency")]
    public string Qc { get; set; }

    [JsonProperty("price-precision")]
    public int? Tpp { get; set; }

    [JsonProperty("amount-precision")]
    public int? Tap { get; set; }

    [JsonProperty("value-precision")]
    public int? Ttp { get; set; }

    [JsonProperty("symbol-partition")]
    public string Sp { get; set; }

    public string Tags { get; set; }
    public string Sn { get; set; }
    public int? Fp { get; set; }
    public long? Toa { get; set; }
    public long? Tet { get; set; }
    public string Tm { get; set; }
    public object D { get; set; }
    public string Bcdn { get; set; }
    public long? Tca { get; set; }
    public long? Voa { get; set; }
    public long? Vca { get; set; }
    public string Qcdn { get; set; }
    public decimal? Elr { get; set; }
    public long? W { get; set; }
    public bool? Te { get; set; }
    public bool? Ve { get; set; }
    public bool? Dl { get; set; }
    public bool? We { get; set; }
    public object Cd { get; set; }
    public bool? Ce { get; set; }
}
