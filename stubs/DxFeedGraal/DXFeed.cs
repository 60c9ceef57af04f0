// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its callers in Quasania.Core (DxFeedClient, through the price-level book), not from the
// library. It makes subscriptions and keeps them until its endpoint is disposed; no events arrive.
using System;
using System.Collections.Generic;

namespace DxFeed.Graal.Net.Api
{
    public sealed class DXFeed
    {
        private readonly List<DXFeedSubscription> _subscriptions = new();

        public DXFeedSubscription CreateSubscription(params Type[] eventTypes)
        {
            var subscription = new DXFeedSubscription(eventTypes);
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription;
        }

        internal void CloseSubscriptions()
        {
            lock (_subscriptions)
            {
                foreach (var subscription in _subscriptions)
                    subscription.Close();
                _subscriptions.Clear();
            }
        }
    }
}
