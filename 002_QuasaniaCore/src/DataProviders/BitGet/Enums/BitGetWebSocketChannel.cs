namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Channel names of the public and private streams. Depth5 is what a depth socket subscribes
    /// and Books5 what its messages carry: the same five-level book channel. The cross-margin
    /// balance answers to the subscription the client names PriceTriggerOrderResponse.
    /// </summary>
    public static class BitGetWebSocketChannel
    {
        public const string Trade = "trade";
        public const string Books5 = "books5";
        public const string Depth5 = Books5;
        public const string Account = "account";
        public const string AccountCrossed = "account-crossed";
        public const string PriceTriggerOrderResponse = AccountCrossed;
        public const string Order = "orders";
        public const string Position = "positions";
        public const string PriceTriggerOrder = "orders-algo";
        public const string StandardOrder = "orders-crossed";
    }
}
