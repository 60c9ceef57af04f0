/*
 * Balance, Positions and Orders hold the same texts as the user subscriptions in
 * CryptocomWebSocketCommands, so a change to one of these names has to be made in both classes.
 */
namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    /// <summary>
    /// Channel names of the exchange's subscription messages.
    /// </summary>
    public static class ReturnEventType
    {
        public const string Trade = "trade";
        public const string Book = "book";
        public const string BookUpdate = "book.update";
        public const string Balance = "user.balance";
        public const string Positions = "user.position_balance";
        public const string Orders = "user.order";
    }
}
