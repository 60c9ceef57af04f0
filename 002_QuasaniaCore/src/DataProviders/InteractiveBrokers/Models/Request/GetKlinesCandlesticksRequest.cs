/*
 * Request contract for historical bar data: a request id, an IBApi Contract, and end, duration and
 * bar size as raw strings. DataMember Order and lowercase names fix the serialized layout.
 */
using IBApi;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.InteractiveBrokers.Models.Request
{
    [DataContract]
    public class GetKlinesCandlesticksRequest : IRequest
    {
        private int _reqId;
        private Contract _contract;
        private string _end;
        private string _duration;
        private string _barSize;

        /// <summary>
        /// ReqId is not generated here and defaults to 0 until a caller sets it.
        /// </summary>
        [DataMember(Order = 1, Name = "reqId")]
        public int ReqId { get => _reqId; set => _reqId = value; }

        [DataMember(Order = 2, Name = "contract")]
        public Contract Contract { get => _contract; set => _contract = value; }

        /// <summary>
        /// End, Duration and BarSize are neither validated nor parsed here; whatever strings are
        /// set are serialized unchanged.
        /// </summary>
        [DataMember(Order = 3, Name = "end")]
        public string End { get => _end; set => _end = value; }

        [DataMember(Order = 4, Name = "duration")]
        public string Duration { get => _duration; set => _duration = value; }

        [DataMember(Order = 5, Name = "barSize")]
        public string BarSize { get => _barSize; set => _barSize = value; }
    }
}
