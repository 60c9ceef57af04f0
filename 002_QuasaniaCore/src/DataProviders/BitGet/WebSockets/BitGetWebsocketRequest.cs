using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    /// <summary>
    /// Serialises to {"op": ..., "args": [...]}; T is the per-channel argument type, such as
    /// Argument or AuthenticationPayload.
    /// </summary>
    public class BitGetWebSocketRequest<T> where T : class

    {
        // The operation type. There are two types: subscribe and unsubscribe
        [JsonProperty("op")]
        public string Operation { get; set; }

        // The subscribed channel. There are two types of data push: snapshot and incremental
        // snapshot: Snapshot data returned initially
        // update: Incremental data pushed later
        [JsonProperty("args")]
        public List<T> Arguments { get; set; }
    }
}
