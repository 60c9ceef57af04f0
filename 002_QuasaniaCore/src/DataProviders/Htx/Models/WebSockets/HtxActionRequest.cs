/*
 * Model for an outgoing HTX WebSocket message with an action and a channel. Newtonsoft leaves out
 * "action" when it is null but always writes "ch", even as null.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    /// <summary>
    /// Unified WebSocket action request for HTX
    /// </summary>
    public class HtxActionRequest
    {
        private string _action;
        private string _ch;

        [JsonProperty("action", NullValueHandling = NullValueHandling.Ignore)]
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        [JsonProperty("ch")]
        public string Ch
        {
            get { return _ch; }
            set { _ch = value; }
        }
    }
}
