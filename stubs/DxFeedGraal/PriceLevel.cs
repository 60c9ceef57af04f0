// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library: one level of a
// price-level book.
namespace DxFeed.Graal.Net.Events.Market
{
    public class PriceLevel
    {
        public double Price { get; set; }

        public double Size { get; set; }
    }
}
