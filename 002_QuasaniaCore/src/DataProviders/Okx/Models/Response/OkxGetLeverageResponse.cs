/*
 * Reads a leverage query reply as a base collection of OkxLeverageInfo items, each keeping InstId,
 * Lever and PosSide as received strings.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.Converter;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

public class OkxLeverageInfo
{
    [JsonProperty("instId")]
    public string InstId { get; set; }

    [JsonProperty("lever")]
    public string Lever { get; set; }

    [JsonProperty("posSide")]
    public string PosSide { get; set; }
}

public class OkxGetLeverageResponse : BaseCollectionResponse<OkxLeverageInfo>;
