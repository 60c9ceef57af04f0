// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library: the events a subscription
// hands to its listeners.
namespace DxFeed.Graal.Net.Events
{
    public interface IEventType
    {
    }
}
