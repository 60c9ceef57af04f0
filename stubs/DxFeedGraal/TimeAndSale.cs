// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library: one trade, with its time
// in milliseconds since the Unix epoch (UTC) and its price.
using DxFeed.Graal.Net.Events;

namespace DxFeed.Graal.Net.Events.Market
{
    public class TimeAndSale : IEventType
    {
        public long Time { get; set; }

        public double Price { get; set; }
    }
}
