namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    /// <summary>
    /// Method and channel names of the requests sent on the exchange's websockets.
    /// </summary>
    public static class CryptocomWebSocketCommands
    {
        public const string Subscribe = "subscribe";
        public const string Authenticate = "public/auth";
        public const string CancelOnDisconnect = "private/set-cancel-on-disconnect";
        public const string SubscribeUserBalance = "user.balance";
        public const string SubscribeUserPositionBalance = "user.position_balance";
        public const string SubscribeUserOrder = "user.order";
        public const string SubscribeUserTrade = "user.trade";
    }
}
