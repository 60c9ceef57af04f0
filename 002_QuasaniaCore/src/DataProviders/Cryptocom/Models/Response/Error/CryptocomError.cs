/*
 * Error body returned by the exchange, plus an exception that carries it. ToString joins code and
 * message, so Code 5 with Message "bad" gives "5:bad".
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response.Error
{
    public class CryptocomError
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("result")]
        public object Result { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Json.NET matches it by property name rather than by a snake_case
        /// key.
        /// </summary>
        public string RequestMessage { get; set; }

        public override string ToString()
        {
            return $"{Code}:{Message}";
        }
    }

    public class CryptocomException : Exception
    {
        public CryptocomError ErrorDetails { get; set; }

        public CryptocomException() : base() { }
        public CryptocomException(string message, CryptocomError errorDetails) : base(message)
        {
            ErrorDetails = errorDetails;
        }
    }
}
