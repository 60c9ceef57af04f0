/*
 * Checks the OKX integration against a fixed HTTP answer and deserialized socket messages.
 * AnsweringHandler records every request and returns the same JSON and status to each one.
 * Processor builds an OkxAPIProcessor and Client a configured OkxClient, both sending through that
 * handler with one fixed key, secret and passphrase. AssertSigned rebuilds the expected signature
 * from the recorded timestamp. Push and depth tests deserialize frames into the message models and
 * hand them straight to the client's private handlers by reflection, after setting private fields
 * so those handlers find a book, callbacks or sub-accounts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Okx;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// OKX: the requests its endpoints and API processor build, and the exchange's answers and
    /// socket messages read by its models. The client itself holds WPF types and does not run
    /// here; the HTTP exchange is answered in process by the test.
    /// </summary>
    public class OkxTests
    {
        [Fact]
        public async Task PublicRequests_AskTheExchangeAddressWithTheQueryOfTheRequestUnsigned()
        {
            // start is UTC, so its Unix milliseconds do not depend on the machine's time zone.
            var start = new DateTime(2023, 11, 14, 0, 0, 0, DateTimeKind.Utc);
            var end = start.AddHours(2);
            // After is the later bound and Before the earlier one. IsTestMode is set to show that
            // it is never sent.
            var endpoint = OkxEndpoints.MarketData.KlineCandlesticks(new CandleSticksRequest
            {
                InstId = "BTC-USDT",
                Bar = KlineInterval.OneHour,
                After = end,
                Before = start,
                Limit = 100,
                IsTestMode = true
            });

            // The answer is a successful, empty candle list. Only the request is checked here.
            var handler = new AnsweringHandler("{\"code\":\"0\",\"msg\":\"\",\"data\":[]}");
            await Processor(handler).ProcessGetRequest<OkxCandleStickResponse>(endpoint);

            var request = handler.Requests.Single();
            Assert.Equal("https://www.okx.com/api/v5/market/candles", request.Uri.GetLeftPart(UriPartial.Path));
            // The query is parsed rather than compared as text, so parameter order does not
            // matter.
            var query = HttpUtility.ParseQueryString(request.Uri.Query);
            Assert.Equal("BTC-USDT", query["instId"]);
            // OneHour goes out as "1H".
            Assert.Equal("1H", query["bar"]);
            // Both bounds in milliseconds: candles earlier than the end and newer than the start.
            Assert.Equal(new DateTimeOffset(end).ToUnixTimeMilliseconds().ToString(), query["after"]);
            Assert.Equal(new DateTimeOffset(start).ToUnixTimeMilliseconds().ToString(), query["before"]);
            Assert.Equal("100", query["limit"]);
            // IsTestMode does not appear in the query.
            Assert.Null(query["isTestMode"]);
            // The request is unsigned: no header begins with OK-ACCESS.
            Assert.DoesNotContain(request.Headers.Keys, a => a.StartsWith("OK-ACCESS"));

            // The exchange's spelling and the enum's own name give the same instrument type.
            Assert.EndsWith("instType=SWAP", OkxEndpoints.General.GetInstrumentsInfo(MarketType.Swap).Uri.Query);
            // The SPOT member gives the same text as its exchange spelling.
            Assert.EndsWith("instType=SPOT", OkxEndpoints.General.GetInstrumentsInfo(MarketType.SPOT).Uri.Query);
            Assert.EndsWith("instType=SWAP", OkxEndpoints.MarketData.GetTickers(MarketType.SWAP).Uri.Query);
        }

        [Fact]
        public async Task SignedRequests_CarryKeyPassphraseTimestampAndTheSignatureOfPathQueryAndBody()
        {
            var handler = new AnsweringHandler("{\"code\":\"0\",\"msg\":\"\",\"data\":[{\"ordId\":\"42\",\"sCode\":\"0\"}]}");
            var processor = Processor(handler);
            // Only five fields are set, and every other property stays unset.
            var order = new OkxOrderOperationRequest { InstrumentId = "BTC-USDT", Side = "buy", OrderType = "limit", Size = 0.5, Price = 37000 };
            // NullValueHandling.Ignore drops the unset properties, so the body holds just the five
            // fields.
            var body = JsonConvert.SerializeObject(order, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

            var created = await processor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(
                OkxEndpoints.Account.CreateOrder(), content: new StringContent(body, Encoding.UTF8, "application/json"));
            // The leverage query is appended by hand to the endpoint address, and Private marks
            // the request for signing.
            await processor.ProcessGetRequest<OkxGetLeverageResponse>(new EndpointData(
                new Uri(OkxEndpoints.Account.GetLeverage().Uri + "?instId=BTC-USDT-SWAP&mgnMode=isolated"), EndpointSecurityType.Private, false));

            Assert.Equal("42", created.Data.Single().OrderId);
            // The numbers size and price are sent as the strings "0.5" and "37000".
            Assert.Equal("{\"instId\":\"BTC-USDT\",\"ordType\":\"limit\",\"side\":\"buy\",\"sz\":\"0.5\",\"px\":\"37000\"}", handler.Requests[0].Body);
            // A POST is signed over the method, the path and the body.
            AssertSigned(handler.Requests[0], "POST/api/v5/trade/order" + body);
            // A GET has no body, so it is signed over the method, the path and the query.
            AssertSigned(handler.Requests[1], "GET/api/v5/account/leverage-info?instId=BTC-USDT-SWAP&mgnMode=isolated");
        }

        [Fact]
        public async Task ErrorAnswer_BecomesAnExceptionWithTheExchangeCodeAndMessage()
        {
            // A 401 answer carrying the exchange's code and message.
            var handler = new AnsweringHandler("{\"code\":\"50113\",\"msg\":\"Invalid Sign\"}", HttpStatusCode.Unauthorized);

            var error = await Assert.ThrowsAsync<QuasaniaException>(() =>
                Processor(handler).ProcessGetRequest<BaseCollectionResponse<OkxAccountRestData>>(OkxEndpoints.Account.GetBalance()));

            // The code stays text, as the exchange sent it.
            Assert.Equal("50113", error.ErrorDetails.Code);
            Assert.Equal("Invalid Sign", error.ErrorDetails.Message);
        }

        [Fact]
        public async Task Answers_AreReadIntoCandlesInstrumentsTickersAndBalances()
        {
            // The rows come newest first. The first column is the time in milliseconds, and every
            // value is a string.
            var candles = await Processor(new AnsweringHandler("{\"code\":\"0\",\"msg\":\"\",\"data\":[" +
                    "[\"1700000060000\",\"37000.1\",\"37010\",\"36990.5\",\"37005\",\"12.5\",\"0.0125\",\"462.5\",\"1\"]," +
                    "[\"1700000000000\",\"36990\",\"37001\",\"36980\",\"37000.1\",\"10\",\"0.01\",\"370\",\"0\"]]}"))
                .ProcessGetRequest<OkxCandleStickResponse>(OkxEndpoints.MarketData.KlineCandlesticks(new CandleSticksRequest { InstId = "BTC-USDT" }));

            var newest = candles.Data[0];
            // The time is read from milliseconds as a UTC DateTime.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000060000).UtcDateTime, newest.OpenTime);
            // Columns two to six are read as decimal open, high, low, close and volume.
            Assert.Equal(new[] { 37000.1m, 37010m, 36990.5m, 37005m, 12.5m }, new[] { newest.Open, newest.High, newest.Low, newest.Close, newest.Volume });
            // The last column of the older row, "0", is read as Confirm 0.
            Assert.Equal(0, candles.Data[1].Confirm);

            // A swap whose base and quote currencies are empty strings.
            var instruments = JsonConvert.DeserializeObject<BaseCollectionResponse<OkxInstrument>>("{\"code\":\"0\",\"data\":[{\"instType\":\"SWAP\"," +
                "\"instId\":\"BTC-USDT-SWAP\",\"baseCcy\":\"\",\"quoteCcy\":\"\",\"tickSz\":\"0.1\",\"lotSz\":\"0.01\",\"minSz\":\"0.01\"," +
                "\"ctVal\":\"0.01\",\"ctValCcy\":\"BTC\",\"settleCcy\":\"USDT\",\"lever\":\"100\",\"state\":\"live\"}]}");
            var swap = instruments.Data.Single();
            // instType "SWAP" is read as MarketType.Swap.
            Assert.Equal(("BTC-USDT-SWAP", MarketType.Swap), (swap.Symbol, swap.Type));
            // The size fields are read from strings into doubles.
            Assert.Equal((0.1, 0.01, 0.01, 0.01), (swap.TickSz, swap.LotSz, swap.MinSz, swap.CtVal));

            // The stored instrument keeps the provider's instrument as XML, which the client reads
            // back for the contract value of orders and positions.
            var serializer = new XmlSerializer(typeof(OkxInstrument));
            var writer = new System.IO.StringWriter();
            // The instrument is written to XML and read back, as the stored instrument keeps it.
            serializer.Serialize(writer, swap);
            var stored = (OkxInstrument)serializer.Deserialize(new System.IO.StringReader(writer.ToString()));
            // The contract value and its currencies must survive the XML round trip.
            Assert.Equal((0.01, "BTC", "USDT"), (stored.CtVal, stored.CtValCcy, stored.SettleCcy));

            var tickers = JsonConvert.DeserializeObject<BaseCollectionResponse<InstrumentTickersResponse>>(
                "{\"code\":\"0\",\"data\":[{\"instType\":\"SPOT\",\"instId\":\"BTC-USDT\",\"last\":\"37002.4\",\"vol24h\":\"1500\"}]}");
            // The ticker's last price is read from its string.
            Assert.Equal(("BTC-USDT", 37002.4), (tickers.Data[0].InstId, tickers.Data[0].Last));

            // The BTC entry has an empty availBal.
            var balance = JsonConvert.DeserializeObject<BaseCollectionResponse<OkxAccountRestData>>("{\"code\":\"0\",\"data\":[{\"totalEq\":\"1050.5\"," +
                "\"upl\":\"-2.5\",\"details\":[{\"ccy\":\"USDT\",\"availBal\":\"1000\",\"eq\":\"1000\"},{\"ccy\":\"BTC\",\"availBal\":\"\"}]}]}").Data.Single();
            // totalEq and upl are read into the total equity and unrealized PnL.
            Assert.Equal((1050.5, -2.5), (balance.TotalEquity, balance.UnrealizedPnl));
            // An empty availBal reads as null, not zero.
            Assert.Equal(new double?[] { 1000, null }, balance.Details.Select(a => a.AvailableBalance));
        }

        [Fact]
        public void SocketMessages_AreReadIntoDepthLevelsOrderUpdatesAndTrades()
        {
            // Each level has four strings. Only the first two, price and size, are checked.
            var depth = JsonConvert.DeserializeObject<OkxDepthResponse>("{\"arg\":{\"channel\":\"books5\",\"instId\":\"BTC-USDT\"},\"action\":\"snapshot\"," +
                "\"data\":[{\"asks\":[[\"37001.5\",\"0.5\",\"0\",\"3\"],[\"37002\",\"1\",\"0\",\"1\"]],\"bids\":[[\"36999\",\"1.2\",\"0\",\"4\"]]," +
                "\"ts\":\"1700000000000\",\"seqId\":123}]}");
            // seqId is read as a long, and action keeps the text "snapshot".
            Assert.Equal(("BTC-USDT", "snapshot", 123L), (depth.Arg.InstrumentId, depth.Action, depth.Data[0].SequenceId));
            Assert.Equal(new[] { (37001.5, 0.5), (37002d, 1d) }, depth.Data[0].Asks.Select(a => (a.Price, a.Size)));
            Assert.Equal((36999d, 1.2), (depth.Data[0].Bids[0].Price, depth.Data[0].Bids[0].Size));

            var orders = JsonConvert.DeserializeObject<OkxOrderResponse>("{\"arg\":{\"channel\":\"orders\",\"instType\":\"ANY\"},\"data\":[{" +
                "\"instType\":\"SPOT\",\"instId\":\"BTC-USDT\",\"ordId\":\"312\",\"clOrdId\":\"QCL_1\",\"px\":\"37000\",\"sz\":\"0.5\"," +
                "\"ordType\":\"limit\",\"side\":\"buy\",\"state\":\"partially_filled\",\"accFillSz\":\"0.2\",\"avgPx\":\"36999.5\",\"fillPx\":\"\"," +
                "\"slTriggerPx\":\"\",\"uTime\":\"1700000000000\"}]}");
            var update = orders.Data.Single();
            // The order ids and the state are kept as text.
            Assert.Equal(("QCL_1", "312", "partially_filled"), (update.ClientOrderId, update.OrderId, update.State));
            Assert.Equal((0.5, 37000d, 0.2, 36999.5), (update.Size, update.Price, update.AccumulatedFillSize, update.AveragePrice));
            // An empty fillPx reads as null.
            Assert.Null(update.FillPrice);
            Assert.Null(update.StopLossTriggerPrice);
            // uTime is read from milliseconds as a UTC DateTime.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000).UtcDateTime, update.UpdateTime);

            var trades = JsonConvert.DeserializeObject<OkxTradeResponse>("{\"arg\":{\"channel\":\"trades\",\"instId\":\"BTC-USDT\"},\"data\":[{" +
                "\"instId\":\"BTC-USDT\",\"tradeId\":\"1\",\"px\":\"37000.5\",\"sz\":\"0.01\",\"side\":\"buy\",\"ts\":\"1700000000000\"}]}");
            var trade = trades.Data.Single();
            // Price and size are read from strings.
            Assert.Equal((37000.5, 0.01), (trade.Price, trade.Size));
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000).UtcDateTime, trade.Time);
        }

        /// <summary>
        /// A pushed balance reaches every currency after one that is not tracked and has nothing
        /// available, and the account change is raised.
        /// </summary>
        [Fact]
        public void AccountPush_UpdatesTheCurrenciesAfterAnEmptyUntrackedOneAndTheAccount()
        {
            // The handler answers "{}" to any request the client might make.
            var client = Client(new AnsweringHandler("{}"));
            // GLOBAL is the only sub-account. It tracks no ETH asset.
            client.SubAccounts = new Dictionary<string, SubAccount> { { "GLOBAL", new SubAccount { Name = "GLOBAL" } } };
            var accounts = new List<AccountChangedResponse>();
            // Collects every account change that is raised.
            client.AccountChanged = (_, e) => accounts.Add((AccountChangedResponse)e);
            // ETH comes first with availBal "0", so USDT is handled only after an untracked
            // currency with nothing available.
            var push = JsonConvert.DeserializeObject<OkxAccountResponse>("{\"arg\":{\"channel\":\"account\"},\"data\":[{\"totalEq\":\"1050.5\",\"upl\":\"-2.5\"," +
                "\"details\":[{\"ccy\":\"ETH\",\"availBal\":\"0\"},{\"ccy\":\"USDT\",\"availBal\":\"1000\"}]}]}");

            // The private push handler is called directly with the deserialized message.
            typeof(OkxClient).GetMethod("AccountMessageHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { push });

            // USDT must still reach GLOBAL even though ETH came before it.
            Assert.Equal(1000d, client.SubAccounts["GLOBAL"].GetAsset("USDT").Balance);
            // Exactly one account change is raised. It carries totalEq as Realized and upl as
            // Unrealized.
            Assert.Equal((1050.5, -2.5), (accounts.Single().Realized, accounts.Single().Unrealized));
        }

        [Fact]
        public void DepthSnapshot_ReplacesTheLevelsOfTheBookBeforeIt()
        {
            var client = ClientsWithoutWpf.Create<OkxClient>();
            // The price-level maps start empty, so any leftover level shows through in the check
            // below.
            client.DictAskPrices = new Dictionary<double, PriceLevel>();
            client.DictBidPrices = new Dictionary<double, PriceLevel>();
            // A five-level book for BTC-USDT. It is placed, together with an empty callback list,
            // in private maps by reflection so the handler finds both.
            var book = new OrderBook { Levels = 5 };
            ((ConcurrentDictionary<string, OrderBook>)typeof(OkxClient).GetField("_spotOrderBooks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client))["BTC-USDT"] = book;
            ((ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>)typeof(CommonClient).GetField("_depthSpotCallbacks", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(client))["BTC-USDT"] = new List<Action<string, OrderBookResult, int?>>();

            // Two snapshots in turn, differing only in their single ask price.
            foreach (var ask in new[] { "37001.5", "37002" })
            {
                var snapshot = JsonConvert.DeserializeObject<OkxDepthResponse>("{\"arg\":{\"channel\":\"books5\",\"instId\":\"BTC-USDT\"},\"action\":\"snapshot\"," +
                    "\"data\":[{\"asks\":[[\"" + ask + "\",\"0.5\",\"0\",\"3\"]],\"bids\":[[\"36999\",\"1.2\",\"0\",\"4\"]],\"ts\":\"1700000000000\",\"seqId\":123}]}");
                // The market is set by hand on the message, and Spot sends it to the spot books.
                snapshot.Arg.MarketType = Quasania.Core.DataProviders.Okx.Enums.MarketType.Spot;
                typeof(OkxClient).GetMethod("DepthMessageHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { snapshot });
            }

            // Only the second ask is left in the level map and in the book, so a snapshot replaces
            // the earlier levels rather than adding to them.
            Assert.Equal(new[] { 37002d }, client.DictAskPrices.Keys);
            Assert.Equal(new[] { 37002d }, book.Asks.Select(a => a.Key));
        }

        [Fact]
        public async Task Candles_AskTheIntervalOfTheSeriesSizeAndKeepTheExchangeErrorText()
        {
            // An error code and message arrive with HTTP 200.
            var handler = new AnsweringHandler("{\"code\":\"51001\",\"msg\":\"Instrument ID does not exist\",\"data\":[]}");
            var client = Client(handler);
            var start = new DateTime(2023, 11, 14, 0, 0, 0, DateTimeKind.Utc);
            HistoricalDataResponse answer = null;
            // Each pair is a series type and its size. The client sends one request per pair, and
            // answer keeps only the last result.
            foreach (var (type, size) in new[] { (DataSeriesType.Minute, 5), (DataSeriesType.Minute, 15), (DataSeriesType.Minute, 30),
                         (DataSeriesType.Hour, 4), (DataSeriesType.Month, 1), (DataSeriesType.Second, 15), (DataSeriesType.StringPeriod, 25) })
            {
                // The series is built around a spot instrument.
                var series = new DataSeriesParams { Instrument = new Instrument { Symbol = "BTC-USDT", Type = "SPOT" }, DataSeriesType = type, DataSeriesValue = size };
                // The client builds the request from the series, then sends it.
                answer = (HistoricalDataResponse)await client.GetHistoricalData(client.GetHistoricalDataRequest(series, start, start.AddDays(1)));
            }

            // The bars are checked in request order: 5 minutes gives "5m", 4 hours "4H", 1 month
            // "1M", 15 seconds "15s". StringPeriod 25 falls back to "1H".
            Assert.Equal(new[] { "5m", "15m", "30m", "4H", "1M", "15s", "1H" },
                handler.Requests.Select(a => HttpUtility.ParseQueryString(a.Uri.Query)["bar"]));
            // The exchange's "msg" is the answer's message.
            Assert.False(answer.IsSucceed);
            // The answer is marked failed and keeps the exchange's text as its message.
            Assert.Equal("Instrument ID does not exist", answer.Message);
        }

        [Fact]
        public async Task Change_SizesAFutureInContractsAndAmendsAStopLimitAsAnAlgoOrderAtItsLimitPrice()
        {
            var handler = new AnsweringHandler("{\"code\":\"0\",\"msg\":\"\",\"data\":[]}");
            var client = Client(handler);
            // The instrument's ProviderData holds an OkxInstrument written as XML, with contract
            // value 0.01, which the client reads to size orders in contracts.
            var writer = new System.IO.StringWriter();
            new XmlSerializer(typeof(OkxInstrument)).Serialize(writer, new OkxInstrument { Symbol = "BTC-USDT-SWAP", Type = MarketType.Swap, CtVal = 0.01 });
            var swap = new Instrument { Symbol = "BTC-USDT-SWAP", Type = Quasania.Model.Const.InstrumentType.FUTURE, MinLotSize = 1, ProviderData = writer.ToString() };

            // A limit order is amended by its exchange id, Sid.
            await client.ChangeOrder(new ChangeOrderRequest { Order = new Order { Instrument = swap, Guid = "QCL_1", Sid = "312",
                OrderType = OrderType.Limit, OrderAction = OrderAction.Buy, Quantity = 0.25, LimitPrice = 37000 } });
            // A stop-limit order has a stop price and a separate limit price.
            await client.ChangeOrder(new ChangeOrderRequest { Order = new Order { Instrument = swap, Guid = "QCL_2", Sid = "77",
                OrderType = OrderType.StopLimit, OrderAction = OrderAction.Sell, Quantity = 0.25, StopPrice = 36000, LimitPrice = 35900 } });

            // 0.25 BTC at 0.01 BTC a contract is 25 contracts.
            Assert.Equal("https://www.okx.com/api/v5/trade/amend-order", handler.Requests[0].Uri.ToString());
            // The body is read as a map of strings, so the numbers arrive as text.
            var limit = JsonConvert.DeserializeObject<Dictionary<string, string>>(handler.Requests[0].Body);
            // The amend is sent with ordId from Sid, newSz = 0.25 / 0.01 = 25 contracts, and newPx
            // as the limit price.
            Assert.Equal(("312", "25", "37000"), (limit["ordId"], limit["newSz"], limit["newPx"]));
            Assert.Equal("https://www.okx.com/api/v5/trade/amend-algos", handler.Requests[1].Uri.ToString());
            var stop = JsonConvert.DeserializeObject<Dictionary<string, string>>(handler.Requests[1].Body);
            // algoId comes from Sid and algoClOrdId from Guid. The trigger is the stop price,
            // 36000, and the new order price is the limit, 35900.
            Assert.Equal(("77", "QCL_2", "25", "36000", "35900"), (stop["algoId"], stop["algoClOrdId"], stop["newSz"], stop["newTriggerPx"], stop["newOrdPx"]));
        }

        /// <summary>The client as Configure makes it, sending through the given handler.</summary>
        private static OkxClient Client(AnsweringHandler handler)
        {
            var client = ClientsWithoutWpf.Create<OkxClient>(handler);
            // Configure takes the same credentials that Processor uses.
            client.Configure(new OkxClientConfiguration { ApiKey = "key-1", SecretKey = "secret-1", Passphrase = "pass-1" });
            return client;
        }

        private static OkxAPIProcessor Processor(AnsweringHandler handler)
        {
            // RequestClient is replaced so that every call goes to the test's handler.
            return new OkxAPIProcessor("key-1", "secret-1", "pass-1", null) { RequestClient = new RequestClient(new HttpClient(handler)) };
        }

        private static void AssertSigned(SentRequest request, string signedAfterTimestamp)
        {
            // The timestamp is read from the request, then its form is checked: ISO 8601 UTC with
            // milliseconds.
            var timestamp = request.Headers["OK-ACCESS-TIMESTAMP"];
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}\.\d{3}Z$", timestamp);
            Assert.Equal("key-1", request.Headers["OK-ACCESS-KEY"]);
            // The key and passphrase are sent as plain text.
            Assert.Equal("pass-1", request.Headers["OK-ACCESS-PASSPHRASE"]);
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-1"));
            // The expected signature is the base64 HMAC-SHA256, under the secret, of the timestamp
            // followed by the given method, path, query and body.
            var expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(timestamp + signedAfterTimestamp)));
            Assert.Equal(expected, request.Headers["OK-ACCESS-SIGN"]);
        }

        /// <summary>
        /// A copy of one request as it was sent, kept for the test to read afterwards.
        /// </summary>
        private class SentRequest
        {
            public Uri Uri { get; set; }
            /// <summary>
            /// Multi-valued headers are joined with commas. Content headers are not part of
            /// request.Headers, so they are not kept.
            /// </summary>
            public Dictionary<string, string> Headers { get; set; }
            public string Body { get; set; }
        }

        /// <summary>Keeps each request and answers it with the given JSON.</summary>
        private class AnsweringHandler : HttpMessageHandler
        {
            private readonly string _answer;
            private readonly HttpStatusCode _status;

            /// <summary>
            /// The status defaults to 200, so an error can come back either with an error status or
            /// inside a successful answer.
            /// </summary>
            public AnsweringHandler(string answer, HttpStatusCode status = HttpStatusCode.OK)
            {
                _answer = answer;
                _status = status;
            }

            public List<SentRequest> Requests { get; } = new List<SentRequest>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The body is read before the answer is returned, so the test keeps its text.
                Requests.Add(new SentRequest
                {
                    Uri = request.RequestUri,
                    Headers = request.Headers.ToDictionary(a => a.Key, a => string.Join(",", a.Value)),
                    Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken)
                });
                // Each call gets a new response with the same JSON and status.
                return new HttpResponseMessage(_status) { Content = new StringContent(_answer, Encoding.UTF8, "application/json") };
            }
        }
    }
}
