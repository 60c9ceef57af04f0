/*
 * Envelope for a kline reply: a numeric status code, a status message and the candle payload, each
 * bound to its lowercase JSON key by the DataMember Name.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    [DataContract]
    public class KlineCandleStickResponse : IResponse
    {
        private int retCode;
        private string retMsg;
        private KlineCandleStickList result;

        [DataMember(Order = 1, Name = "retCode")]
        public int RetCode { get => retCode; set => retCode = value; }

        [DataMember(Order = 2, Name = "retMsg")]
        public string RetMsg { get => retMsg; set => retMsg = value; }

        /// <summary>
        /// Stays null when the reply has no result key.
        /// </summary>
        [DataMember(Order = 3, Name = "result")]
        public KlineCandleStickList Result { get => result; set => result = value; }
    }
}
