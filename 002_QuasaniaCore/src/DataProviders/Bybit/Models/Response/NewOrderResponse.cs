/*
 * Models the reply to placing an order: a status code, a message and a result holding the new
 * order's two identifiers, shaped like ModifyOrderResponse but declared as separate types.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    [DataContract]
    public class NewOrderResponse
    {
        private int retCode;
        private string retMsg;
        private NewOrderResult result;

        /// <summary>
        /// DataMember Name fixes the JSON key as written, so renaming the C# property does not
        /// change which key is read.
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public int RetCode { get => retCode; set => retCode = value; }

        [DataMember(Order = 2, Name = "retMsg")]
        public string RetMsg { get => retMsg; set => retMsg = value; }

        [DataMember(Order = 3, Name = "result")]
        public NewOrderResult Result { get => result; set => result = value; }
    }

    [DataContract]
    public class NewOrderResult
    {
        private string orderId;
        private string orderLinkId;

        [JsonProperty(PropertyName = "orderId")]
        public string OrderId { get => orderId; set => orderId = value; }

        [JsonProperty(PropertyName = "orderLinkId")]
        public string OrderLinkId { get => orderLinkId; set => orderLinkId = value; }
    }
}
