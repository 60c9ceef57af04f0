/*
 * Serializes a ping or pong number. Both keys drop nulls, so setting only Pong to 5 writes
 * {"pong":5}, and reading a message fills whichever key it carries.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    public class HtxPingPongRequest
    {
        private long? _ping;
        private long? _pong;

        [JsonProperty("ping", NullValueHandling = NullValueHandling.Ignore)]
        public long? Ping
        {
            get { return _ping; }
            set { _ping = value; }
        }

        [JsonProperty("pong", NullValueHandling = NullValueHandling.Ignore)]
        public long? Pong
        {
            get { return _pong; }
            set { _pong = value; }
        }
    }
}
