/*
 * Model for an outgoing HTX WebSocket operation carrying an op, a topic and a cid. None of its
 * keys ignore nulls, so Newtonsoft writes all three on every serialization, with unset ones as
 * null.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    /// <summary>
    /// Unified WebSocket operation request for HTX
    /// </summary>
    public class HtxOperationRequest
    {
        private string _op;
        private string _topic;
        private string _cid;

        [JsonProperty("op")]
        public string Operation
        {
            get { return _op; }
            set { _op = value; }
        }

        [JsonProperty("topic")]
        public string Topic
        {
            get { return _topic; }
            set { _topic = value; }
        }

        [JsonProperty("cid")]
        public string Cid
        {
            get { return _cid; }
            set { _cid = value; }
        }
    }
}
