// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library: the order sources the
// client chooses a depth book from, by name.
namespace DxFeed.Graal.Net.Events.Market
{
    public sealed class OrderSource
    {
        public static readonly OrderSource DEFAULT = new();
        public static readonly OrderSource GLBX = new();
        public static readonly OrderSource NTV = new();
        public static readonly OrderSource AGGREGATE_ASK = new();

        private OrderSource()
        {
        }
    }
}
