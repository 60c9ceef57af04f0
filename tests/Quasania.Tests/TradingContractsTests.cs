/*
 * Tests pin down the trading code's contracts: order-book sorting, updating and truncation; signed
 * and rate-limited HTTP requests sent to a local HttpListener; cache expiry driven by an injected
 * clock; building a connection and its options from a stored row; and the common client's position
 * bookkeeping and live subscriptions. The network tests open a listener on a free loopback port,
 * send through RequestClient and then inspect what the listener received. The client tests use a
 * subclass whose socket methods only record their calls. The namespace at the end supplies a
 * minimal connection class and options class, so a stored provider code has something for Session
 * to create.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Okx;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.TestFeed;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    public class TradingContractsTests
    {
        [Fact]
        public void OrderBook_KeepsLevelsSortedAppliesChangesAndTruncatesToItsDepth()
        {
            // Levels = 2 is the depth TruncateBids cuts to. The bids go in out of price order so
            // the sorting shows.
            var book = new OrderBook { Levels = 2 };
            book.Insert(MarketDataType.Bid, 99, 1);
            book.Insert(MarketDataType.Bid, 101, 2);
            book.Insert(MarketDataType.Bid, 100, 3);
            book.Insert(MarketDataType.Ask, 103, 1);
            book.Insert(MarketDataType.Ask, 102, 5);

            // Best prices first on both sides.
            Assert.Equal(new[] { 101d, 100d, 99d }, book.Bids.Select(a => a.Key));
            Assert.Equal(new[] { 102d, 103d }, book.Asks.Select(a => a.Key));

            book.Update(MarketDataType.Bid, 100, 7);   // update
            book.Update(MarketDataType.Ask, 102, 0);   // delete
            book.Update(MarketDataType.Ask, 104, 2);   // insert
            Assert.Equal(7, book.Bids.Single(a => a.Key == 100).Value);
            // With 102 deleted and 104 added, the asks read 103, 104.
            Assert.Equal(new[] { 103d, 104d }, book.Asks.Select(a => a.Key));

            // Bids are 101, 100, 99 with a depth of 2, so the worst bid, 99, is the one dropped.
            book.TruncateBids();
            Assert.Equal(new[] { 101d, 100d }, book.Bids.Select(a => a.Key));

            // Levels no longer in a full-depth message are dropped.
            book.ClearOverflowAsks(new HashSet<double> { 104 });
            // The set stands for the prices in the latest message. 103 is not in it and goes,
            // leaving 104.
            Assert.Equal(new[] { 104d }, book.Asks.Select(a => a.Key));
        }

        [Fact]
        public async Task RequestClient_SignedRequestCarriesKeyTimestampReceiveWindowAndSignature()
        {
            using var listener = StartListener(out var prefix);
            // The listener starts waiting before the request is sent, so the request is accepted
            // as soon as it arrives.
            var received = listener.GetContextAsync();

            var client = new RequestClient();
            // The one-hour offset shifts the signed timestamp. `before` adds the same hour, so the
            // range check below works, allowing up to 60 s above it.
            client.SetTimestampOffset(TimeSpan.FromHours(1));
            client.SetReference("Referer", "quasania");
            var before = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds();
            var uri = new Uri(prefix + "v5/order/realtime?category=linear&symbol=BTCUSDT");
            // This is not awaited here: the request only finishes once the listener closes its
            // response below.
            var sending = client.SignedGetRequest(uri, "key-1", "secret-1", uri.Query, 5000);

            var context = await received;
            var headers = context.Request.Headers;
            context.Response.StatusCode = 200;
            context.Response.Close();
            using var response = await sending;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("key-1", headers["X-BAPI-API-KEY"]);
            Assert.Equal("5000", headers["X-BAPI-RECV-WINDOW"]);
            Assert.Equal("quasania", headers["Referer"]);
            var timestamp = long.Parse(headers["X-BAPI-TIMESTAMP"], CultureInfo.InvariantCulture);
            Assert.InRange(timestamp, before, before + 60_000);

            // The signature is recomputed as lowercase hex HMAC-SHA256, keyed with the secret,
            // over timestamp + key + receive window + query. The query here has no leading '?',
            // while the uri.Query passed in begins with one.
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-1"));
            var expected = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(
                timestamp + "key-1" + "5000" + "category=linear&symbol=BTCUSDT"))).ToLowerInvariant();
            Assert.Equal(expected, headers["X-BAPI-SIGN"]);
        }

        [Fact]
        public async Task RequestClient_WithRateLimitingStartsAtMostTenRequestsPerSecond()
        {
            using var listener = StartListener(out var prefix);
            // The server accepts exactly eleven requests and closes each response at once, so the
            // measured time is mostly the client's own waiting.
            var serving = Task.Run(async () =>
            {
                for (var i = 0; i < 11; i++)
                {
                    var context = await listener.GetContextAsync();
                    context.Response.Close();
                }
            });

            var client = new RequestClient();
            client.SetRateLimiting(true);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (var i = 0; i < 11; i++)
            {
                using var response = await client.GetRequest(new Uri(prefix + "tickers"));
            }
            watch.Stop();
            // Awaiting the server makes sure all eleven requests were accepted before the timing
            // is checked.
            await serving;

            // The eleventh request waits until the first leaves its one-second window.
            Assert.True(watch.Elapsed >= TimeSpan.FromMilliseconds(950), watch.Elapsed.ToString());
        }

        /// <summary>
        /// Binding a TcpListener to port 0 lets the OS choose a free port. It is released straight
        /// away so HttpListener can use that port number.
        /// </summary>
        private static HttpListener StartListener(out string prefix)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener prefixes must end with '/'.
            prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return listener;
        }

        [Fact]
        public void APICacheManager_ReturnsTheCachedAnswerUntilItsTimeRunsOut()
        {
            var now = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            // The cache reads the time through this delegate, so assigning `now` moves its clock
            // without any waiting.
            var cache = new APICacheManager(() => now);
            var answer = new List<string> { "BTCUSDT" };

            cache.Add(answer, "Instruments:uri", TimeSpan.FromSeconds(30));
            // At 29 s of a 30 s lifetime the entry is still live, and Get returns the very same
            // instance.
            now = now.AddSeconds(29);
            Assert.True(cache.Contains("Instruments:uri"));
            Assert.Same(answer, cache.Get<List<string>>("Instruments:uri"));

            // At exactly 30 s the entry counts as expired: Contains is false and Get returns null.
            now = now.AddSeconds(1);
            Assert.False(cache.Contains("Instruments:uri"));
            Assert.Null(cache.Get<List<string>>("Instruments:uri"));
        }

        [Fact]
        public void Session_CreatesTheProvidersConnectionWithItsStoredOptions()
        {
            // Options are stored as name/value strings. "Unknown" matches no property on the
            // options class, and creation must still succeed.
            var row = new Connection
            {
                Id = 7,
                Name = "Feed main",
                DataProviderId = 40,
                DataProvider = new DataProvider { Id = 40, Code = "TestFeed", Name = "Test feed" },
                Options =
                {
                    new ConnectionOption { Name = "APIKey", Value = "key-7" },
                    new ConnectionOption { Name = "IsDemo", Value = "True" },
                    new ConnectionOption { Name = "Depth", Value = "25" },
                    new ConnectionOption { Name = "Unknown", Value = "x" }
                }
            };

            var connection = Session.CreateConnection(row);

            Assert.IsType<TestFeed>(connection);
            Assert.Equal(7, connection.Id);
            Assert.Equal("Feed main", connection.Name);
            // The connection's DataProvider holds the provider's Name, not its Code.
            Assert.Equal("Test feed", connection.DataProvider);
            var options = Assert.IsType<TestFeedConnectionOptions>(connection.Options);
            Assert.Equal("key-7", options.APIKey);
            Assert.True(options.IsDemo);
            // Depth has a private setter yet still receives 25, and the string "True" became a
            // bool, so values are converted and set even through non-public setters.
            Assert.Equal(25, options.Depth);

            // A data provider without a connection class gives no connection.
            row.DataProvider = new DataProvider { Code = "Bybit", Name = "Bybit" };
            // A code with no matching connection class yields null rather than an exception.
            Assert.Null(Session.CreateConnection(row));
        }

        [Fact]
        public void CommonClient_KeepsTheReportedPositionsInTheSubAccountsTheAccountTabLists()
        {
            var client = ClientsWithoutWpf.Create<OfflineClient>();
            client.SubAccounts = new Dictionary<string, SubAccount>
            {
                { "Spot", new SubAccount { Name = "Spot" } },
                { "Futures", new SubAccount { Name = "Futures" } }
            };
            // This local helper builds a FUTURE position and reports it through the client,
            // returning it so identity can be checked.
            Position Report(string symbol, double quantity, string subAccount = null)
            {
                var position = new Position { Instrument = new Instrument { Symbol = symbol, Type = "FUTURE" }, Quantity = quantity, SubAccount = subAccount };
                client.Report(position);
                return position;
            }

            Report("BTCUSDT", 2, "Futures");
            // No sub-account is given, yet this position replaces the one already held under
            // Futures for the same symbol.
            var again = Report("BTCUSDT", 3);
            // A symbol no sub-account holds, reported without a sub-account, lands in Spot.
            var eth = Report("ETHUSDT", 1);

            // The Account tab lists the sub-accounts' positions (TradingViewModel.RefreshAccount).
            Assert.Same(again, client.SubAccounts["Futures"].GetPosition("BTCUSDT"));
            Assert.Same(eth, client.SubAccounts["Spot"].GetPosition("ETHUSDT"));
            // Two, not three: the second BTCUSDT report replaced the first instead of adding to
            // it.
            Assert.Equal(2, client.SubAccounts.Values.SelectMany(s => s.Positions).Count());

            // A zero quantity removes the symbol's position, leaving only ETHUSDT.
            Report("BTCUSDT", 0);
            Assert.Equal(new[] { eth }, client.SubAccounts.Values.SelectMany(s => s.Positions));
        }

        [Fact]
        public void CommonClient_SubscribesAndPricesAStoredTypeOtherThanSpotOrFuture()
        {
            // The non-WPF log is set up before the client is created, since subscribing may log.
            ClientsWithoutWpf.UseLogWithoutWpf();
            var client = ClientsWithoutWpf.Create<OfflineClient>();
            var stock = new Instrument { Symbol = "AAPL", Type = "STOCK", Exchange = "SMART" };
            var request = new LiveDataRequest { Instrument = stock };
            Action<string, IEnumerable<ICandle>> first = (symbol, candles) => { };
            Action<string, IEnumerable<ICandle>> second = (symbol, candles) => { };

            client.SubscribeToLive(request, first);
            // A second callback on the same instrument adds no socket: Opened still lists AAPL
            // once.
            client.SubscribeToLive(request, second);
            Assert.Equal(new[] { "AAPL" }, client.Opened);

            // The socket stays open while any callback remains and closes once the last one is
            // removed.
            client.UnSubscribeFromLive(request, first);
            Assert.Empty(client.Closed);
            client.UnSubscribeFromLive(request, second);
            Assert.Single(client.Closed);

            client.SetLastPrice(stock, 187.5);
            Assert.Equal(187.5, client.GetLastPrice(stock));
            // A stop-market order is priced from the stored last price.
            Assert.Equal(187.5, client.GetOrderPrice(new Order { Instrument = stock, OrderType = OrderType.StopMarket }));
            // Prices are kept per symbol and type, so the same symbol as FUTURE has no price and
            // gives 0.
            Assert.Equal(0, client.GetLastPrice(new Instrument { Symbol = "AAPL", Type = "FUTURE" }));
        }

        /// <summary>An exchange client whose sockets are only recorded (made without its constructor).</summary>
        private sealed class OfflineClient : OkxClient
        {
            /// <summary>
            /// These lists are created on first use rather than in an initializer, because an
            /// object made without its constructor also skips field initializers.
            /// </summary>
            private List<string> _opened;
            private List<Guid> _closed;

            public List<string> Opened => _opened ??= new List<string>();

            public List<Guid> Closed => _closed ??= new List<Guid>();

            public void Report(Position position)
            {
                // The client passes itself as sender, as it would for a position update pushed by
                // the exchange.
                KeepReportedPosition(this, new PositionChangedResponse { Position = position });
            }

            /// <summary>
            /// Left empty so no real socket client is ever made.
            /// </summary>
            protected override void CreateWebSocketClient()
            {
            }

            /// <summary>
            /// Records the symbol and returns a fresh Guid. That Guid is the handle later given to
            /// CloseWebSocketInstance.
            /// </summary>
            protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
            {
                Opened.Add(instrument.Symbol);
                return Guid.NewGuid();
            }

            protected override void CloseWebSocketInstance(Guid guid)
            {
                Closed.Add(guid);
            }
        }

        /// <summary>
        /// The JsonProperty names become the query-string keys.
        /// </summary>
        private class KlineRequest : IRequest
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            [JsonProperty("interval")]
            public string Interval { get; set; }

            /// <summary>
            /// Nullable so it can stay unset; an unset value is left out of the query.
            /// </summary>
            [JsonProperty("limit")]
            public int? Limit { get; set; }
        }

        [Fact]
        public void BaseEndpoints_BuildsTheQueryStringFromARequest()
        {
            var query = BaseEndpoints.GenerateQueryStringFromData(new KlineRequest { Symbol = "BTC USDT", Interval = "1m" });

            // Null members are left out and values are URL-encoded.
            Assert.Equal("symbol=BTC+USDT&interval=1m", query);
            // Assert.Throws requires the exact type, so a null request must throw Exception
            // itself, not a subclass.
            Assert.Throws<Exception>(() => BaseEndpoints.GenerateQueryStringFromData(null));
        }
    }
}

namespace Quasania.Core.DataProviders.TestFeed
{
    /// <summary>
    /// Connects successfully at once and has no instrument manager; it only gives Session a class
    /// to create.
    /// </summary>
    public class TestFeed : ConnectionBase
    {
        public override Task<bool> Connect() => Task.FromResult(true);

        public override IInstrumentManager CreateInstrumentManager() => null;
    }

    public class TestFeedConnectionOptions : ConnectionOptionsBase
    {
        public string APIKey { get; set; }

        public bool IsDemo { get; set; }

        /// <summary>
        /// The private setter checks that stored options reach non-public setters too.
        /// </summary>
        public int Depth { get; private set; }
    }
}
