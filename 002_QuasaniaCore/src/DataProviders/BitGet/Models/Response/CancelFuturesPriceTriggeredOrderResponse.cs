/*
 * Result of cancelling futures trigger orders. Orders that were cancelled appear in one list.
 * Orders that were not cancelled appear in another list, along with the error text.
 */
namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class CancelFuturesPriceTriggeredOrderResponse
    {
        [JsonProperty("successList")]
        public List<SuccessListItem> SuccessList { get; set; }

        [JsonProperty("failureList")]
        public List<FailureListItem> FailureList { get; set; }
    }

    public class SuccessListItem
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("clientOid")]
        public string ClientOid { get; set; }
    }

    /// <summary>
    /// Same identifiers as SuccessListItem plus ErrorMsg, which holds the reason for that order's
    /// failure.
    /// </summary>
    public class FailureListItem
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("clientOid")]
        public string ClientOid { get; set; }

        [JsonProperty("errorMsg")]
        public string ErrorMsg { get; set; }
    }
}
