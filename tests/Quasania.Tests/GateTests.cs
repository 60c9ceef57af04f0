/*
 * Each test makes a GateIoClient without running its constructor, sets the private fields the
 * tested path reads, and checks either the HTTP requests it sends or the order and book state its
 * handlers change. NewClient puts a RequestClient over FakeExchange into the client before
 * Configure gives it the key and secret. FakeExchange records every request with its body and
 * answers with JSON that the test chooses for each request. Websocket handlers are private, so
 * OnMessage calls them by reflection, and SetField first fills any fields those handlers read,
 * because on an uninitialized object every field is null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Websockets;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Tests
{
    /// <summary>
    /// Gate: the requests the client builds (address, query, signature), the exchange's answers
    /// read into candles, instruments and tickers, and websocket messages handed to the client's
    /// handlers. The client holds WPF trading options, so it is made without its constructor and
    /// given a request client whose answers the test writes; Configure joins it as the connection
    /// does.
    /// </summary>
    public class GateTests
    {
        /// <summary>
        /// Configure gets the same Secret that Sign uses as its HMAC key, so the expected
        /// signatures only match while both share this constant.
        /// </summary>
        private const string Key = "gate-key";
        private const string Secret = "gate-secret";

        [Fact]
        public async Task SignedRequests_CarryKeyTimestampAndTheHmacOfMethodPathQueryBodyHashAndTime()
        {
            // The answer depends on the HTTP method, so the balance GET and the order POST each
            // get their own JSON whatever order they are sent in.
            var exchange = new FakeExchange(request => request.Method == HttpMethod.Get
                ? "{\"currency\":\"USDT\",\"available\":\"12.5\",\"total\":\"20\"}"
                : "{\"id\":77,\"contract\":\"BTC_USDT\",\"size\":-3,\"price\":\"30000\",\"status\":\"open\",\"create_time\":1700000000.5,\"text\":\"t-abc\"}");
            var client = NewClient(exchange);

            var balance = await client.GetFuturesBalanceInformation();

            Assert.Equal("USDT", balance.currency);
            Assert.Equal(12.5, balance.available);
            // Requests[0] is the balance GET because it is the first call the test makes.
            var (get, _) = exchange.Requests[0];
            Assert.Equal("https://api.gateio.ws/api/v4/futures/usdt/accounts", get.RequestUri.ToString());
            Assert.Equal(Key, get.Headers.GetValues("KEY").Single());
            // The timestamp is read back from the header, not predicted, because the client picks
            // it; Sign then hashes an empty query and the empty body, since this GET has neither.
            var getTime = get.Headers.GetValues("Timestamp").Single();
            Assert.Equal(Sign("GET", "/api/v4/futures/usdt/accounts", "", "", getTime), get.Headers.GetValues("SIGN").Single());

            var order = await client.CreateFutureOrders(new CreateFutureOrderRequest
            {
                Contract = "BTC_USDT",
                Size = -3,
                Price = 30000,
                TimeInForce = GateIoTimeInForce.GTC,
                Text = "t-abc"
            });

            Assert.Equal(77, order.Id);
            Assert.Equal(-3, order.Size);
            Assert.Equal(30000, order.Price);
            Assert.Equal(FutureOrderStatus.Open, order.Status);
            // The .5 fraction in create_time must come back as 500 milliseconds with a UTC kind.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, 500, DateTimeKind.Utc), order.CreateTime);
            // The order goes to the settle currency of its contract, and the body is signed.
            var (post, body) = exchange.Requests[1];
            Assert.Equal(HttpMethod.Post, post.Method);
            Assert.Equal("https://api.gateio.ws/api/v4/futures/usdt/orders", post.RequestUri.ToString());
            Assert.Contains("\"contract\":\"BTC_USDT\"", body);
            // The trailing comma shows the size is written as a bare number, -3 and not a longer
            // number that starts with it, while the price is written as a quoted string.
            Assert.Contains("\"size\":-3,", body);
            Assert.Contains("\"price\":\"30000\"", body);
            Assert.Contains("\"tif\":\"gtc\"", body);
            var postTime = post.Headers.GetValues("Timestamp").Single();
            // The POST signature covers the recorded body, so any change to how the body is
            // serialized after signing would break this check.
            Assert.Equal(Sign("POST", "/api/v4/futures/usdt/orders", "", body, postTime), post.Headers.GetValues("SIGN").Single());
        }

        [Fact]
        public async Task HistoricalData_AsksTheRangeInWindowsWithoutLimitAndReadsSpotRowsAndFuturesCandles()
        {
            // Every path that contains /spot/ gets the same two rows, so both windows of the spot
            // request receive duplicate data; every other path gets one futures candle object.
            var exchange = new FakeExchange(request => request.RequestUri.AbsolutePath.Contains("/spot/")
                ? "[[\"1700000000\",\"1000.5\",\"101\",\"105\",\"99\",\"100\",\"10\",\"true\"],[\"1700003600\",\"20\",\"102\",\"103\",\"100\",\"101\",\"0.2\",\"true\"]]"
                : "[{\"t\":1700000000,\"v\":42,\"o\":\"1.5\",\"h\":\"2\",\"l\":\"1\",\"c\":\"1.75\",\"sum\":\"70\"}]");
            var client = NewClient(exchange);
            var start = new DateTime(2023, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // 1500 hourly candles are more than one answer holds (1000).
            var spot = new DataSeriesParams
            {
                Instrument = new Instrument { Symbol = "BTC_USDT", Type = "SPOT" },
                DataSeriesType = DataSeriesType.TimeFrame,
                DataSeriesValue = 60,
                SelectedType = "SPOT"
            };
            // The range is 1500 hourly candles, which with 1000 per answer needs two requests.
            var spotCandles = (HistoricalDataResponse)await client.GetHistoricalData(client.GetHistoricalDataRequest(spot, start, start.AddHours(1500)));

            Assert.True(spotCandles.IsSucceed);
            Assert.Equal(2, exchange.Requests.Count);
            var first = Query(exchange.Requests[0].Request);
            var second = Query(exchange.Requests[1].Request);
            Assert.Equal("/api/v4/spot/candlesticks", exchange.Requests[0].Request.RequestUri.AbsolutePath);
            Assert.Equal("BTC_USDT", first["currency_pair"]);
            Assert.Equal("1h", first["interval"]);
            // The first window runs from the start in Unix seconds up to 3,600,000 s (1000 hours)
            // later; the second begins one second after that, so the boundary second is requested
            // only once, and it ends at the range end 1500 hours after the start.
            Assert.Equal("1672531200", first["from"]);
            Assert.Equal("1676131200", first["to"]);
            Assert.Equal("1676131201", second["from"]);
            Assert.Equal("1677931200", second["to"]);
            // ParseQueryString gives null for an absent key, so this confirms that no limit is
            // sent with from and to.
            Assert.Null(first["limit"]);
            // No KEY header means the public candle request is not signed.
            Assert.False(exchange.Requests[0].Request.Headers.Contains("KEY"));
            // Both windows answered the same rows: each candle is kept once, oldest first, from
            // [time, quote volume, close, high, low, open, base volume, closed].
            Assert.Equal(2, spotCandles.Candles.Count);
            var candle = spotCandles.Candles[0];
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), candle.Time);
            // From the first row, 1000.5 (quote volume) is not used; close 101, high 105, low 99
            // and open 100 come from fields 2 to 5, and the volume is the base volume 10.
            Assert.Equal((100d, 105d, 99d, 101d, 10d), (candle.Open, candle.High, candle.Low, candle.Close, candle.Volume));

            var future = new DataSeriesParams
            {
                Instrument = new Instrument { Symbol = "BTC_USDT", Type = "FUTURE" },
                DataSeriesType = DataSeriesType.TimeFrame,
                DataSeriesValue = 5,
                SelectedType = "FUTURE"
            };
            // Two hours of 5-minute candles fit in one window, so this adds just one request, at
            // index 2.
            var futureCandles = (HistoricalDataResponse)await client.GetHistoricalData(client.GetHistoricalDataRequest(future, start, start.AddHours(2)));

            var futuresRequest = exchange.Requests[2].Request;
            Assert.Equal("/api/v4/futures/usdt/candlesticks", futuresRequest.RequestUri.AbsolutePath);
            Assert.Equal("BTC_USDT", Query(futuresRequest)["contract"]);
            Assert.Equal("5m", Query(futuresRequest)["interval"]);
            var futureCandle = Assert.Single(futureCandles.Candles);
            // The volume is v (42), not sum (70).
            Assert.Equal((1.5d, 2d, 1d, 1.75d, 42d), (futureCandle.Open, futureCandle.High, futureCandle.Low, futureCandle.Close, futureCandle.Volume));
        }

        [Fact]
        public async Task InstrumentsAndTickers_ReadSpotPairsAndUsdtContractsUnderTheMarketTypesTheManagerMatches()
        {
            // Answers are looked up by path, so any request to a path not listed here throws
            // inside the handler.
            var answers = new Dictionary<string, string>
            {
                ["/api/v4/spot/currency_pairs"] = "[{\"id\":\"ETH_USDT\",\"base\":\"ETH\",\"quote\":\"USDT\",\"min_base_amount\":\"0.001\",\"min_quote_amount\":\"1\",\"precision\":2,\"amount_precision\":4,\"trade_status\":\"tradable\"}]",
                ["/api/v4/futures/usdt/contracts"] = "[{\"name\":\"BTC_USDT\",\"order_price_round\":\"0.1\",\"order_size_min\":1,\"leverage_max\":\"125\"}]",
                ["/api/v4/spot/tickers"] = "[{\"currency_pair\":\"ETH_USDT\",\"last\":\"2000.5\",\"quote_volume\":\"123456.7\"}]",
                ["/api/v4/futures/usdt/tickers"] = "[{\"contract\":\"BTC_USDT\",\"last\":\"30000.1\",\"volume_24h\":\"999\"}]"
            };
            var client = NewClient(new FakeExchange(request => answers[request.RequestUri.AbsolutePath]));

            var instruments = Assert.IsType<GateIoInstrumentsResponse>(await client.GetInstruments(null)).Instruments;
            var tickers = Assert.IsType<GateIoInstrumentTickersResponse>(await client.GetTickers(null)).InstrumentTickers;

            Assert.Equal(2, instruments.Count);
            var pair = instruments[0];
            Assert.Equal(("ETH_USDT", "ETH", "USDT", GateIoMarketType.Spot), (pair.Symbol, pair.BaseAsset, pair.QuoteAsset, pair.Type));
            // The spot tick size 0.01 comes from precision 2, the minimum lot from min_base_amount
            // and the notional from min_quote_amount. TupleTolerance allows for 10^-2 not being
            // exact in binary.
            Assert.Equal((0.01, 0.001, 1d), (pair.TickSize, pair.MinLotSize, pair.Notional), new TupleTolerance());
            var contract = instruments[1];
            // The contract JSON has only a name, so BTC and USDT can come only from the two halves
            // of BTC_USDT.
            Assert.Equal(("BTC_USDT", "BTC", "USDT", GateIoMarketType.Futures), (contract.Symbol, contract.BaseAsset, contract.QuoteAsset, contract.Type));
            // The futures tick comes from order_price_round, the minimum lot from order_size_min,
            // and the notional stays 0 because the contract has no minimum amount.
            Assert.Equal((0.1, 1d, 0d), (contract.TickSize, contract.MinLotSize, contract.Notional), new TupleTolerance());

            // Each ticker matches its instrument by symbol and market type.
            foreach (var instrument in instruments)
            {
                // Each match needs both symbol and market type, so a spot pair and a contract with
                // the same symbol could not be mistaken for each other.
                Assert.Single(tickers, a => a.Symbol == instrument.Symbol && a.MarketType == instrument.Type);
            }
            Assert.Equal((2000.5, 123456.7), (tickers[0].LastPrice, tickers[0].Volume));
            Assert.Equal((30000.1, 999d), (tickers[1].LastPrice, tickers[1].Volume));
        }

        [Fact]
        public void WebSocketMessages_UpdateTheOrderOfTheirClientTextAndTheSpotBook()
        {
            // Only the order collection and the status callback are set, because those are the
            // only things the order handlers need here.
            var client = (GateIoClient)RuntimeHelpers.GetUninitializedObject(typeof(GateIoClient));
            var order = new Order { Guid = "t-abc", OrderType = OrderType.Limit, OrderAction = OrderAction.Buy, Quantity = 2 };
            // The collection is keyed by Guid, which the handler matches against the message's
            // text field.
            SetField(client, typeof(CommonClient), "_orderCollection", new Dictionary<string, Order> { [order.Guid] = order });
            var changed = new List<Order>();
            // Each status change the handler reports is recorded, so the count below shows how
            // many messages raised one.
            client.OrderStatusChanged = (sender, response) => changed.Add(((OrderStatusChangedResponse)response).Order);

            // A spot.orders message as the socket client reads it.
            OnMessage(client, "OnSpotOrdersUpdate", OrderMessage("open"));
            // finish_as "open" gives Submitted; the amount 1.5 replaces the quantity 2, price
            // becomes the limit price, and the string id 12345 becomes RealId.
            Assert.Equal(OrderState.Submitted, order.OrderState);
            Assert.Equal(1.5, order.Quantity);
            Assert.Equal(10001, order.LimitPrice);
            Assert.Equal(12345, order.RealId);
            Assert.Null(order.OrderFillDate);

            // The same message with finish_as "filled" sets the fill date from update_time and the
            // fill price from avg_deal_price.
            OnMessage(client, "OnSpotOrdersUpdate", OrderMessage("filled"));
            Assert.Equal(OrderState.Filled, order.OrderState);
            Assert.Equal(new DateTime(2020, 11, 12, 10, 5, 6), order.OrderFillDate);
            Assert.Equal(10000.5, order.FillPrice);
            Assert.Equal(2, changed.Count);

            // A filled futures.orders entry takes the fill price it reports.
            order.Guid = "t-fut";
            // The collection is built again under the new Guid, because lookup goes by key and not
            // by the order object.
            SetField(client, typeof(CommonClient), "_orderCollection", new Dictionary<string, Order> { [order.Guid] = order });
            OnMessage(client, "OnFuturesOrdersUpdate", JsonConvert.DeserializeObject<GateIoWebSocketResponse<List<FutureOrderResponse>>>(
                "{\"channel\":\"futures.orders\",\"event\":\"update\",\"result\":[{\"id\":7,\"text\":\"t-fut\",\"size\":2,\"fill_price\":30000.5,\"status\":\"finished\",\"finish_as\":\"filled\",\"finish_time\":1605175506}]}"));
            Assert.Equal(OrderState.Filled, order.OrderState);
            Assert.Equal(30000.5, order.FillPrice);

            // A spot.order_book message goes to the pair's depth callbacks as a new book.
            var books = new List<OrderBookResult>();
            // amt starts as an empty dictionary, and the depth lock and callback map are set too,
            // because the book handler reads them and they would otherwise be null.
            SetField(client, typeof(GateIoClient), "amt", new ConcurrentDictionary<string, OrderBook>());
            SetField(client, typeof(CommonClient), "_depthLock", new object());
            // The callback list is keyed by the symbol that the message carries in its s field.
            SetField(client, typeof(CommonClient), "_depthSpotCallbacks", new ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>
            {
                ["BTC_USDT"] = new List<Action<string, OrderBookResult, int?>> { (symbol, book, limit) => books.Add(book) }
            });
            OnMessage(client, "HandleDepthRawSpotSnapshot", JsonConvert.DeserializeObject<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>>(
                "{\"time\":1606295412,\"channel\":\"spot.order_book\",\"event\":\"update\",\"result\":{\"t\":1606295412123,\"lastUpdateId\":48791820,\"s\":\"BTC_USDT\"," +
                "\"bids\":[[\"100.5\",\"2\"],[\"101\",\"1\"]],\"asks\":[[\"102\",\"3\"],[\"101.5\",\"4\"]]}}"));

            var result = Assert.Single(books);
            Assert.True(result.IsNewBook);
            // Bids come out sorted from the highest price and asks from the lowest, even though
            // the message listed both in the opposite order.
            Assert.Equal(new[] { (101d, 1d), (100.5, 2d) }, result.Snapshot.Bids.Select(a => (a.Key, a.Value)));
            Assert.Equal(new[] { (101.5, 4d), (102d, 3d) }, result.Snapshot.Asks.Select(a => (a.Key, a.Value)));
        }

        [Fact]
        public async Task FuturesStreams_OpenTheSettleCurrencyStreamAndSubscribeTheChannelsTheRouterReads()
        {
            // RecordingSockets stands in for the socket client, so connecting only records the
            // address and subscribing only records the channel.
            var sockets = new RecordingSockets();
            var client = NewClient(new FakeExchange(request => "{}"));
            SetField(client, typeof(GateIoClient), "_disposableWebSocketClient", sockets);

            var depth = (DepthDataRequest)client.GetDepthDataRequest(new DataSeriesParams { Instrument = new Instrument { Symbol = "BTC_USDT", Type = "FUTURE" } });
            // The depth stream opens while test mode is still off, so the first address recorded
            // is the live USDT stream.
            sockets.ConnectToDepthWebSocket(null, depth.MarketType, depth.Symbol, client.IsTestMode, depth.Levels);
            // Demo, as the connection configures it, opens the private stream on the testnet.
            client.Configure(new ClientConfiguration { ApiKey = Key, SecretKey = Secret, IsTestMode = true });
            await client.ConnectToFuturesUserDataWebSocket();

            Assert.Equal(new[] { "wss://api.gateio.ws/ws/v4/usdt", "wss://ws-testnet.gate.io/v4/ws/futures/usdt" }, sockets.Addresses);
            // The depth channel comes first, then the four private channels that the user-data
            // connection subscribes to, in that order.
            Assert.Equal(new[] { "futures.order_book_update", "futures.orders", "futures.usertrades", "futures.positions", "futures.autoorders" }, sockets.Channels);
        }

        [Fact]
        public async Task Leverage_ReadAfterAChangeIsTheLeverageSet()
        {
            // Every request gets the same position JSON, so the leverage read back is its "10"
            // string parsed as a number.
            var exchange = new FakeExchange(request => "{\"contract\":\"BTC_USDT\",\"size\":0,\"leverage\":\"10\",\"cross_leverage_limit\":\"0\"}");
            var client = NewClient(exchange);
            var contract = new Instrument { Symbol = "BTC_USDT", Type = "FUTURE" };

            Assert.True(await client.ChangeInitialLeverage(contract, 10));
            Assert.Equal(10, await client.GetLeverage(contract));

            var (change, _) = exchange.Requests[0];
            Assert.Equal(HttpMethod.Post, change.Method);
            // The change is a POST whose leverage and cross_leverage_limit are both sent in the
            // query string, not in a body.
            Assert.Equal("https://api.gateio.ws/api/v4/futures/usdt/positions/BTC_USDT/leverage?leverage=10&cross_leverage_limit=0", change.RequestUri.ToString());
            // Reading the leverage is the second request, sent to the position's own path.
            Assert.Equal("https://api.gateio.ws/api/v4/futures/usdt/positions/BTC_USDT", exchange.Requests[1].Request.RequestUri.ToString());
        }

        #region Helpers

        private static GateIoWebSocketResponse<List<SpotOrderResponse>> OrderMessage(string finishAs)
        {
            // Only finish_as changes between calls, so one message can drive both the open state
            // and the filled state.
            return JsonConvert.DeserializeObject<GateIoWebSocketResponse<List<SpotOrderResponse>>>(
                "{\"time\":1605175506,\"channel\":\"spot.orders\",\"event\":\"update\",\"result\":[{\"id\":\"12345\",\"text\":\"t-abc\"," +
                "\"update_time\":\"1605175506\",\"currency_pair\":\"BTC_USDT\",\"amount\":\"1.5\",\"price\":\"10001\",\"avg_deal_price\":\"10000.5\",\"finish_as\":\"" + finishAs + "\"}]}");
        }

        /// <summary>A client joined as the connection does, its REST answers written by the test.</summary>
        private static GateIoClient NewClient(FakeExchange exchange)
        {
            // GetUninitializedObject skips the constructor, so the client's WPF options are never
            // created and all its fields start at their defaults.
            var client = (GateIoClient)RuntimeHelpers.GetUninitializedObject(typeof(GateIoClient));
            SetField(client, typeof(CommonClient), "_requestClient", new RequestClient(new HttpClient(exchange)));
            client.Configure(new ClientConfiguration { ApiKey = Key, SecretKey = Secret });
            return client;
        }

        private static void SetField(object target, Type type, string name, object value)
        {
            // GetField does not see private fields of a base class through a derived type, so
            // callers pass the declaring type; a wrong name makes GetField return null, and
            // SetValue then throws.
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>Hands a websocket message to the client's handler of its channel.</summary>
        private static void OnMessage(GateIoClient client, string handler, object message)
        {
            // Invoke wraps any exception the handler throws in a TargetInvocationException.
            typeof(GateIoClient).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(client, new[] { message });
        }

        /// <summary>Gate's signature, from its API documentation.</summary>
        private static string Sign(string method, string path, string query, string body, string timestamp)
        {
            // The body hash is lower-case hex of SHA-512, so an empty body still adds the hash of
            // the empty string.
            var bodyHash = Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes(body))).ToLowerInvariant();
            // The five parts are joined by newlines in a fixed order: method, path, query, body
            // hash, timestamp.
            var text = $"{method}\n{path}\n{query}\n{bodyHash}\n{timestamp}";
            return Convert.ToHexString(HMACSHA512.HashData(Encoding.UTF8.GetBytes(Secret), Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private static System.Collections.Specialized.NameValueCollection Query(HttpRequestMessage request)
        {
            return HttpUtility.ParseQueryString(request.RequestUri.Query);
        }

        private sealed class TupleTolerance : IEqualityComparer<(double, double, double)>
        {
            public bool Equals((double, double, double) a, (double, double, double) b)
            {
                // Each element may differ by less than 1e-12.
                return Math.Abs(a.Item1 - b.Item1) < 1e-12 && Math.Abs(a.Item2 - b.Item2) < 1e-12 && Math.Abs(a.Item3 - b.Item3) < 1e-12;
            }

            /// <summary>
            /// A constant hash makes every comparison fall through to Equals.
            /// </summary>
            public int GetHashCode((double, double, double) obj) => 0;
        }

        /// <summary>The client's socket client with its sockets only recorded: addresses and channels.</summary>
        private sealed class RecordingSockets : DisposableGateIoWebSocketClient
        {
            public RecordingSockets() : base(null, Secret, Key)
            {
            }

            public List<string> Addresses { get; } = new List<string>();

            public List<string> Channels { get; } = new List<string>();

            /// <summary>
            /// No connection is opened; a new Guid is returned in place of a socket id.
            /// </summary>
            protected override Guid TryConnect(Uri uri, UserDataWebSocketMessages userDataWebSocketMessages)
            {
                Addresses.Add(uri.AbsoluteUri);
                return Guid.NewGuid();
            }

            public override void Subscribe(Guid websocketId, string channelName, List<string> @params, bool isLegacy = false, bool isAuthenticated = false)
            {
                Channels.Add(channelName);
            }
        }

        /// <summary>Records each request with its body and answers it with the JSON the test gives.</summary>
        private sealed class FakeExchange : HttpMessageHandler
        {
            private readonly Func<HttpRequestMessage, string> _answer;

            public FakeExchange(Func<HttpRequestMessage, string> answer)
            {
                _answer = answer;
            }

            public List<(HttpRequestMessage Request, string Body)> Requests { get; } = new List<(HttpRequestMessage, string)>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                // GET requests have no content, so their recorded body is the empty string that
                // the signature check hashes.
                var body = request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
                Requests.Add((request, body));
                // RequestMessage is set on the response, so the response links back to the request
                // it answers.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_answer(request)), RequestMessage = request };
            }
        }

        #endregion
    }
}
