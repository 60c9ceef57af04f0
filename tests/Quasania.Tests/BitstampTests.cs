/*
 * Tests the Bitstamp integration at four levels: endpoint addresses, the API processor sending
 * real HTTP to a local HttpListener, JSON answers and websocket messages read into the models, and
 * the client sending through a recording HttpMessageHandler. Processor tests start a request, let
 * Answer take it from the listener and reply, and only then await the request's task. Client tests
 * get a client from ClientsWithoutWpf.Create and configure it with keys. Reflection then swaps its
 * processor's RequestClient for one built on Exchange, which keeps every request for later
 * assertions. Private fields and methods are reached by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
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
using System.Xml.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.BitStamp.Models.Request;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// Bitstamp: its endpoints, its API processor against a local listener, and the exchange's
    /// answers and websocket messages read by its models. The client and the connection hold WPF
    /// types (CommonTradingOptions) and do not run here.
    /// </summary>
    [Collection("Settings database")]
    public class BitstampTests
    {
        [Fact]
        public void Endpoints_BuildTheAddressesAndTheCandleQuery()
        {
            // Each expected value is the full absolute URI, so the host, the path and any trailing
            // slash must all match exactly.
            Assert.Equal("https://www.bitstamp.net/api/v2/markets", BitStampEndpoints.Instruments().Uri.AbsoluteUri);
            Assert.Equal("https://www.bitstamp.net/api/v2/order_book/btcusd", BitStampEndpoints.OrderBook("btcusd").Uri.AbsoluteUri);
            Assert.Equal("https://www.bitstamp.net/api/v2/sell/instant/btcusd/", BitStampEndpoints.SellInstantOrder("btcusd").Uri.AbsoluteUri);
            Assert.Equal("wss://ws.bitstamp.net/", BitStampEndpoints.GetPublicStream(false).Uri.AbsoluteUri);

            // Balances is a signed endpoint, marked Trade and sent as POST rather than GET.
            var balances = BitStampEndpoints.AccountBalances();
            Assert.Equal(EndpointSecurityType.Trade, balances.SecurityType);
            Assert.Equal(HttpMethod.Post, balances.HttpMethod);

            // The start is 2024-01-01 00:00 UTC, which is 1704067200 Unix seconds, and the end is
            // one day later at 1704153600; OneHour becomes step=3600.
            var candles = BitStampEndpoints.CandleSticks(new BitStampCandleStickRequest
            {
                Symbol = "BTC/USD",
                MarketSymbol = "btcusd",
                Category = "Cash",
                Granularity = BitStampKLineInterval.OneHour,
                StartTime = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc),
                EndTime = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc),
                Limit = 1000,
                IsTestMode = true
            });

            // Symbol, category and the test flag stay out of the query; the step is sent in seconds.
            Assert.Equal("https://www.bitstamp.net/api/v2/ohlc/btcusd/?step=3600&start=1704067200&end=1704153600&limit=1000",
                candles.Uri.AbsoluteUri);
        }

        [Fact]
        public async Task Processor_PublicGetSendsNoAuthAndReadsTheTickers()
        {
            using var listener = StartListener(out var prefix);
            // Uses the same key and secret as the other tests, so the X-Auth value can be
            // predicted; the RequestClient is replaced before any request is made.
            IAPIProcessor processor = new BitStampApiProcessor("key-1", "secret-1", null) { RequestClient = new RequestClient() };
            // With security None the processor must add no X-Auth headers, and the test checks
            // this below.
            var endpoint = new EndpointData(new Uri(prefix + "api/v2/ticker/"), EndpointSecurityType.None);

            // The request starts here but is awaited only after Answer has replied; awaiting it
            // first would wait for an answer that never comes.
            var sending = processor.ProcessGetRequest<List<BitStampTickerResponseItem>>(endpoint, 0, "MultipleTickers");
            // Bitstamp sends numbers as JSON strings, and percent_change_24 is null, so this also
            // tests reading a null into the model.
            var (request, _) = await Answer(listener, sending, 200,
                "[{\"timestamp\":\"1704067200\",\"open\":\"42000.12\",\"high\":\"43000\",\"low\":\"41000\",\"last\":\"42500.5\"," +
                "\"volume\":\"1234.5\",\"vwap\":\"42300\",\"bid\":\"42500\",\"ask\":\"42501\",\"side\":\"1\",\"open_24\":\"41900\"," +
                "\"percent_change_24\":null,\"pair\":\"BTC/USD\",\"market_type\":\"SPOT\"}]");
            var tickers = await sending;

            Assert.Equal("GET", request.HttpMethod);
            Assert.Null(request.Headers["X-Auth"]);
            var ticker = Assert.Single(tickers);
            // The string values "1704067200", "42500.5" and "1234.5" are read as numbers, while
            // Open stays the text "42000.12" and side "1" becomes 1.
            Assert.Equal(1704067200, ticker.Timestamp);
            Assert.Equal(42500.5, ticker.Last);
            Assert.Equal(1234.5, ticker.Volume);
            Assert.Equal("42000.12", ticker.Open);
            Assert.Equal(1, ticker.Side);
            Assert.Null(ticker.PercentChange24);
            Assert.Equal("BTC/USD", ticker.Pair);
        }

        [Fact]
        public async Task Processor_SignedOrderPostCarriesTheAuthHeadersAndTheForm()
        {
            using var listener = StartListener(out var prefix);
            // Each processor test builds its own processor and listener, so no state is shared
            // between the tests.
            IAPIProcessor processor = new BitStampApiProcessor("key-1", "secret-1", null) { RequestClient = new RequestClient() };
            // The order endpoints' security and method, at the listener's address.
            var endpoint = new EndpointData(new Uri(prefix + "api/v2/buy/btcusd/"), EndpointSecurityType.Trade)
            {
                HttpMethod = HttpMethod.Post
            };
            // ToDictionary turns the request's properties into form fields; the expected body
            // below shows which of them are kept and how they are written.
            var form = BitStampClient.ToDictionary(new BitStampLimitOrderRequest
            {
                Amount = 0.5,
                Price = 42000.5,
                ClientOrderId = "QCL_1",
                IocOrder = true,
                SubType = BitStampOrderSubType.Market
            });

            // The signature, nonce and timestamp are passed in as they are; the processor copies
            // them into headers and does not compute them.
            var sending = processor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint, 0,
                new FormUrlEncodedContent(form), "SIGNATURE", "nonce-1", "1704067200000");
            var (request, body) = await Answer(listener, sending, 200,
                "{\"id\":\"1\",\"type\":\"0\",\"price\":\"42000.5\",\"amount\":\"0.5\",\"currency_pair\":\"BTC/USD\",\"client_order_id\":\"QCL_1\"}");
            var order = await sending;

            Assert.Equal("POST", request.HttpMethod);
            // X-Auth is "BITSTAMP " followed by the API key given to the constructor.
            Assert.Equal("BITSTAMP key-1", request.Headers["X-Auth"]);
            Assert.Equal("SIGNATURE", request.Headers["X-Auth-Signature"]);
            Assert.Equal("nonce-1", request.Headers["X-Auth-Nonce"]);
            Assert.Equal("1704067200000", request.Headers["X-Auth-Timestamp"]);
            Assert.Equal("v2", request.Headers["X-Auth-Version"]);
            // StartsWith allows a charset parameter after the media type.
            Assert.StartsWith("application/x-www-form-urlencoded", request.ContentType);
            // Null values and every enum but a subtype with an EnumMember text stay out of the form.
            Assert.Equal("amount=0.5&price=42000.5&daily_order=False&ioc_order=True&fok_order=False&moc_order=False" +
                         "&gtd_order=False&expire_time=0&client_order_id=QCL_1&margin_mode=cross&reduce_only=False", body);

            // The answer's type "0" is read as Buy; in the websocket order message below,
            // order_type 1 is read as Sell.
            Assert.Equal(BitStampOrderType.Buy, order.Type);
            Assert.Equal(42000.5, order.Price);
            Assert.Equal(0.5, order.Amount);
            Assert.Equal("BTC/USD", order.CurrencyPair);
            Assert.Equal("QCL_1", order.ClientOrderId);
        }

        [Fact]
        public async Task Processor_RefusedAnswerBecomesABitStampException()
        {
            using var listener = StartListener(out var prefix);
            IAPIProcessor processor = new BitStampApiProcessor("key-1", "secret-1", null) { RequestClient = new RequestClient() };
            // Balance is a Trade endpoint, so the request is signed even though it has no content.
            var endpoint = new EndpointData(new Uri(prefix + "api/v2/balance/"), EndpointSecurityType.Trade);

            // The content is null, so the POST carries no form body.
            var sending = processor.ProcessPostRequest<List<BitStampAccountBalancesResponseItem>>(endpoint, 0, null,
                "SIGNATURE", "nonce-1", "1704067200000");
            // The 403 comes with Bitstamp's error JSON; its reason text is expected to reach the
            // exception's message.
            await Answer(listener, sending, 403, "{\"status\":\"error\",\"reason\":\"Invalid signature\",\"code\":\"API0005\"}");

            // The task was created earlier and has already failed; ThrowsAsync only awaits it.
            var error = await Assert.ThrowsAsync<BitStampException>(() => sending);
            Assert.Contains("Invalid signature", error.Message);
        }

        [Fact]
        public void Answers_MarketsCandlesAndBalancesReadIntoTheModels()
        {
            // Some fields are numbers and some are strings (minimum_order_value "10"), and the
            // model reads both.
            var market = JsonConvert.DeserializeObject<List<BitStampInstrumentResponseItem>>(
                "[{\"name\":\"BTC/USD\",\"market_symbol\":\"btcusd\",\"base_currency\":\"BTC\",\"base_decimals\":8," +
                "\"counter_currency\":\"USD\",\"counter_decimals\":0,\"minimum_order_value\":\"10\",\"trading\":\"Enabled\"," +
                "\"instant_and_market_orders\":\"Enabled\",\"description\":\"Bitcoin / U.S. dollar\",\"market_type\":\"SPOT\"}]").Single();
            Assert.Equal(("BTC/USD", "btcusd", "BTC", "USD"), (market.Name, market.MarketSymbol, market.BaseCurrency, market.CounterCurrency));
            // minimum_order_value "10" is compared as the double 10.
            Assert.Equal((8, 0, 10d), (market.BaseDecimals, market.CounterDecimals, market.MinimumOrderValue));
            Assert.Equal("Enabled", market.Trading);
            Assert.Equal("SPOT", market.MarketType);

            var candles = JsonConvert.DeserializeObject<BitStampCandleStickResponseWrapper>(
                "{\"data\":{\"pair\":\"BTC/USD\",\"market\":\"btcusd\",\"ohlc\":[" +
                "{\"high\":\"42100.5\",\"timestamp\":\"1704067200\",\"volume\":\"12.25\",\"low\":\"41900\",\"close\":\"42050\",\"open\":\"42000\"}]}}");
            // The candle is read through IHistoricalCandle, the interface other code uses to
            // consume candles.
            IHistoricalCandle candle = Assert.Single(candles.Data.OHLC);
            // The string timestamp "1704067200" is read as seconds and gives 2024-01-01 00:00 UTC.
            Assert.Equal(new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc), candle.Time);
            Assert.Equal((42000d, 42100.5d, 41900d, 42050d, 12.25d),
                (candle.Open.Value, candle.High.Value, candle.Low.Value, candle.Close.Value, candle.Volume.Value));

            var balance = JsonConvert.DeserializeObject<List<BitStampAccountBalancesResponseItem>>(
                "[{\"currency\":\"btc\",\"total\":\"1.5\",\"available\":\"1.2\",\"reserved\":\"0.3\"}]").Single();
            // Balance amounts come as strings and are read as doubles; the currency stays in lower
            // case.
            Assert.Equal(("btc", 1.5, 1.2, 0.3), (balance.Currency, balance.Total, balance.Available, balance.Reserved));
        }

        [Fact]
        public void SocketMessages_DepthTradeAndOrderReadAsTheSocketReadsThem()
        {
            // The socket reads the envelope first, then the typed message of its event.
            const string depthText = "{\"data\":{\"timestamp\":\"1704067200\",\"microtimestamp\":\"1704067200000000\"," +
                                     "\"bids\":[[\"42000.5\",\"1.25\"]],\"asks\":[[\"42001\",\"0\"],[\"42002\",\"0.5\"]]}," +
                                     "\"channel\":\"diff_order_book_btcusd\",\"event\":\"data\"}";
            // Reading the data as object first gives the event and channel without knowing the
            // message type.
            var envelope = JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<object>>(depthText);
            Assert.Equal("data", envelope.Event);
            // "diff_order_book_btcusd" split on '_' gives diff, order, book, btcusd, so index 3 is
            // the market symbol.
            Assert.Equal("btcusd", envelope.Channel.Split('_')[3]);
            var depth = JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>(depthText).Data;
            // Price levels stay as pairs of strings, and a level with size "0", like the first
            // ask, is kept in the list.
            Assert.Equal(new[] { "42000.5", "1.25" }, Assert.Single(depth.Bids));
            Assert.Equal(new[] { "42002", "0.5" }, depth.Asks[1]);

            var trade = JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<TradesResponseItem>>(
                "{\"data\":{\"id\":358270473,\"timestamp\":\"1704067200\",\"amount\":0.01,\"amount_str\":\"0.01000000\"," +
                "\"price\":42000.5,\"price_str\":\"42000.5\",\"type\":0,\"microtimestamp\":\"1704067200123456\"," +
                "\"buy_order_id\":1,\"sell_order_id\":2},\"channel\":\"live_trades_btcusd\",\"event\":\"trade\"}").Data;
            // Here amount and price are JSON numbers, while timestamp and microtimestamp are
            // strings read as longs.
            Assert.Equal((1704067200L, 1704067200123456L, 42000.5, 0.01), (trade.Timestamp, trade.MicroTimestamp, trade.Price, trade.Amount));

            var order = JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>(
                "{\"data\":{\"id\":1742,\"id_str\":\"1742\",\"order_type\":1,\"datetime\":\"1704067200\",\"microtimestamp\":\"1704067200000000\"," +
                "\"amount\":0.5,\"amount_str\":\"0.50000000\",\"amount_traded\":\"0\",\"amount_at_create\":\"0.50000000\"," +
                "\"price\":42000.5,\"price_str\":\"42000.5\",\"client_order_id\":\"QCL_1\",\"trade_account_id\":0}," +
                "\"channel\":\"private-my_orders_btcusd-42\",\"event\":\"order_created\"}").Data;
            // order_type 1 is read as Sell, and amount_traded stays the string "0".
            Assert.Equal((1742L, BitStampOrderType.Sell, "QCL_1", "0"), (order.Id, order.OrderType, order.ClientOrderId, order.AmountTraded));
            Assert.Equal((0.5, 42000.5), (order.Amount, order.Price));
        }

        [Fact]
        public void HistoricalDataRequest_AsksTheCandleStepOfTheSeries()
        {
            var client = ClientsWithoutWpf.Create<BitStampClient>();
            // ProviderData holds the XML of the Bitstamp instrument, which lets the client find
            // its market symbol.
            var instrument = new Instrument { Symbol = "btcusd", Type = "Cash", ProviderData = ProviderData() };
            var start = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // Casts the generic request to the Bitstamp candle request and reads its Granularity;
            // DataSeriesValue 1 with Hour should give OneHour.
            BitStampKLineInterval Step(DataSeriesType type) => ((BitStampCandleStickRequest)client.GetHistoricalDataRequest(
                new DataSeriesParams { Instrument = instrument, DataSeriesType = type, DataSeriesValue = 1, SelectedType = "Cash" },
                start, start.AddDays(2))).Granularity;

            Assert.Equal(BitStampKLineInterval.OneHour, Step(DataSeriesType.Hour));
            Assert.Equal(BitStampKLineInterval.OneDay, Step(DataSeriesType.Day));
        }

        [Fact]
        public async Task SubmitOrder_SendsACashOrderSignedOverTheContentTypeSentAndABuyInSharesAtItsPairsLastTrade()
        {
            // Every request gets this same order answer, whatever its path.
            var exchange = new Exchange(_ => "{\"id\":\"1\",\"type\":\"1\",\"price\":\"42000.5\",\"amount\":\"0.5\",\"currency_pair\":\"BTC/USD\",\"client_order_id\":\"QCL_1\"}");
            var client = Client(exchange);
            var order = new Order
            {
                Guid = "QCL_1",
                Instrument = new Instrument { Symbol = "btcusd", Type = "Cash", ProviderData = ProviderData() },
                OrderAction = OrderAction.Sell,
                OrderType = OrderType.Market,
                QntType = QntType.Shares,
                Quantity = 0.5
            };

            await client.SubmitOrder(new SubmitOrderRequest { Order = order });

            // Exactly one request is expected for the sell order.
            var (request, contentType, body) = Assert.Single(exchange.Requests);
            // A market sell in shares goes to the instant sell endpoint of the instrument's market
            // symbol.
            Assert.Equal("https://www.bitstamp.net/api/v2/sell/instant/btcusd/", request.RequestUri.AbsoluteUri);
            // Bitstamp's string to sign, as the client builds it, over the Content-Type the request carries.
            string Header(string name) => request.Headers.GetValues(name).Single();
            // Rebuilds the string to sign from the request actually sent: "BITSTAMP " and the key,
            // the method, the path, the Content-Type header, the nonce, the timestamp, "v2", then
            // the form body.
            var signed = "BITSTAMP key-1POST/api/v2/sell/instant/btcusd/" + contentType + Header("X-Auth-Nonce") + Header("X-Auth-Timestamp") + "v2" + body;
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-1"));
            // HMAC-SHA256 keyed with the secret, as upper-case hex from Convert.ToHexString, must
            // equal the signature header.
            Assert.Equal(Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))), Header("X-Auth-Signature"));

            // A market buy in shares goes out as its quote amount at the last trade of its own
            // pair, though another pair traded after it (the prices as the trade stream keeps
            // them; its handler dispatches to WPF).
            typeof(BitStampClient).GetField("_lastPrice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, 2000d);
            // The per-pair last prices live in the base class's _spotLastPrices, keyed by market
            // symbol.
            var lastPrices = (ConcurrentDictionary<string, double>)typeof(CommonClient).GetField("_spotLastPrices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            lastPrices["btcusd"] = 42000;
            lastPrices["ethusd"] = 2000;
            (order.Guid, order.OrderAction) = ("QCL_2", OrderAction.Buy);
            await client.SubmitOrder(new SubmitOrderRequest { Order = order });
            var (buy, _, buyBody) = exchange.Requests[1];
            Assert.Equal("https://www.bitstamp.net/api/v2/buy/instant/btcusd/", buy.RequestUri.AbsoluteUri);
            // 0.5 shares at btcusd's 42000 is 21000; using _lastPrice would give 0.5 × 2000 =
            // 1000.
            Assert.Contains("amount=21000", buyBody);
        }

        /// <summary>
        /// An open order read at connect names its market ("BTC/USD"); it is matched to the
        /// instrument stored under the market symbol.
        /// </summary>
        [Fact]
        public async Task OpenOrdersAtConnect_AreMatchedToTheInstrumentStoredUnderTheMarketSymbol()
        {
            // Only the open orders path returns an order; every other call made at connect gets an
            // empty list.
            var exchange = new Exchange(request => request.RequestUri.AbsolutePath == "/api/v2/open_orders/all/"
                ? "[{\"id\":\"1\",\"type\":\"0\",\"price\":\"42000.5\",\"amount\":\"0.5\",\"currency_pair\":\"BTC/USD\",\"client_order_id\":\"QCL_1\"}]"
                : "[]");
            // The database holds an instrument stored under "btcusd" with type Cash, and it is
            // disposed at the end of the test.
            using var database = new SettingsDatabaseWithConnection(new Instrument { Symbol = "btcusd", Type = "Cash" });
            var client = Client(exchange);
            // The connection id ties the client to the database's connection, which is where the
            // instrument lookup happens.
            client.ConnectionId = database.ConnectionId;
            var orders = new List<Order>();
            // Each status change adds its order to the list, so the assertions can count them.
            client.OrderStatusChanged = (_, e) => orders.Add(((OrderStatusChangedResponse)e).Order);

            // InitAccount's own body names the WPF message box, so its first step is run alone.
            await (Task)typeof(BitStampClient).GetMethod("GetOpenOrders", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(client, null);

            var order = Assert.Single(orders);
            // The order's currency_pair "BTC/USD" is matched to the stored symbol "btcusd", and
            // its price becomes LimitPrice.
            Assert.Equal(("QCL_1", "btcusd", 42000.5), (order.Guid, order.Instrument.Symbol, order.LimitPrice));
        }

        [Fact]
        public async Task DefaultInstruments_AreFoundAmongTheFetchedMarkets()
        {
            var markets = new[] { ("BTC/USD", "btcusd"), ("ETH/USD", "ethusd"), ("BTC/EUR", "btceur"), ("BTC/GBP", "btcgbp"), ("LTC/USD", "ltcusd"), ("ETH/EUR", "etheur") };
            // One handler serves two calls: /api/v2/markets gets market objects, and every other
            // path gets ticker objects for the same pairs.
            var exchange = new Exchange(request => "[" + string.Join(",", markets.Select(a => request.RequestUri.AbsolutePath == "/api/v2/markets"
                ? "{\"name\":\"" + a.Item1 + "\",\"market_symbol\":\"" + a.Item2 + "\",\"base_decimals\":8,\"counter_decimals\":2,\"trading\":\"Enabled\",\"market_type\":\"SPOT\"}"
                : "{\"pair\":\"" + a.Item1 + "\",\"open\":\"100.25\",\"last\":\"101\",\"volume\":\"5\"}")) + "]");
            // GetInstruments is called with null, and its instruments are cast to object because
            // that is what ConvertToInstruments takes.
            var fetched = ((BitStampInstrumentResponse)await Client(exchange).GetInstruments(null)).Instruments.Cast<object>().ToList();
            var manager = Manager();

            // As the connection stores its defaults when it has no instruments.
            var stored = await manager.ConvertToInstruments(fetched, manager.GetDefaultType(), manager.GetDefaultInstruments());

            // The stored symbols are the market symbols, in the same order as the markets were
            // fetched.
            Assert.Equal(markets.Select(a => a.Item2), stored.Select(a => a.Symbol));
            Assert.All(stored, a => Assert.Equal("Cash", a.Type));
            // The single default instrument must be one of the defaults.
            Assert.Contains(manager.GetDefaultInstrument(), manager.GetDefaultInstruments());
        }

        /// <summary>
        /// Answers the next request with the status and JSON; a send that fails before any request
        /// arrives fails here.
        /// </summary>
        private static async Task<(HttpListenerRequest Request, string Body)> Answer(HttpListener listener, Task sending, int status, string json)
        {
            // The wait for a request starts before checking the send, so a request that arrives
            // early is still caught.
            var receiving = listener.GetContextAsync();
            // If the send finishes before any request arrives, awaiting it rethrows its failure,
            // so the test fails instead of waiting forever.
            if (await Task.WhenAny(sending, receiving) == sending)
            {
                await sending;
            }
            var context = await receiving;
            string body;
            // Reads the request body as UTF-8 so the test can check the form text.
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = await reader.ReadToEndAsync();
            }
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(json);
            await context.Response.OutputStream.WriteAsync(bytes);
            // Closing the response finishes it, and only then can the processor's pending task
            // complete.
            context.Response.Close();
            return (context.Request, body);
        }

        /// <summary>The provider data a stored instrument carries: its Bitstamp instrument as XML.</summary>
        private static string ProviderData()
        {
            using var writer = new StringWriter();
            // Serializes a BitStampInstrument with the pair name "BTC/USD" and market symbol
            // "btcusd" into XML text.
            new XmlSerializer(typeof(BitStampInstrument)).Serialize(writer, new BitStampInstrument { Symbol = "BTC/USD", ExchangeMarketSymbol = "btcusd" });
            return writer.ToString();
        }

        /// <summary>The client as the connection configures it, sending through the exchange.</summary>
        private static BitStampClient Client(Exchange exchange)
        {
            var client = ClientsWithoutWpf.Create<BitStampClient>();
            client.Configure(new ClientConfiguration { ApiKey = "key-1", SecretKey = "secret-1" });
            // The processor is held in CommonClient's private _apiProcessor, so it is read from
            // the base type.
            var processor = (BitStampApiProcessor)typeof(CommonClient)
                .GetField("_apiProcessor", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(client);
            // Swaps the transport for an HttpClient built on the Exchange handler, so requests are
            // recorded and answered without using the network.
            processor.RequestClient = new RequestClient(new HttpClient(exchange));
            return client;
        }

        /// <summary>
        /// The connection's instrument manager: its view of the list (WPF) fails in the base
        /// constructor, after the manager's own fields are set; the connection is set as the
        /// constructor sets it.
        /// </summary>
        private static BitStampInstrumentManager Manager()
        {
            // GetUninitializedObject creates the objects without running their constructors.
            var manager = (BitStampInstrumentManager)RuntimeHelpers.GetUninitializedObject(typeof(BitStampInstrumentManager));
            var connection = (BitStamp)RuntimeHelpers.GetUninitializedObject(typeof(BitStamp));
            try
            {
                // Runs the constructor on the object that already exists; the exception thrown by
                // the WPF view is wrapped in TargetInvocationException and ignored.
                typeof(BitStampInstrumentManager).GetConstructors().Single().Invoke(manager, new object[] { connection });
            }
            catch (TargetInvocationException)
            {
            }
            // Sets _connection explicitly, since the constructor stopped before it finished.
            typeof(BitStampInstrumentManager).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(manager, connection);
            return manager;
        }

        /// <summary>Records each request and answers it with the JSON the test gives.</summary>
        private sealed class Exchange : HttpMessageHandler
        {
            /// <summary>
            /// Builds the JSON answer from the request, so one handler can answer different paths
            /// differently.
            /// </summary>
            private readonly Func<HttpRequestMessage, string> _answer;

            public Exchange(Func<HttpRequestMessage, string> answer)
            {
                _answer = answer;
            }

            public List<(HttpRequestMessage Request, string ContentType, string Body)> Requests { get; } = new();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Records the content type and body before answering; with no content, the content
                // type is null and the body is empty.
                Requests.Add((request, request.Content?.Headers.ContentType?.ToString(),
                    request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
                // Every request is answered with 200 and JSON, so these tests never exercise error
                // handling.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_answer(request), Encoding.UTF8, "application/json") };
            }
        }

        private static HttpListener StartListener(out string prefix)
        {
            // Port 0 lets the operating system choose a free loopback port; the probe is stopped
            // to free that port for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // An HttpListener prefix must end with '/'.
            prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return listener;
        }
    }
}
