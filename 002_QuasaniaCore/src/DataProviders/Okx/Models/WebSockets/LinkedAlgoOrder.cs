using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

/// <summary>
/// Nested object for the linked stop-loss or take-profit order; only its algo ID is mapped, and any
/// other fields in the JSON are dropped on deserialisation.
/// </summary>
public class LinkedAlgoOrder
{
    /// <summary>
    /// Algo ID when placing order attaching TP/SL.
    /// </summary>
    [JsonProperty("algoId")]
    public string AlgoId { get; set; } = default!;
}
