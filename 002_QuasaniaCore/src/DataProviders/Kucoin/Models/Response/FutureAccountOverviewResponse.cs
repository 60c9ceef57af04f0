/*
 * Holds one settlement currency's futures account summary as Newtonsoft.Json reads it, with
 * balance, equity and unrealised profit as plain doubles.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The futures account of one settlement currency.
/// </summary>
public class FutureAccountOverviewResponse
{
    [JsonProperty("currency")]
    public string Currency { get; set; }

    [JsonProperty("availableBalance")]
    public double AvailableBalance { get; set; }

    [JsonProperty("accountEquity")]
    public double AccountEquity { get; set; }

    [JsonProperty("unrealisedPNL")]
    public double UnrealisedPNL { get; set; }
}
