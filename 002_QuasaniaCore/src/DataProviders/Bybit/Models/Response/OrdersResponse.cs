/*
 * Envelope for an order query: a status code, a status message and an OrdersResult payload, bound
 * to the keys retCode, retMsg and result in that serialization order.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Bybit.Models.Classes;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    [DataContract]
    public class OrdersResponse : IResponse
    {
        private int retCode;
        private string retMsg;
        private OrdersResult result;

        [DataMember(Order = 1, Name = "retCode")]
        public int RetCode { get => retCode; set => retCode = value; }

        [DataMember(Order = 2, Name = "retMsg")]
        public string RetMsg { get => retMsg; set => retMsg = value; }

        /// <summary>
        /// Left null when the reply has no result key.
        /// </summary>
        [DataMember(Order = 3, Name = "result")]
        public OrdersResult Result { get => result; set => result = value; }
    }
}
