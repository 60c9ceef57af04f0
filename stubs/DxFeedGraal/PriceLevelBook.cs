// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library. The book subscribes its
// symbol's order events on the feed; with no server behind the feed, its listener is never called.
using System;
using System.Collections.Generic;
using DxFeed.Graal.Net.Api;

namespace DxFeed.Graal.Net.Events.Market
{
    public sealed class PriceLevelBook<TE> : IDisposable where TE : IEventType
    {
        private readonly Builder _settings;
        private readonly DXFeedSubscription _subscription;

        private PriceLevelBook(Builder settings)
        {
            _settings = settings;
            _subscription = settings.Feed.CreateSubscription(typeof(TE));
            _subscription.AddSymbols(settings.Symbol);
        }

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public void Dispose()
        {
            _subscription.Close();
        }

        public sealed class Builder
        {
            internal DXFeed Feed { get; private set; } = null!;
            internal string Symbol { get; private set; } = "";
            internal int DepthLimit { get; private set; }
            internal OrderSource Source { get; private set; } = OrderSource.DEFAULT;
            /// <summary>Gets the bids (highest first) and asks (lowest first) after each change.</summary>
            internal Action<List<PriceLevel>, List<PriceLevel>> Listener { get; private set; } = (_, _) => { };

            public Builder WithFeed(DXFeed feed)
            {
                Feed = feed;
                return this;
            }

            public Builder WithSymbol(string symbol)
            {
                Symbol = symbol;
                return this;
            }

            public Builder WithDepthLimit(int depthLimit)
            {
                DepthLimit = depthLimit;
                return this;
            }

            public Builder WithSource(OrderSource source)
            {
                Source = source;
                return this;
            }

            public Builder WithListener(Action<List<PriceLevel>, List<PriceLevel>> listener)
            {
                Listener = listener;
                return this;
            }

            public PriceLevelBook<TE> Build()
            {
                if (Feed == null)
                    throw new InvalidOperationException("A price-level book needs a feed.");
                return new PriceLevelBook<TE>(this);
            }
        }
    }
}
