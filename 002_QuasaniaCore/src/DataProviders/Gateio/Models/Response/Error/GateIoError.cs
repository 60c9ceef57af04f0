/*
 * Error payload from the Gate.io API, read by Json.NET, plus RequestMessage, which has no
 * JsonProperty mapping. ToString reports only the code and the message.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Error
{
    public class GateIoError
    {
        [JsonProperty("code")] public int Code { get; set; }

        [JsonProperty("message")] public string Message { get; set; } = null!;

        [JsonProperty("label")] public string Label { get; set; } = null!;

        [JsonProperty("id")] public long Id { get; set; }

        [JsonProperty("result")] public object? Result { get; set; }

        public string RequestMessage { get; set; } = null!;

        /// <summary>
        /// For example, Code 400 and Message "bad request" print as "400: bad request", and Label,
        /// Id and Result are left out.
        /// </summary>
        public override string ToString()
        {
            return $"{Code}: {Message}";
        }
    }
}
