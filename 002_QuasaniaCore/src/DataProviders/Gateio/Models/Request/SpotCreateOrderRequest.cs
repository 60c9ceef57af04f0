/*
 * Holds the body of a spot-order creation request, which Newtonsoft.Json maps to the snake_case
 * names in each JsonProperty attribute. Most fields are plain strings, so their values are sent as
 * given with no checking here.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    public class SpotCreateOrderRequest
    {
        [JsonProperty("text")] public string Text { get; set; }

        [JsonProperty("currency_pair")] public string CurrencyPair { get; set; }

        [JsonProperty("type")] public string Type { get; set; }

        [JsonProperty("account")] public string Account { get; set; }

        [JsonProperty("side")] public string Side { get; set; }

        /// <summary>
        /// Amount and price are text, not numbers, so whoever fills them decides the decimal format
        /// and precision that gets sent.
        /// </summary>
        [JsonProperty("amount")] public string Amount { get; set; }

        [JsonProperty("price")] public string Price { get; set; }

        [JsonProperty("time_in_force")] public string TimeInForce { get; set; }

        [JsonProperty("iceberg")] public string Iceberg { get; set; }

        /// <summary>
        /// These two flags are bools, so they are false when left unset.
        /// </summary>
        [JsonProperty("auto_borrow")] public bool AutoBorrow { get; set; }

        [JsonProperty("auto_repay")] public bool AutoRepay { get; set; }

        [JsonProperty("stp_act")] public string StpAction { get; set; }

        [JsonProperty("action_mode")] public string ActionMode { get; set; }
    }
}
