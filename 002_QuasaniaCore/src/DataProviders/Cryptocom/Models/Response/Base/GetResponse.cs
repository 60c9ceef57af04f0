using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response.Base
{
    /// <summary>
    /// The exchange's answer envelope: the request's id and method, the code (0 is success), an
    /// error message, and the result.
    /// </summary>
    public class GetResponse<T> : IResponse
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("method")]
        public string? Method { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }

        [JsonProperty("result")]
        public T? Result { get; set; }
    }
}
