/*
 * Checks the KuCoin integration against canned HTTP answers and raw socket frames. An Exchange
 * handler stands in for the HTTP server: each test gives it a function that builds the response,
 * then reads its recorded SentRequest list to check method, address, query, headers and body.
 * Processor and Client build a KucoinAPIProcessor or a configured KucoinClient over that handler
 * with one fixed key, secret and passphrase, and Hmac uses the same secret to recompute the
 * expected signatures. Handle pushes a frame through the socket client's private HandleMessage by
 * reflection, so tests can see which UserDataWebSocketMessages callback it reaches. Several tests
 * also set private client fields or call private handlers by reflection to supply state the client
 * would otherwise set up itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Kucoin;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.DataProviders;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// The KuCoin requests as its endpoints and processor build them, its answers and socket
    /// messages as its models read them. The client itself holds WPF types and cannot run here.
    /// </summary>
    [Collection("Settings database")]
    public class KucoinTests
    {
        [Fact]
        public async Task CandleRequests_GoUnsignedWithTheRequestsQuery_AndAnswersReadInEachMarketsColumnOrder()
        {
            // Every request gets one spot candle row written as an array of strings, which the
            // spot model must read column by column.
            var handler = new Exchange(_ => Answer(HttpStatusCode.OK,
                "{\"code\":\"200000\",\"data\":[[\"1700000000\",\"100\",\"101\",\"102\",\"99\",\"4\",\"404\"]]}"));
            var processor = Processor(handler);
            // start is built as UTC, so its Unix seconds (1700000000, as the query below shows) do
            // not shift with the machine's time zone.
            var start = new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc);

            var spot = await processor.ProcessGetRequest<BaseApiResponse<SpotKlineCandleStick[]>>(
                KucoinEndpoints.MarketData.KlineCandlesticks(new GetSpotKlinesCandleSticksRequest
                {
                    Symbol = "BTC-USDT",
                    Type = KlineInterval.OneHour,
                    StartAt = start,
                    EndAt = start.AddHours(1)
                }), 24);

            // Single also proves the call made exactly one HTTP request.
            var request = handler.Requests.Single();
            Assert.Equal(HttpMethod.Get, request.Method);
            Assert.Equal("https://api.kucoin.com/api/v1/market/candles", request.Uri.GetLeftPart(UriPartial.Path));
            // The query is compared as literal text, so the parameter order is part of the check.
            // endAt is start plus one hour: 1700000000 + 3600 = 1700003600 seconds.
            Assert.Equal("?type=1hour&startAt=1700000000&endAt=1700003600&symbol=BTC-USDT", request.Uri.Query);
            // Market data is sent unsigned: no header beginning with KC-API may be present.
            Assert.DoesNotContain(request.Headers.Keys, a => a.StartsWith("KC-API"));
            // Spot: time in seconds, open, close, high, low, volume.
            var candle = spot.Data.Single();
            // The first column, "1700000000", is read as seconds and must give back exactly start.
            Assert.Equal(start, candle.StartTime);
            // The expected values follow the row's column order one to one, so a reader that
            // swapped the close and high columns would fail here. The seventh column, "404", is
            // not checked.
            Assert.Equal(new[] { 100m, 101m, 102m, 99m, 4m },
                new[] { candle.OpeningPrice, candle.ClosingPrice, candle.HighestPrice, candle.LowestPrice, candle.TransactionVolume });

            // A fresh handler keeps only the futures call in Requests. This row holds numbers
            // rather than strings, and its time is in milliseconds.
            handler = new Exchange(_ => Answer(HttpStatusCode.OK,
                "{\"code\":\"200000\",\"data\":[[1700000000000,100.5,103,99,101.5,12]]}"));
            // The same KlineCandlesticks factory, given the futures request type, has to produce
            // the futures host and path.
            var futures = await Processor(handler).ProcessGetRequest<BaseApiResponse<FutureKlineCandleStick[]>>(
                KucoinEndpoints.MarketData.KlineCandlesticks(new GetFutureKlinesCandleSticksRequest
                {
                    Symbol = "XBTUSDTM",
                    Granularity = KlineInterval.FourHours,
                    From = start,
                    To = start.AddDays(1)
                }), 24);

            request = handler.Requests.Single();
            Assert.Equal("https://api-futures.kucoin.com/api/v1/kline/query", request.Uri.GetLeftPart(UriPartial.Path));
            // Four hours goes out as granularity 240, in minutes. from and to are in milliseconds:
            // 1700000000000 + 86,400,000 for one day = 1700086400000.
            Assert.Equal("?granularity=240&from=1700000000000&to=1700086400000&symbol=XBTUSDTM", request.Uri.Query);
            // Futures: time in milliseconds, open, high, low, close, volume.
            var bar = futures.Data.Single();
            Assert.Equal(start, bar.StartTime);
            // The row reads open 100.5, high 103, low 99, close 101.5, volume 12. The expected
            // array lists close second, so it must show 101.5 before 103.
            Assert.Equal(new[] { 100.5m, 101.5m, 103m, 99m, 12m },
                new[] { bar.OpeningPrice, bar.ClosingPrice, bar.HighestPrice, bar.LowestPrice, bar.TransactionVolume });
        }

        [Fact]
        public async Task OrderPlacement_GoesToItsAddressSignedOverTimestampMethodPathAndBody()
        {
            // The answer is a successful envelope that wraps only an order id.
            var handler = new Exchange(_ => Answer(HttpStatusCode.OK, "{\"code\":\"200000\",\"data\":{\"orderId\":\"5bd6e9286d99522a52e458de\"}}"));
            var processor = Processor(handler);
            // A futures stop-limit sell. Type picks the market, and with it the address, but the
            // serialized body below does not contain it.
            var order = new CreateOrderRequest
            {
                Type = KucoinMarketType.Futures,
                ClientOid = "QCL_1a2b3c4",
                Symbol = "XBTUSDTM",
                Side = KucoinOrderSide.Sell,
                OrderType = KucoinOrderType.Limit,
                Price = 30000.5,
                StopPrice = 29000,
                Stop = "down",
                TimeInForce = KucoinTimeInForce.GTC
            };
            // The body is serialized once. The same string is sent and used to recompute the
            // signature, so it must reach the server byte for byte.
            var body = JsonConvert.SerializeObject(order);

            // CreateOrder takes the market and the platform's StopLimit order type. With these two
            // it chooses the futures stop-order address.
            var answer = await processor.ProcessPostRequest<BaseApiResponse<OrderResponse>>(
                KucoinEndpoints.Account.CreateOrder(order.Type, OrderType.StopLimit),
                1,
                new StringContent(body, Encoding.UTF8, Constants.JsonMedia));

            // The market picks the address and the order's own type travels as "type"; unset values
            // are left out.
            Assert.Equal("{\"clientOid\":\"QCL_1a2b3c4\",\"symbol\":\"XBTUSDTM\",\"side\":\"sell\",\"type\":\"limit\",\"price\":30000.5," +
                         "\"timeInForce\":\"GTC\",\"stop\":\"down\",\"stopPrice\":29000.0}", body);
            var request = handler.Requests.Single();
            Assert.Equal(HttpMethod.Post, request.Method);
            Assert.Equal("https://api-futures.kucoin.com/api/v1/orders/stop", request.Uri.AbsoluteUri);
            // The content sent must be exactly the serialized body, or the signature over it would
            // not match.
            Assert.Equal(body, request.Body);
            Assert.Equal("key-1", request.Headers["KC-API-KEY"]);
            Assert.Equal("2", request.Headers["KC-API-KEY-VERSION"]);
            // The timestamp is read back from the header so that the test does not depend on the
            // clock.
            var timestamp = request.Headers["KC-API-TIMESTAMP"];
            // The signature is the base64 HMAC-SHA256, under the secret, of the timestamp, "POST",
            // the path with its query, and the body, joined in that order.
            Assert.Equal(Hmac("secret-1", timestamp + "POST" + request.Uri.PathAndQuery + body), request.Headers["KC-API-SIGN"]);
            // The passphrase is not sent as plain text: it goes as its own HMAC under the same
            // secret.
            Assert.Equal(Hmac("secret-1", "pass-1"), request.Headers["KC-API-PASSPHRASE"]);
            // The text code "200000" is read into a number.
            Assert.Equal(200000, answer.Code);
            Assert.Equal("5bd6e9286d99522a52e458de", answer.Data.OrderId);
        }

        [Fact]
        public async Task Tickers_AreTheSpotTickersTheManagerSetsOnItsSpotRows()
        {
            // The all-tickers answer nests its list under data.ticker, next to a time field.
            var handler = new Exchange(_ => Answer(HttpStatusCode.OK,
                "{\"code\":\"200000\",\"data\":{\"time\":1602832092060,\"ticker\":[{\"symbol\":\"BTC-USDT\",\"symbolName\":\"BTC-USDT\"," +
                "\"buy\":\"11328.9\",\"sell\":\"11329\",\"vol\":\"2282.70993217\",\"volValue\":\"25984946.157790431\",\"last\":\"11328.9\"}]}}"));

            // The client returns the base response type, so it is cast to reach the ticker list.
            var tickers = (InstrumentTickersResponse)await Client(handler).GetTickers(null);

            Assert.Equal("https://api.kucoin.com/api/v1/market/allTickers", handler.Requests.Single().Uri.AbsoluteUri);
            var ticker = Assert.Single(tickers.InstrumentTickers);
            // last and volValue are read from strings into doubles. buy, sell and vol are not
            // checked.
            Assert.Equal(("BTC-USDT", 11328.9, 25984946.157790431), (ticker.Symbol, ticker.Last, ticker.VolValue));
        }

        /// <summary>
        /// The orders read at connect are matched to the stored instruments of their market: the
        /// spot orders to the SPOT row, the futures orders to the FUTURE row. A done spot order
        /// that was cancelled is read as cancelled, not filled.
        /// </summary>
        [Fact]
        public async Task OrdersReadAtConnect_GetTheStoredInstrumentOfTheirMarket()
        {
            // Every list the connect reads is empty but the orders of the page its market's request gets.
            static string Orders(string item) => "{\"code\":\"200000\",\"data\":{\"totalPage\":1,\"symbols\":[],\"accounts\":[],\"items\":[" + item + "]}}";
            // Spot and futures orders share one path on different hosts, so the switch tells the
            // two answers apart only by the status in the query. Positions and the account
            // overview get empty data, and any other request gets an empty page.
            var handler = new Exchange(request => Answer(HttpStatusCode.OK, request.RequestUri.PathAndQuery switch
            {
                var path when path.StartsWith("/api/v1/orders?status=done") => Orders(
                    "{\"id\":\"s1\",\"symbol\":\"BTC-USDT\",\"type\":\"limit\",\"side\":\"buy\",\"price\":\"42000.5\",\"size\":0.5,\"clientOid\":\"QCL_S\",\"status\":\"done\"}," +
                    "{\"id\":\"s2\",\"symbol\":\"BTC-USDT\",\"type\":\"limit\",\"side\":\"buy\",\"price\":\"41000\",\"size\":0.5,\"clientOid\":\"QCL_C\",\"status\":\"done\",\"cancelExist\":true}"),
                var path when path.StartsWith("/api/v1/orders?status=active") => Orders(
                    "{\"id\":\"f1\",\"symbol\":\"XBTUSDTM\",\"type\":\"limit\",\"side\":\"sell\",\"price\":\"43000\",\"size\":2,\"clientOid\":\"QCL_F\",\"isActive\":true}"),
                var path when path.StartsWith("/api/v1/positions") => "{\"code\":\"200000\",\"data\":[]}",
                var path when path.StartsWith("/api/v1/account-overview") => "{\"code\":\"200000\",\"data\":null}",
                _ => Orders("")
            }));
            // The test database stores one spot row and one futures row, the futures row with
            // multiplier 0.001. The using declaration disposes it when the test ends.
            using var database = new SettingsDatabaseWithConnection(
                new Instrument { Symbol = "BTC-USDT", Type = Constants.SPOT },
                new Instrument { Symbol = "XBTUSDTM", Type = Constants.FUTURE, Multiplier = 0.001 });
            var client = Client(handler);
            // The connection id points the client at the instruments stored for this test.
            client.ConnectionId = database.ConnectionId;
            var orders = new List<Order>();
            // Each order the connect raises is collected in the order it is raised.
            client.OrderStatusChanged = (_, e) => orders.Add(((OrderStatusChangedResponse)e).Order);

            // InitAccount makes the REST reads that the switch above answers.
            await client.InitAccount();

            // The sequence is compared in order: the two done spot orders, then the active futures
            // order. s2 has status "done" but also cancelExist true, and it is expected as
            // Cancelled rather than Filled.
            Assert.Equal(new[] { ("QCL_S", "BTC-USDT", Constants.SPOT, OrderState.Filled), ("QCL_C", "BTC-USDT", Constants.SPOT, OrderState.Cancelled),
                    ("QCL_F", "XBTUSDTM", Constants.FUTURE, OrderState.Open) },
                orders.Select(a => (a.Guid, a.Instrument.Symbol, a.Instrument.Type, a.OrderState)));
        }

        [Fact]
        public async Task RefusedOrUnreadableAnswers_RaiseTheExchangesCodeAndMessage()
        {
            // A 400 answer carrying the exchange's own code and message.
            var refused = new Exchange(_ => Answer(HttpStatusCode.BadRequest, "{\"code\":\"400100\",\"msg\":\"Leverage parameter invalid.\"}"));
            var error = await Assert.ThrowsAsync<QuasaniaException>(() => Processor(refused)
                .ProcessPostRequest<BaseApiResponse<object>>(KucoinEndpoints.Account.ChangeFutureLeverage()));
            // The code is kept as the exchange's text, not parsed into a number.
            Assert.Equal("400100", error.ErrorDetails.Code);
            Assert.Equal("Leverage parameter invalid.", error.ErrorDetails.Message);

            // A 200 answer whose body is not JSON.
            var garbled = new Exchange(_ => Answer(HttpStatusCode.OK, "<html>maintenance</html>"));
            // ThrowsAsync needs this exact exception type, so an unreadable body must raise
            // KucoinException rather than the QuasaniaException raised for a refused request.
            await Assert.ThrowsAsync<KucoinException>(() => Processor(garbled)
                .ProcessGetRequest<InstrumentsResponse>(KucoinEndpoints.General.AllSymbol(KucoinMarketType.Spot)));
        }

        [Fact]
        public void Instruments_ReadFromSymbolsAndContracts_GiveTickLotNotionalAndMultiplier()
        {
            // Spot symbols give every size as a string. baseMinSize and baseIncrement differ, so
            // the test shows which one is used.
            var spot = JsonConvert.DeserializeObject<InstrumentsResponse>(
                "{\"code\":\"200000\",\"data\":[{\"symbol\":\"BTC-USDT\",\"baseCurrency\":\"BTC\",\"quoteCurrency\":\"USDT\"," +
                "\"baseMinSize\":\"0.00001\",\"baseIncrement\":\"0.00000001\",\"priceIncrement\":\"0.1\",\"minFunds\":\"0.1\"," +
                "\"quoteIncrement\":\"0.000001\",\"isMarginEnabled\":true,\"enableTrading\":true}]}").Instruments.Single();
            // Futures contracts give sizes as numbers, along with a mark price and a multiplier.
            var contract = JsonConvert.DeserializeObject<InstrumentsResponse>(
                "{\"code\":\"200000\",\"data\":[{\"symbol\":\"XBTUSDTM\",\"rootSymbol\":\"USDT\",\"baseCurrency\":\"XBT\"," +
                "\"lotSize\":1,\"tickSize\":0.1,\"multiplier\":0.001,\"markPrice\":60000,\"maxLeverage\":125}]}").Instruments.Single();
            // The client sets the market after reading the list.
            spot.Type = KucoinMarketType.Spot;
            contract.Type = KucoinMarketType.Futures;

            var spotView = new KucoinInstrumentViewModel(spot);
            Assert.Equal(("BTC", "USDT"), (spotView.Base, spotView.Quote));
            // The tick size comes from priceIncrement, 0.1.
            Assert.Equal(0.1, spotView.TickSize);
            // The minimum lot is baseIncrement, 0.00000001, not baseMinSize, 0.00001.
            Assert.Equal(0.00000001, spotView.MinLotSize);
            // The spot notional is minFunds, 0.1.
            Assert.Equal(0.1, spotView.Notional);
            // The spot symbol has no multiplier field, and its view shows 1.
            Assert.Equal(1, spotView.Multiplier);

            var contractView = new KucoinInstrumentViewModel(contract);
            Assert.Equal(0.1, contractView.TickSize);
            // The futures minimum lot is lotSize, 1.
            Assert.Equal(1, contractView.MinLotSize);
            // The expected 60 equals markPrice 60000 × multiplier 0.001. It is compared to 9
            // decimal places because a double product can miss 60 by rounding.
            Assert.Equal(60, contractView.Notional, 9);
            Assert.Equal(0.001, contractView.Multiplier);
        }

        [Fact]
        public void BookSnapshot_LevelsAreReadFromTextPairs()
        {
            // Each book level arrives as a pair of strings, and the sequence arrives as a string.
            var snapshot = JsonConvert.DeserializeObject<BaseApiResponse<KucoinOrderBookSnapshot>>(
                "{\"code\":\"200000\",\"data\":{\"sequence\":\"3262786978\",\"asks\":[[\"6500.16\",\"0.57753524\"],[\"6500.17\",\"1\"]]," +
                "\"bids\":[[\"6500.12\",\"0.45054140\"]]}}").Data;

            // The text sequence is read into a long.
            Assert.Equal(3262786978, snapshot.Sequence);
            // Each [price, size] pair becomes one level, in the given order. "1" is read as size
            // 1.
            Assert.Equal(new[] { (6500.16, 0.57753524), (6500.17, 1d) }, snapshot.Asks.Select(a => (a.Price, a.Size)));
            Assert.Equal(6500.12, snapshot.Bids.Single().Price);
        }

        [Fact]
        public void SocketMessages_AreRoutedByTheirSubscribedTopicsToTheClientsHandlers()
        {
            var received = new List<object>();
            // Every handler appends to one list. The last entry therefore shows which handler the
            // latest frame reached, and the count shows that each frame reached exactly one.
            var handlers = new UserDataWebSocketMessages
            {
                DepthMessageHandler = a => received.Add(a),
                OrdersMessageHandler = a => received.Add(a),
                StopOrdersMessageHandler = a => received.Add(a),
                PositionMessageHandler = a => received.Add(a),
                WalletSpotMessageHandler = a => received.Add(a),
                WalletFutureMessageHandler = a => received.Add(a)
            };

            // The multiplier 0.001 passed to Handle has to come out on the depth response.
            Handle(handlers, 0.001, "{\"type\":\"message\",\"topic\":\"/contractMarket/level2:XBTUSDTM\",\"subject\":\"level2\"," +
                                    "\"data\":{\"sequence\":18,\"change\":\"5000.0,sell,83\",\"timestamp\":1551770400000}}");
            // A futures level2 topic must give an increment response marked with the Futures
            // category.
            var depth = Assert.IsType<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>>(received.Last());
            Assert.Equal(KucoinMarketType.Futures, depth.Category);
            Assert.Equal("XBTUSDTM", depth.Symbol);
            Assert.Equal(0.001, depth.Multiplier);
            // The change text "5000.0,sell,83" is split at its commas into price, side and size.
            Assert.Equal((5000.0, "sell", 83d), (depth.Orders.Change.Price, depth.Orders.Change.Type, depth.Orders.Change.Size));

            // An orderChange on the futures trade-orders topic must reach the orders handler.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/contractMarket/tradeOrders\",\"subject\":\"orderChange\",\"channelType\":\"private\"," +
                                "\"data\":{\"orderId\":\"5cdfc138b21023a909e5ad55\",\"symbol\":\"XBTUSDTM\",\"type\":\"match\",\"status\":\"match\"," +
                                "\"side\":\"buy\",\"orderType\":\"limit\",\"price\":\"3600\",\"size\":\"20000\",\"filledSize\":\"5000\"," +
                                "\"remainSize\":\"15000\",\"matchPrice\":\"3600\",\"matchSize\":\"5000\",\"clientOid\":\"QCL_1a2b3c4\",\"orderTime\":1545914149935808589,\"ts\":1545914149935808589}}");
            var order = Assert.IsType<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>>(received.Last()).Data;
            Assert.Equal((KucoinWebsocketOrderType.Match, KucoinOrderSide.Buy, KucoinOrderType.Limit), (order.Type, order.Side, order.OrderType));
            // The filled and remaining sizes arrive as strings and are read into nullable doubles.
            Assert.Equal((5000d, 15000d, "QCL_1a2b3c4"), (order.FilledSize.Value, order.RemainSize.Value, order.ClientOid));

            // A stopOrder on the spot advanced-orders topic must reach the stop-orders handler.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/spotMarket/advancedOrders\",\"subject\":\"stopOrder\"," +
                                "\"data\":{\"orderId\":\"vs8hoo8q2ceshiue003b67c0\",\"symbol\":\"KCS-USDT\",\"type\":\"triggered\",\"side\":\"buy\"," +
                                "\"orderPrice\":\"0.1\",\"stopPrice\":\"0.2\",\"size\":\"0.1\",\"stop\":\"entry\",\"createdAt\":1600000000000,\"ts\":1600000000000000000}}");
            var stop = Assert.IsType<KucoinPrivateWebsocketResponse<StopOrderResponse>>(received.Last()).Data;
            Assert.Equal((KucoinWebsocketOrderType.Triggered, 0.2), (stop.Type, stop.StopPrice.Value));

            // A balance on the account topic must reach the spot wallet handler.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/account/balance\",\"subject\":\"account.balance\"," +
                                "\"data\":{\"accountId\":\"5bd6e9216d99522a52e458d6\",\"currency\":\"USDT\",\"total\":\"88\",\"available\":\"88\"," +
                                "\"hold\":\"0\",\"relationEvent\":\"trade.setted\",\"time\":\"1545743136994\"}}");
            Assert.Equal(88d, Assert.IsType<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>>(received.Last()).Data.Available);

            // A position change must reach the position handler. currentQty is a number, and
            // avgEntryPrice is a string read as a decimal.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/contract/positionAll\",\"subject\":\"position.change\"," +
                                "\"data\":{\"symbol\":\"XBTUSDTM\",\"currentQty\":-3,\"avgEntryPrice\":\"62000.5\",\"isOpen\":true}}");
            var position = Assert.IsType<KucoinPrivateWebsocketResponse<KucoinPositionResponse>>(received.Last()).Data;
            Assert.Equal((-3d, 62000.5m), (position.CurrentQty, position.AvgEntryPrice));

            // Five frames give five entries, so no frame was dropped or handed to two handlers.
            Assert.Equal(5, received.Count);
        }

        [Fact]
        public async Task OrderPush_AMarketOrderStaysAMarketOrder()
        {
            // The client is created without its WPF parts. Only the state set below is in place.
            var client = ClientsWithoutWpf.Create<KucoinClient>();
            var order = new Order { Guid = "QCL_M", Instrument = new Instrument { Symbol = "BTC-USDT", Type = Constants.SPOT, Multiplier = 1 }, OrderType = OrderType.Market };
            // The order collection is a private field of CommonClient, keyed by Guid. The pushed
            // frame's clientOid, "QCL_M", equals this key.
            typeof(CommonClient).GetField("_orderCollection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, new Dictionary<string, Order> { [order.Guid] = order });
            // The status change is awaited through a TaskCompletionSource. TrySetResult keeps only
            // the first order raised.
            var changed = new TaskCompletionSource<Order>();
            client.OrderStatusChanged = (_, e) => changed.TrySetResult(((OrderStatusChangedResponse)e).Order);
            // The private push handler is called by reflection, as the socket's orders callback.
            var handler = typeof(KucoinClient).GetMethod("OnOrderResponse", BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = new UserDataWebSocketMessages { OrdersMessageHandler = a => handler.Invoke(client, new object[] { a }) };

            // The push reports the order as open with orderType "market" and carries no price.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/spotMarket/tradeOrders\",\"subject\":\"orderChange\",\"channelType\":\"private\"," +
                                "\"data\":{\"orderId\":\"m1\",\"symbol\":\"BTC-USDT\",\"type\":\"open\",\"status\":\"open\",\"side\":\"buy\",\"orderType\":\"market\"," +
                                "\"size\":\"0.5\",\"filledSize\":\"0\",\"remainSize\":\"0.5\",\"clientOid\":\"QCL_M\",\"orderTime\":1545914149935808589,\"ts\":1545914149935808589}}");

            // WaitAsync fails with a TimeoutException if no status change is raised within five
            // seconds.
            Assert.Equal(OrderType.Market, (await changed.Task.WaitAsync(TimeSpan.FromSeconds(5))).OrderType);
        }

        [Fact]
        public void WalletPush_AMarginEventOfAnUnlistedAccountReachesTheMarginAccount()
        {
            var client = ClientsWithoutWpf.Create<KucoinClient>();
            // Margin is the only sub-account, so an accountId that matches none of them has
            // nowhere else to go.
            client.SubAccounts = new Dictionary<string, SubAccount> { ["Margin"] = new SubAccount { Name = "Margin" } };
            var handler = typeof(KucoinClient).GetMethod("KucoinWebSocketWalletSpotHandler", BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = new UserDataWebSocketMessages { WalletSpotMessageHandler = a => handler.Invoke(client, new object[] { a }) };

            // The event is "margin.hold" for an account id that is not listed.
            Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/account/balance\",\"subject\":\"account.balance\"," +
                                "\"data\":{\"accountId\":\"unlisted\",\"currency\":\"USDT\",\"total\":\"7\",\"available\":\"7\"," +
                                "\"hold\":\"0\",\"relationEvent\":\"margin.hold\",\"time\":\"1545743136994\"}}");
            // total and available are both 7, so this check does not show which of the two becomes
            // the balance.
            Assert.Equal(7, client.SubAccounts["Margin"].GetAsset("USDT").Balance);
        }

        [Fact]
        public void DepthMessages_ReachEveryCallbackOfTheirSymbolAndEachSymbolsBook()
        {
            ClientsWithoutWpf.UseLogWithoutWpf();
            var client = ClientsWithoutWpf.Create<KucoinClient>();
            // The price levels and the 15 ms throttle as the client's field initializers set them.
            client.DictAskPrices = new Dictionary<double, PriceLevel>();
            // The throttle interval is a private field, so it is set by reflection.
            client.DictBidPrices = new Dictionary<double, PriceLevel>();
            typeof(KucoinClient).GetField("_minProcessInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, TimeSpan.FromMilliseconds(15));
            // The spot depth callbacks are a private map from symbol to a list of callbacks,
            // filled directly here.
            var callbacks = (ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>)typeof(CommonClient)
                .GetField("_depthSpotCallbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            var served = new List<string>();
            // BTC-USDT has two callbacks and ETH-USDT has one. Each callback records the symbol it
            // was called with.
            callbacks["BTC-USDT"] = new List<Action<string, OrderBookResult, int?>> { (symbol, _, _) => served.Add(symbol), (symbol, _, _) => served.Add(symbol) };
            callbacks["ETH-USDT"] = new List<Action<string, OrderBookResult, int?>> { (symbol, _, _) => served.Add(symbol) };
            var handler = typeof(KucoinClient).GetMethod("KucoinWebSocketDepthHandler", BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = new UserDataWebSocketMessages { DepthMessageHandler = a => handler.Invoke(client, new object[] { a }) };

            // Both frames carry the same ask level and sequence numbers, so only the symbol tells
            // them apart.
            foreach (var symbol in new[] { "BTC-USDT", "ETH-USDT" })
            {
                // A spot level2 update. Each ask is a text triple of price, size and sequence, and
                // the bid list is empty.
                Handle(handlers, 1, "{\"type\":\"message\",\"topic\":\"/market/level2:" + symbol + "\",\"subject\":\"trade.l2update\",\"data\":{\"changes\":"
                                    + "{\"asks\":[[\"18906\",\"0.00331\",\"14103845\"]],\"bids\":[]},\"sequenceEnd\":14103845,\"sequenceStart\":14103845,\"symbol\":\"" + symbol + "\"}}");
            }

            // The BTC-USDT frame reaches both of its callbacks and none of ETH-USDT's. The
            // ETH-USDT frame is served even though it follows the first at once, well inside the
            // 15 ms interval.
            Assert.Equal(new[] { "BTC-USDT", "BTC-USDT", "ETH-USDT" }, served);
        }

        #region Helpers

        /// <summary>
        /// The key, secret and passphrase match what the signature checks recompute. RequestClient
        /// is replaced so that every call goes to the test's handler.
        /// </summary>
        private static KucoinAPIProcessor Processor(Exchange exchange)
        {
            return new KucoinAPIProcessor("key-1", "secret-1", "pass-1", null)
            {
                RequestClient = new RequestClient(new HttpClient(exchange))
            };
        }

        /// <summary>
        /// A client configured as the connection does, its REST answers written by the test.
        /// </summary>
        private static KucoinClient Client(Exchange exchange)
        {
            // The client sends its REST requests through the given handler.
            var client = ClientsWithoutWpf.Create<KucoinClient>(exchange);
            // Configure takes the same credentials that Processor uses.
            client.Configure(new KucoinClientConfiguration { ApiKey = "key-1", SecretKey = "secret-1", Passphrase = "pass-1" });
            return client;
        }

        private static HttpResponseMessage Answer(HttpStatusCode status, string json)
        {
            // The JSON body is sent with the project's JSON media type.
            return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, Constants.JsonMedia) };
        }

        /// <summary>
        /// Returns the base64 of the HMAC-SHA256 of the UTF-8 text, keyed by the UTF-8 key. This is
        /// the form the KC-API-SIGN and passphrase headers are compared against.
        /// </summary>
        private static string Hmac(string key, string text)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key));
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Hands one frame to the socket client's message routing, as its socket does.
        /// </summary>
        private static void Handle(UserDataWebSocketMessages handlers, double multiplier, string message)
        {
            // Each frame gets a new socket client. Reflection reaches the private HandleMessage,
            // so any exception it throws arrives wrapped in a TargetInvocationException.
            var client = new DisposableKucoinWebSocketClient(null);
            typeof(AbstractKucoinWebSocketClient)
                .GetMethod("HandleMessage", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(client, new object[] { message, Guid.NewGuid(), handlers, multiplier, null });
        }

        /// <summary>
        /// A copy of one request as it was sent, kept for the test to read afterwards.
        /// </summary>
        private class SentRequest
        {
            public HttpMethod Method;
            public Uri Uri;
            public string Body;
            /// <summary>
            /// Multi-valued headers are joined with commas. Content headers such as Content-Type
            /// are not part of request.Headers, so they are not kept.
            /// </summary>
            public Dictionary<string, string> Headers;
        }

        /// <summary>
        /// Answers the requests in place of the exchange and keeps what was sent.
        /// </summary>
        private class Exchange : HttpMessageHandler
        {
            /// <summary>
            /// Builds the response to each request, and may look at that request to do so.
            /// </summary>
            private readonly Func<HttpRequestMessage, HttpResponseMessage> _answer;

            public Exchange(Func<HttpRequestMessage, HttpResponseMessage> answer)
            {
                _answer = answer;
            }

            public List<SentRequest> Requests { get; } = new List<SentRequest>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The body is read before the answer is returned, so the test keeps its text after
                // the call.
                Requests.Add(new SentRequest
                {
                    Method = request.Method,
                    Uri = request.RequestUri,
                    Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken),
                    Headers = request.Headers.ToDictionary(a => a.Key, a => string.Join(",", a.Value))
                });
                // The function receives the request itself, so a test can pick its answer by
                // address.
                return _answer(request);
            }
        }

        #endregion
    }
}
