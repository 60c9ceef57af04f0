using System;

namespace Quasania.Core.DataProviders.Common.WebSockets
{
    /// <summary>
    /// Address of a websocket and the time in milliseconds its connect may take.
    /// </summary>
    public class WebSocket2Settings
    {
        public WebSocket2Settings(string url, int timeout)
        {
            Url = new Uri(url);
            Timeout = timeout;
        }

        public Uri Url { get; }

        public int Timeout { get; }
    }
}
