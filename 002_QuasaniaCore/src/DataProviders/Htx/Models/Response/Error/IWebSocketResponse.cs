/*
 * Defines an HTX error record and an exception that can carry one, so a caller can catch the
 * exception and read its code and message.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.Htx.Models.Response.Error;

namespace Quasania.Core.DataProviders.Htx.Models.Response.Error
{
    public class HtxError
    {
        /// <summary>
        /// Error code
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// E.g. "Client Error 2000004: ReduceOnly Order is rejected"
        /// </summary>
        [JsonProperty(PropertyName = "msg")]
        public string Message { get; set; }

        public string RequestMessage { get; set; }

        public override string ToString()
        {
            // For example, code 2000004 with message "ReduceOnly Order is rejected" gives "2000004
            // - ReduceOnly Order is rejected".
            return $"{Code}" + " - " + Message;
        }
    }

    public class HtxException : Exception
    {
        public HtxError ErrorDetails { get; set; }

        /// <summary>
        /// Leaves ErrorDetails null.
        /// </summary>
        public HtxException (){}

        public HtxException(string message, HtxError errorDetails) : base(message)
        {
            ErrorDetails = errorDetails;
        }
    }
}
