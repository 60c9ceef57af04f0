namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    /// <summary>
    /// Method names of the messages the exchange's websockets send.
    /// </summary>
    public static class CryptocomWebSocketMethods
    {
        public const string Heartbeat = "public/heartbeat";
        public const string RespondHeartbeat = "public/respond-heartbeat";
        public const string Subscribe = "subscribe";
    }
}
