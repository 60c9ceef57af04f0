/*
 * Tests the exchange client's request building, signing, answer parsing and push handling without
 * starting WPF. Most tests build the client from an uninitialized object and either call Configure
 * on it, which gives it keys and a request processor, or let ClientsWithoutWpf fill its
 * collections and locks. Requests are caught in two ways: RecordingHandler records them in memory
 * and answers each with fixed JSON, while StartListener opens a loopback HTTP listener so a signed
 * request travels over a real socket. Private fields and handlers are reached by reflection on
 * their names, so renaming them breaks these tests when they run, not when they build. Hmac
 * rebuilds the expected signatures from the Secret constant.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.WebSockets;
using Quasania.Core.DataProviders.Cryptocom;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Websockets;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Instrument = Quasania.Model.Model.Instrument;
using CryptocomPosition = Quasania.Core.DataProviders.Cryptocom.Models.Response.Position;
using CommonCancelOrderRequest = Quasania.Core.DataProviders.Common.Request.CancelOrderRequest;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Tests
{
    public class CryptocomTests
    {
        /// <summary>
        /// The key is part of every signed string and request body, and Secret keys the HMAC in
        /// Hmac, so the expected signatures come from the same pair that Configure gives the
        /// client.
        /// </summary>
        private const string ApiKey = "key";
        private const string Secret = "secret";

        [Fact]
        public void PublicRequest_DailySeriesAsksTheCandlestickEndpointForOneDayCandles()
        {
            // No request is sent here; only the endpoint address is built from the client's
            // request object.
            var client = ConfiguredClient();
            // The start is given in UTC, and the asserted start_ts is its Unix time in
            // milliseconds.
            var start = new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc);
            // Day with a value of 1 is expected to appear as timeframe 1D in the query.
            var series = new DataSeriesParams
            {
                Instrument = new Instrument { Symbol = "BTC_USDT", Type = "SPOT" },
                DataSeriesType = DataSeriesType.Day,
                DataSeriesValue = 1
            };

            var request = client.GetHistoricalDataRequest(series, start, start.AddDays(1));
            var endpoint = CryptocomEndpoints.CandleSticks(request);

            // end_ts − start_ts = 1700086400000 − 1700000000000 = 86,400,000 ms, which is the one
            // day added to the end; the count value is asserted as the client produces it.
            Assert.Equal("https://api.crypto.com/exchange/v1/public/get-candlestick?instrument_name=BTC_USDT&timeframe=1D"
                         + "&start_ts=1700000000000&end_ts=1700086400000&count=49", endpoint.Uri.AbsoluteUri);
        }

        [Fact]
        public void SignedRequest_SignsMethodIdKeySortedParamsAndNonceWithTheSecret()
        {
            var client = ConfiguredClient();

            // Names sorted, enums by their wire text, unset values left out.
            var order = new CreateOrderRequest
            {
                InstrumentName = "BTC_USDT",
                Side = CryptocomOrderSide.Buy,
                Type = CryptocomOrderType.LIMIT,
                Price = "100",
                Quantity = "0.5"
            };
            // The id and the nonce are passed in as text; the expected string is the method name,
            // the id, the key, the sorted params as name and value with no separators, and then
            // the nonce.
            var signature = client.GetSignature(order, "1", CryptocomEndpoints.CreateOrdersMethodName, "1700000000000");

            // Side Buy is expected to be sent as BUY, and the price and quantity strings pass
            // through unchanged; Hmac gives lowercase hex, so the client's signature must match
            // that form.
            Assert.Equal(Hmac("private/create-order1" + ApiKey + "instrument_nameBTC_USDTprice100quantity0.5sideBUYtypeLIMIT1700000000000"), signature);
            // The order endpoint is built without a request and in the default mode, which gives
            // the live create-order address.
            Assert.Equal("https://api.crypto.com/exchange/v1/private/create-order", CryptocomEndpoints.CreateOrder(null).Uri.AbsoluteUri);
        }

        [Fact]
        public async Task SignedRequest_PrivateRequestPostsMethodKeyNonceParamsAndSignature()
        {
            var client = ConfiguredClient();
            // The processor is private, so it is fetched by reflection and its RequestClient is
            // replaced; a default RequestClient sends real HTTP, which here reaches the loopback
            // listener.
            var processor = typeof(CryptocomClient).GetField("_apiProcessor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
            processor.GetType().GetProperty("RequestClient").SetValue(processor, new RequestClient());

            // The using declaration disposes the listener when the test ends, which frees its
            // port.
            using var listener = StartListener(out var prefix);
            // Waiting for a request starts before the send, so the request is accepted as soon as
            // it arrives.
            var received = listener.GetContextAsync();
            // The endpoint is marked with no security type, yet the test expects a signature in
            // the body, so the signing comes from SendPrivateRequest itself.
            var endpoint = new EndpointData(new Uri(prefix + "private/get-positions"), EndpointSecurityType.None, methodName: CryptocomEndpoints.PositionsMethodName);
            // Id 1 is the id that the expected signature below places after the method name.
            var request = new BaseApiRequest<PositionRequest> { Id = 1, Params = new PositionRequest { InstrumentName = "BTCUSD-PERP" } };

            // SendPrivateRequest is generic, so it is closed over GetResponse<object> before it is
            // invoked; the task is kept without an await, because it can only finish after the
            // listener answers below.
            var send = (Task)processor.GetType().GetMethod("SendPrivateRequest")
                .MakeGenericMethod(typeof(GetResponse<object>))
                .Invoke(processor, new object[] { endpoint, request });
            // The order matters: await the received request, read its body, respond, and only then
            // await send; awaiting send first would wait forever for a reply that is never
            // written.
            var context = await received;
            // The body is read before Respond closes the response.
            var body = JObject.Parse(new System.IO.StreamReader(context.Request.InputStream).ReadToEnd());
            // A minimal answer with code 0 is enough for the awaited send task to finish.
            Respond(context, "{\"id\":1,\"method\":\"private/get-positions\",\"code\":0,\"result\":{}}");
            await send;

            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("private/get-positions", (string)body["method"]);
            Assert.Equal(ApiKey, (string)body["api_key"]);
            Assert.Equal("BTCUSD-PERP", (string)body["params"]["instrument_name"]);
            // The client creates the nonce at send time, so the test reads it back from the body
            // and uses it to rebuild the expected signature.
            var nonce = (long)body["nonce"];
            // The layout matches the create-order signature: the method, id 1, the key,
            // instrument_name and its value, and then the nonce.
            Assert.Equal(Hmac($"private/get-positions1{ApiKey}instrument_nameBTCUSD-PERP{nonce}"), (string)body["sig"]);
        }

        [Fact]
        public void Answers_AreReadIntoCandlesInstrumentsAndTickers()
        {
            var candles = JsonConvert.DeserializeObject<KlineCandleStickResponse>(
                "{\"id\":-1,\"method\":\"public/get-candlestick\",\"code\":0,\"result\":{\"interval\":\"1D\",\"instrument_name\":\"BTC_USDT\","
                + "\"data\":[{\"o\":\"26949.89\",\"h\":\"26957.64\",\"l\":\"26946.37\",\"c\":\"26955.5\",\"v\":\"0.0341\",\"t\":1700000000000}]}}");
            IHistoricalCandle candle = candles.Result.Data.Single();
            // A t of 1700000000000 ms is read as this UTC time, the same instant as the start in
            // the first test.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), candle.Time);
            // Each price string is parsed to a double, in the order open, high, low, close,
            // volume.
            Assert.Equal(new double?[] { 26949.89, 26957.64, 26946.37, 26955.5, 0.0341 }, new[] { candle.Open, candle.High, candle.Low, candle.Close, candle.Volume });

            var instruments = JsonConvert.DeserializeObject<GetInstrumentsInfoResponse>(
                "{\"id\":1,\"method\":\"public/get-instruments\",\"code\":0,\"result\":{\"data\":[{\"symbol\":\"BTCUSD-PERP\",\"inst_type\":\"PERPETUAL_SWAP\","
                + "\"base_ccy\":\"BTC\",\"quote_ccy\":\"USD\",\"price_tick_size\":\"0.1\",\"qty_tick_size\":\"0.0001\"}]}}");
            var instrument = instruments.Result.Data.Single();
            // Instrument fields stay strings, including both tick sizes.
            Assert.Equal(("BTCUSD-PERP", "PERPETUAL_SWAP", "BTC", "USD", "0.1", "0.0001"),
                (instrument.Symbol, instrument.InstrumentType, instrument.BaseCurrency, instrument.QuoteCurrency, instrument.PriceTickSize, instrument.QtyTickSize));

            // Tickers use short keys, and the assertion below maps i to the symbol, a to the
            // latest price and v to the 24-hour volume.
            var tickers = JsonConvert.DeserializeObject<GetResponse<TickersResponse>>(
                "{\"id\":-1,\"method\":\"public/get-tickers\",\"code\":0,\"result\":{\"data\":[{\"i\":\"BTCUSD-PERP\",\"a\":\"30150.4\",\"v\":\"14245.5551\",\"t\":1654864203452}]}}");
            var ticker = tickers.Result.Tickers.Single();
            Assert.Equal(("BTCUSD-PERP", "30150.4", "14245.5551"), (ticker.Symbol, ticker.LatestPrice, ticker.Volume24h));

            // A candlestick push has the same candle shape as the REST answer, wrapped with
            // subscription, channel and interval.
            var push = JsonConvert.DeserializeObject<CryptocomWebSocketResponse>(
                "{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"BTC_USDT\",\"subscription\":\"candlestick.1D.BTC_USDT\",\"channel\":\"candlestick\",\"interval\":\"1D\","
                + "\"data\":[{\"o\":\"26949.89\",\"h\":\"26957.64\",\"l\":\"26946.37\",\"c\":\"26955.5\",\"v\":\"0.0341\",\"t\":1700000000000}]}}");
            Assert.Equal(("BTC_USDT", "1D", 26955.5), (push.Result.InstrumentName, push.Result.Interval, ((IHistoricalCandle)push.Result.Data.Single()).Close));

            // Position numbers stay strings, so a short quantity keeps its minus sign.
            var positions = JsonConvert.DeserializeObject<BaseApiResponse<BaseCollectionResponse<CryptocomPosition>>>(
                "{\"id\":1,\"method\":\"private/get-positions\",\"code\":0,\"result\":{\"data\":[{\"instrument_name\":\"BTCUSD-PERP\",\"quantity\":\"-0.5\",\"cost\":\"15000\"}]}}");
            var position = positions.Result.Data.Single();
            Assert.Equal(("BTCUSD-PERP", "-0.5", "15000"), (position.InstrumentName, position.Quantity, position.Cost));
        }

        [Fact]
        public async Task UserSocket_HandsBookAndOrderMessagesToTheirHandlers()
        {
            CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookSnapshotResponse>> snapshot = null;
            CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookUpdateResponse>> update = null;
            CryptocomResponse<CryptocomInstrumentResultBase<OpenOrder>> orders = null;
            // The handlers share one counter. Each captured message ends up non-null and the total
            // is 3, which proves that each handler ran exactly once and the acknowledgement
            // reached none.
            var handled = 0;
            // The socket is built with its settings but never connected; messages are fed straight
            // to HandleMessageAsync.
            var socket = new DisposableCryptocomWebSocketClient(new WebSocket2Settings("wss://stream.crypto.com/exchange/v1/user", 3000), false)
            {
                Messages = new UserDataWebSocketMessages
                {
                    BookSnapshotMessageHandler = m => { snapshot = m; handled++; },
                    BookUpdateMessageHandler = m => { update = m; handled++; },
                    OrdersMessageHandler = m => { orders = m; handled++; }
                }
            };

            // Channel book goes to the snapshot handler, and its u is the sequence that the next
            // update refers to.
            await socket.HandleMessageAsync("{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"BTCUSD-PERP\",\"subscription\":\"book.BTCUSD-PERP.10\","
                                            + "\"channel\":\"book\",\"depth\":10,\"data\":[{\"asks\":[[\"30082.5\",\"0.1689\",\"1\"]],\"bids\":[[\"30077.3\",\"0.0009\",\"1\"]],\"t\":1654780033786,\"u\":542048017824}]}}");
            // Channel book.update goes to the update handler; its pu equals the snapshot's u, and
            // it sets a quantity of 0 at the snapshot's ask price.
            await socket.HandleMessageAsync("{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"BTCUSD-PERP\",\"subscription\":\"book.BTCUSD-PERP.10\","
                                            + "\"channel\":\"book.update\",\"depth\":10,\"data\":[{\"update\":{\"asks\":[[\"30082.5\",\"0\",\"0\"]]},\"t\":1654780033796,\"u\":542048017825,\"pu\":542048017824}]}}");
            // Channel user.order goes to the orders handler.
            await socket.HandleMessageAsync("{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"BTC_USDT\",\"subscription\":\"user.order.BTC_USDT\","
                                            + "\"channel\":\"user.order\",\"data\":[{\"order_id\":\"19848525\",\"client_oid\":\"QCL_1a2b3c4\",\"order_type\":\"LIMIT\",\"side\":\"BUY\","
                                            + "\"quantity\":\"0.0100\",\"limit_price\":\"50000.0\",\"cumulative_quantity\":\"0.0100\",\"status\":\"FILLED\",\"create_time\":1613575617173,\"update_time\":1613575617180}]}}");
            // A subscription acknowledgement without a result reaches no handler.
            await socket.HandleMessageAsync("{\"id\":1,\"method\":\"subscribe\",\"code\":0}");

            Assert.Equal(3, handled);
            Assert.Equal("BTCUSD-PERP", snapshot.Result.InstrumentName);
            // Each book row is kept as the three strings that were sent, without parsing.
            Assert.Equal(new[] { "30082.5", "0.1689", "1" }, snapshot.Result.Data.Single().Asks.Single());
            Assert.Equal(new[] { "30077.3", "0.0009", "1" }, snapshot.Result.Data.Single().Bids.Single());

            var change = update.Result.Data.Single();
            Assert.Equal(new[] { "30082.5", "0", "0" }, change.Update.Asks.Single());
            // The update carries only asks, so Bids stays null rather than empty.
            Assert.Null(change.Update.Bids);
            // pu is read as PreviousUpdateSequence.
            Assert.Equal(542048017824, change.PreviousUpdateSequence);

            var order = orders.Result.Data.Single();
            // The status, side and type texts become enums, and create_time stays a millisecond
            // long.
            Assert.Equal((OrderStatus.Filled, CryptocomOrderSide.Buy, CryptocomOrderType.LIMIT, "QCL_1a2b3c4", "0.0100", 1613575617173L),
                (order.Status, order.Side, order.OrderType, order.ClientOrderId, order.CumulativeQuantity, order.CreateTime));
        }

        [Fact]
        public void Pushes_ABookUpdateBeforeItsSnapshotAndAnOpenOrdersQuantityReachTheClient()
        {
            // This client is not configured; ClientsWithoutWpf only fills its collections and lock
            // objects so that the push handlers can run.
            var client = ClientsWithoutWpf.Create<CryptocomClient>();
            OrderBookResult book = null;
            // Listing ETH_USDT as a spot pair is expected to route its book to the spot depth
            // callbacks registered below.
            typeof(CryptocomClient).GetField("_spotPairs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(client, new List<string> { "ETH_USDT" });
            var callbacks = (ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>)typeof(CommonClient)
                .GetField("_depthSpotCallbacks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
            // The callback only captures the result handed to it for ETH_USDT.
            callbacks["ETH_USDT"] = new List<Action<string, OrderBookResult, int?>> { (_, result, _) => book = result };

            // The first book message of the instrument is an update: it starts the book.
            Invoke(client, "UpdateIncrementBooks", JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookUpdateResponse>>>(
                "{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"ETH_USDT\",\"subscription\":\"book.ETH_USDT.10\","
                + "\"channel\":\"book.update\",\"depth\":10,\"data\":[{\"update\":{\"asks\":[[\"2000.5\",\"1.5\",\"1\"]]},\"t\":1654780033796,\"u\":2,\"pu\":1}]}}"));
            // The result is flagged as an increment, and its snapshot holds the update's single
            // ask as numbers.
            Assert.True(book.IsIncrement);
            Assert.Equal(new KeyValuePair<double, double>(2000.5, 1.5), book.Snapshot.Asks.Single());

            // An open limit order with nothing filled yet keeps its requested quantity.
            var order = new Order { Guid = "QCL_1a2b3c4", OrderType = OrderType.Limit };
            ((Dictionary<string, Order>)typeof(CommonClient).GetField("_orderCollection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client)).Add(order.Guid, order);
            // An empty handler gives the order-status event a subscriber while the order message
            // is processed.
            client.OrderStatusChanged += (_, _) => { };
            // client_oid equals the Guid key of the order added above, and the test expects the
            // message to find that order through it.
            Invoke(client, "ProcessOpenOrdersResponse", JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<OpenOrder>>>(
                "{\"id\":-1,\"method\":\"subscribe\",\"code\":0,\"result\":{\"instrument_name\":\"BTC_USDT\",\"subscription\":\"user.order.BTC_USDT\",\"channel\":\"user.order\","
                + "\"data\":[{\"order_id\":\"19848525\",\"client_oid\":\"QCL_1a2b3c4\",\"order_type\":\"LIMIT\",\"side\":\"BUY\",\"quantity\":\"0.0100\","
                + "\"limit_price\":\"50000.0\",\"cumulative_quantity\":\"\",\"status\":\"ACTIVE\",\"create_time\":1613575617173,\"update_time\":1613575617180}]}}"));
            // The quantity text 0.0100 is read as 0.01, limit_price as 50000, and status ACTIVE as
            // Submitted.
            Assert.Equal((0.01, 50000.0, OrderState.Submitted), (order.Quantity, order.LimitPrice, order.OrderState));
        }

        [Fact]
        public async Task OrderHistory_IsAskedUnderTheHistoryMethodAndTestModeOrdersGoToTheTestHost()
        {
            var client = ConfiguredClient();
            // The same answer comes back for any request, and an empty data list is enough.
            var exchange = new RecordingHandler("{\"id\":1,\"method\":\"private/get-order-history\",\"code\":0,\"result\":{\"data\":[]}}");
            SendThrough(client, new RequestClient(new HttpClient(exchange)));

            // Type.EmptyTypes picks the parameterless overload of the private GetOrdersHistory.
            await (Task)typeof(CryptocomClient).GetMethod("GetOrdersHistory", BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(client, null);

            // Single fails if the history read sent more or fewer than one request.
            var (uri, body) = exchange.Requests.Single();
            Assert.Equal("https://api.crypto.com/exchange/v1/private/get-order-history", uri.AbsoluteUri);
            Assert.Equal("private/get-order-history", (string)JObject.Parse(body)["method"]);

            // Passing true selects the test host, and the default false gives the live one.
            Assert.Equal("https://uat-api.3ona.co/exchange/v1/private/create-order", CryptocomEndpoints.CreateOrder(null, true).Uri.AbsoluteUri);
            Assert.Equal("https://api.crypto.com/exchange/v1/private/create-order", CryptocomEndpoints.CreateOrder(null).Uri.AbsoluteUri);
        }

        [Fact]
        public void PrivateStream_IsTheUserApiAddressTheClientOpensInBothModes()
        {
            // The address the user-data socket connects to (ConnectToUserDataWebSocket), live and test.
            Assert.Equal("wss://stream.crypto.com/exchange/v1/user", CryptocomEndpoints.WebSocket.GetPrivateStream(false).Uri.AbsoluteUri);
            // Test mode is expected to keep the same user stream address as live mode.
            Assert.Equal("wss://stream.crypto.com/exchange/v1/user", CryptocomEndpoints.WebSocket.GetPrivateStream(true).Uri.AbsoluteUri);
        }

        [Fact]
        public async Task CancelOrder_OrderWindowOrderWithoutTagIsCancelledAsAPlainOrder()
        {
            var client = ConfiguredClient();
            var exchange = new RecordingHandler("{\"id\":1,\"method\":\"private/cancel-order\",\"code\":0}");
            SendThrough(client, new RequestClient(new HttpClient(exchange)));

            // As the order window makes it: a client order id, no Tag; Sid from the order channel.
            var order = new Order { Guid = client.GetOrderId(), Sid = "19848525" };
            // The cancel is expected to name the exchange order id taken from Sid, even though the
            // order has no Tag.
            await client.CancelOrder(new CommonCancelOrderRequest { Order = order });

            var (uri, body) = exchange.Requests.Single();
            Assert.Equal("https://api.crypto.com/exchange/v1/private/cancel-order", uri.AbsoluteUri);
            var json = JObject.Parse(body);
            Assert.Equal("private/cancel-order", (string)json["method"]);
            // order_id in params is the order's Sid.
            Assert.Equal("19848525", (string)json["params"]["order_id"]);
        }

        [Fact]
        public async Task Tickers_ListEachMarketsTickerOnceOnEveryRead()
        {
            var client = ConfiguredClient();
            // Every request, spot or futures, gets this one-ticker answer.
            var exchange = new RecordingHandler("{\"id\":-1,\"method\":\"public/get-tickers\",\"code\":0,\"result\":{\"data\":[{\"i\":\"BTCUSD-PERP\",\"a\":\"30150.4\",\"v\":\"1\"}]}}");
            SendThrough(client, new RequestClient(new HttpClient(exchange)));

            // The spot and futures answers are kept for a while; reading again must not add them up.
            for (var read = 0; read < 3; read++)
            {
                // Each answer gives 1 ticker and there are 2 markets, so the count is 2, and it
                // must stay 2 on the second and third passes.
                var tickers = (InstrumentTickersResponse)await client.GetTickers(null);
                Assert.Equal(2, tickers.InstrumentTickers.Count);
            }
        }

        /// <summary>
        /// The client without its constructor, which builds the WPF trading options; Configure
        /// gives it its keys and processor as Connect does.
        /// </summary>
        private static CryptocomClient ConfiguredClient()
        {
            // GetUninitializedObject skips every constructor and field initializer, so afterwards
            // only what Configure sets exists.
            var client = (CryptocomClient)RuntimeHelpers.GetUninitializedObject(typeof(CryptocomClient));
            client.Configure(new ClientConfiguration { ApiKey = ApiKey, SecretKey = Secret });
            return client;
        }

        /// <summary>The client's processor sends through the given request client.</summary>
        private static void SendThrough(CryptocomClient client, RequestClient requestClient)
        {
            // The processor's RequestClient is swapped by reflection, so every later send goes
            // through the given client.
            var processor = typeof(CryptocomClient).GetField("_apiProcessor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
            processor.GetType().GetProperty("RequestClient").SetValue(processor, requestClient);
        }

        private static void Invoke(CryptocomClient client, string handler, object message)
        {
            // Invoke wraps any exception thrown by the handler in TargetInvocationException.
            typeof(CryptocomClient).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(client, new[] { message });
        }

        private static string Hmac(string text)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Secret));
            // Lowercase hex of the HMAC-SHA256, the form the signature tests compare with the
            // client's sig.
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private static HttpListener StartListener(out string prefix)
        {
            // Binding to port 0 lets the system pick a free loopback port; the probe is stopped so
            // the HTTP listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The prefix ends in a slash, as HttpListener requires, and it is also the base that
            // the endpoint path is appended to.
            prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return listener;
        }

        /// <summary>
        /// Records each request's address and body and answers it with the given JSON.
        /// </summary>
        private sealed class RecordingHandler : HttpMessageHandler
        {
            private readonly string _answer;

            public RecordingHandler(string answer)
            {
                _answer = answer;
            }

            /// <summary>
            /// Each entry holds one request's address and body, in the order the requests were
            /// sent.
            /// </summary>
            public List<(Uri Uri, string Body)> Requests { get; } = new List<(Uri, string)>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A request without content is recorded with a null body.
                Requests.Add((request.RequestUri, request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
                // Each call gets a new 200 response carrying the same JSON text.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_answer, Encoding.UTF8, "application/json") };
            }
        }

        private static void Respond(HttpListenerContext context, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json";
            // The length is set before writing so the body is sent with a fixed size; Close ends
            // the response so the client's read can complete.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
