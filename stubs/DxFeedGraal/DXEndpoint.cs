// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library. The feed's server can't be
// had here: Connect keeps the address and connects to nothing, so the feed delivers no events.
using System;

namespace DxFeed.Graal.Net.Api
{
    public sealed class DXEndpoint : IDisposable
    {
        private readonly DXFeed _feed = new();

        /// <summary>The address given to Connect; null until then and after Disconnect.</summary>
        private string? _address;

        private DXEndpoint()
        {
        }

        public static DXEndpoint Create()
        {
            return new DXEndpoint();
        }

        public DXEndpoint Connect(string address)
        {
            _address = address;
            return this;
        }

        public DXFeed GetFeed()
        {
            return _feed;
        }

        public void Disconnect()
        {
            _address = null;
        }

        public void Dispose()
        {
            Disconnect();
            _feed.CloseSubscriptions();
        }
    }
}
