using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    /// <summary>
    /// The subscribe body that WebSocketInstance sends as JSON once its socket is up: a name and
    /// the channels to subscribe, grouped under keys.
    /// </summary>
    public class BitStampWebSocketMessage
    {
        public BitStampWebSocketMessage(string name, Dictionary<string, string[]> channels)
        {
            Name = name;
            Channels = channels;
        }

        public string Name { get; set; }

        public Dictionary<string, string[]> Channels { get; set; }
    }
}
