// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library: the order event a
// price-level book is built from. The client names only the type.
using DxFeed.Graal.Net.Events;

namespace DxFeed.Graal.Net.Events.Market
{
    public class Order : IEventType
    {
    }
}
