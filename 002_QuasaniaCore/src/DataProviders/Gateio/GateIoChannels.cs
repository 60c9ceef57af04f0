namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Names of Gate's websocket channels the client subscribes to by name.</summary>
    public static class GateIoChannels
    {
        public const string spot_order_book_update = "spot.order_book_update";
    }
}
