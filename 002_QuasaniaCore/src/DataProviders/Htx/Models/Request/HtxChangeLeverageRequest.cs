using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Request
{
    /// <summary>
    /// Pair and ContractType are left out of the JSON when null; ContractCode is always sent, as
    /// null if unset.
    /// </summary>
    public class HtxChangeLeverageRequest
    {      
        [JsonProperty(PropertyName = "contract_code")]
        public string ContractCode { get; set; }

        /// <summary>
        /// The pair param is required when complex (the contract index does not exist) or historical questions.
        /// </summary>
        [JsonProperty(PropertyName = "pair", NullValueHandling = NullValueHandling.Ignore)]
        public string Pair { get; set; }

        /// <summary>
        /// The contract_type is required when contract index does not exist ,index list: BTC220325,...; period list: this_week,next_week,quarter,next_quarter,swap 
        /// </summary>
        [JsonProperty(PropertyName = "contract_type", NullValueHandling = NullValueHandling.Ignore)]
        public string ContractType { get; set; }

        /// <summary>
        /// An int with no null option, so an unset value goes out as 0.
        /// </summary>
        [JsonProperty(PropertyName = "lever_rate")]
        public int Leverage { get; set; }
    }
}
