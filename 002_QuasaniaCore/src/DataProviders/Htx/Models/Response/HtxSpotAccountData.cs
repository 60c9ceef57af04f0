using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// A spot-side account of the user: its id and type ("spot", "margin", "super-margin", ...) in the
/// account list, and its balances in the account's balance reply.
/// </summary>
public class HtxSpotAccountData
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("list")]
    public List<HtxSpotBalance> Balances { get; set; }
}
