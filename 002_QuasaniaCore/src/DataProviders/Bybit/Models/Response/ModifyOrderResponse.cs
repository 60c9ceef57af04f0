/*
 * Models the reply to an order change as an envelope with a status code, a message and a result
 * carrying the order's two identifiers. The envelope binds its keys through DataMember, and the
 * inner result through JsonProperty.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    [DataContract]
    public class ModifyOrderResponse
    {
        private int retCode;
        private string retMsg;
        private ModifyOrderResult result;

        [DataMember(Order = 1, Name = "retCode")]
        public int RetCode { get => retCode; set => retCode = value; }

        [DataMember(Order = 2, Name = "retMsg")]
        public string RetMsg { get => retMsg; set => retMsg = value; }

        [DataMember(Order = 3, Name = "result")]
        public ModifyOrderResult Result { get => result; set => result = value; }
    }

    /// <summary>
    /// Under Newtonsoft, DataContract makes members opt-in, so a property added here is read only
    /// if it carries JsonProperty or DataMember.
    /// </summary>
    [DataContract]
    public class ModifyOrderResult
    {
        private string orderId;
        private string orderLinkId;

        [JsonProperty(PropertyName = "orderId")]
        public string OrderId { get => orderId; set => orderId = value; }

        [JsonProperty(PropertyName = "orderLinkId")]
        public string OrderLinkId { get => orderLinkId; set => orderLinkId = value; }
    }
}
