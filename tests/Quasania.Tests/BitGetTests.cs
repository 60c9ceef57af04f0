/*
 * Checks the BitGet connection and client end to end over HTTP without the network. Each test
 * builds an Exchange handler that records every request and answers with canned exchange JSON. The
 * Connect helper wires that handler into a configured client and pairs the client with a
 * connection object whose constructor is skipped. Tests then assert on the URL, query, body and
 * signature headers each call sent, and on how the answered JSON is turned into candles,
 * instruments, tickers, balances and orders. Private members are reached by reflection where the
 * behaviour under test is not public. The xUnit collection attribute keeps these tests from
 * running in parallel with others that share the settings database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.BitGet;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// The BitGet connection and client as the program joins them, answering from the exchange's
    /// JSON. The client's constructor builds WPF trading options, so the client is made without it
    /// and configured; its processor sends through a handler that answers in place of the
    /// exchange.
    /// </summary>
    [Collection("Settings database")]
    public class BitGetTests
    {
        /// <summary>
        /// Credentials used twice: Connect configures the client with them, and AssertSigned checks
        /// that the same values come back in the request headers and signature.
        /// </summary>
        private const string Key = "bg-key";
        private const string Secret = "bg-secret";
        private const string Passphrase = "bg-phrase";

        /// <summary>
        /// One row per market: spot asks the spot candles path with lowercase "1h", while futures
        /// asks the mix path with "1H" and must add the USDT-FUTURES product type.
        /// </summary>
        [Theory]
        [InlineData("SPOT", "/api/v2/spot/market/candles", "1h", null)]
        [InlineData("FUTURE", "/api/v2/mix/market/candles", "1H", "USDT-FUTURES")]
        public async Task Candles_PublicRequestAndAnswerGiveTheSeriesOldestFirst(string type, string path, string granularity, string productType)
        {
            // The answer lists the newer candle (1700003600000) before the older one
            // (1700000000000), so the assertions below prove the result is reversed to oldest
            // first.
            var exchange = new Exchange(_ => (HttpStatusCode.OK,
                "{\"code\":\"00000\",\"msg\":\"success\",\"requestTime\":1700000000000,\"data\":[" +
                "[\"1700003600000\",\"36010.5\",\"36100\",\"35990\",\"36050.25\",\"12.5\",\"450000\",\"450000\"]," +
                "[\"1700000000000\",\"36000\",\"36020\",\"35900.5\",\"36010.5\",\"8\",\"288000\",\"288000\"]]}"));
            var (connection, client) = Connect(exchange);
            // A UTC start on the hour, 1699999200000 ms since the epoch; the end two hours later
            // is 1699999200000 + 7200000 = 1700006400000, and both must appear in the query.
            var start = new DateTime(2023, 11, 14, 22, 0, 0, DateTimeKind.Utc);
            var series = new DataSeriesParams
            {
                Instrument = new Instrument { Symbol = "BTCUSDT", Type = type },
                DataSeriesType = DataSeriesType.Hour,
                DataSeriesValue = 1
            };

            var candles = (await connection.GetHistoricalData(client.GetHistoricalDataRequest(series, start, start.AddHours(2)))).ToList();

            // Single also proves that a two-hour range at one hour per candle takes one request,
            // within the limit of 100.
            var request = exchange.Requests.Single();
            Assert.Equal("https://api.bitget.com" + path, request.Uri.GetLeftPart(UriPartial.Path));
            var query = request.Uri.Query;
            Assert.Contains("symbol=BTCUSDT", query);
            Assert.Contains("granularity=" + granularity, query);
            Assert.Contains("startTime=1699999200000", query);
            Assert.Contains("endTime=1700006400000", query);
            Assert.Contains("limit=100", query);
            // For spot productType is null, so the check looks for the bare "productType=" and
            // expects it absent; for futures it expects "productType=USDT-FUTURES".
            Assert.Equal(productType != null, query.Contains("productType=" + productType));
            // Market data is public, so no signature header may be sent.
            Assert.False(request.Headers.ContainsKey(BitGetApiProcessor.AccessSignHeader));

            Assert.Equal(2, candles.Count);
            // The first candle is the second answered row, whose open time is 1700000000000 ms.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), candles[0].Time);
            // Each row is read as time, open, high, low, close, volume; the sixth field "8"
            // becomes Volume, and the quote volumes that follow are not checked.
            Assert.Equal(new double?[] { 36000, 36020, 35900.5, 36010.5, 8 }, new[] { candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close, candles[0].Volume });
            Assert.Equal(36050.25, candles[1].Close);
        }

        [Fact]
        public async Task Instruments_SpotSymbolsAndFuturesContractsBecomeInstrumentsWithTickers()
        {
            // Answers by request path, so one handler serves the symbols, contracts and both
            // ticker calls; any other path gets an error code, which would show up as a failure.
            var exchange = new Exchange(request => (HttpStatusCode.OK, request.Uri.AbsolutePath switch
            {
                "/api/v2/spot/public/symbols" => "{\"code\":\"00000\",\"data\":[{\"symbol\":\"BTCUSDT\",\"baseCoin\":\"BTC\",\"quoteCoin\":\"USDT\",\"minTradeAmount\":\"0\",\"pricePrecision\":\"2\",\"quantityPrecision\":\"4\",\"quotePrecision\":\"6\",\"status\":\"online\",\"minTradeUSDT\":\"5\",\"sellLimitPriceRatio\":\"0.05\",\"orderQuantity\":\"200\",\"openTime\":\"1532454360000\"}]}",
                "/api/v2/mix/market/contracts" => "{\"code\":\"00000\",\"data\":[{\"symbol\":\"ETHUSDT\",\"baseCoin\":\"ETH\",\"quoteCoin\":\"USDT\",\"minTradeNum\":\"0.01\",\"volumePlace\":\"2\",\"pricePlace\":\"1\",\"minTradeUSDT\":\"5\",\"symbolStatus\":\"normal\"}]}",
                "/api/v2/spot/market/tickers" => "{\"code\":\"00000\",\"data\":[{\"symbol\":\"BTCUSDT\",\"lastPr\":\"36000.5\",\"baseVolume\":\"1200.5\"}]}",
                "/api/v2/mix/market/tickers" => "{\"code\":\"00000\",\"data\":[{\"symbol\":\"ETHUSDT\",\"lastPr\":\"2000.1\",\"baseVolume\":\"900\"}]}",
                _ => "{\"code\":\"40404\",\"data\":null}"
            }));
            var (connection, _) = Connect(exchange);

            var instruments = (await connection.GetInstruments()).Cast<BitGetInstrument>().ToList();
            var tickers = (await connection.GetTickers()).Cast<BitGetInstrumentTicker>().ToList();

            var spot = instruments.Single(a => a.Type == BitGetMarketType.Spot);
            Assert.Equal(("BTCUSDT", "BTC", "USDT"), (spot.Symbol, spot.BaseAsset, spot.QuoteAsset));
            // The third argument is the number of decimal places compared. The expected tick and
            // lot sizes are one unit in the last answered decimal place: pricePrecision 2 gives
            // 0.01, quantityPrecision 4 gives 0.0001, and minTradeUSDT 5 gives the notional.
            Assert.Equal(0.01, spot.TickSize, 10);
            Assert.Equal(0.0001, spot.MinLotSize, 10);
            Assert.Equal(5, spot.Notional);

            var futures = instruments.Single(a => a.Type == BitGetMarketType.UsdtFutures);
            Assert.Equal("ETHUSDT", futures.Symbol);
            // The futures contract has pricePlace 1, giving 0.1, and volumePlace 2, giving 0.01.
            Assert.Equal(0.1, futures.TickSize, 10);
            Assert.Equal(0.01, futures.MinLotSize, 10);
            // The contracts call must carry the product type as its only query parameter.
            Assert.Contains(exchange.Requests, a => a.Uri.Query == "?productType=USDT-FUTURES" && a.Uri.AbsolutePath == "/api/v2/mix/market/contracts");

            // The instrument manager pairs tickers and instruments by symbol and market type.
            var spotTicker = tickers.First(a => a.Symbol == "BTCUSDT" && a.MarketType == spot.Type);
            Assert.Equal((36000.5, 1200.5), (spotTicker.LastPrice, spotTicker.Volume));
            var futuresTicker = tickers.Single(a => a.Symbol == "ETHUSDT" && a.MarketType == futures.Type);
            Assert.Equal(2000.1, futuresTicker.LastPrice);
        }

        [Fact]
        public async Task SignedRequests_CarryKeyPassphraseTimestampAndTheSignatureOfWhatIsSent()
        {
            // GET calls get a spot asset list and POST calls an order acknowledgement, so the two
            // calls below each receive a fitting answer.
            var exchange = new Exchange(request => (HttpStatusCode.OK, request.Method == HttpMethod.Get
                ? "{\"code\":\"00000\",\"data\":[{\"coin\":\"USDT\",\"available\":\"1500.25\",\"frozen\":\"0\",\"locked\":\"0\",\"limitAvailable\":\"0\",\"uTime\":\"1700000000000\"}]}"
                : "{\"code\":\"00000\",\"data\":{\"orderId\":\"1\",\"clientOid\":\"QCL_1\"}}"));
            var (_, client) = Connect(exchange);

            // The two calls run in this order, so Requests[0] is the GET and Requests[1] is the
            // POST.
            var assets = await client.GetSpotAssets();
            await client.PostCancelSpotOrder("QCL_1", "BTCUSDT");

            Assert.Equal(1500.25, assets.Data.Single(a => a.Coin == "USDT").Available);

            var get = exchange.Requests[0];
            Assert.Equal("https://api.bitget.com/api/v2/spot/account/assets", get.Uri.AbsoluteUri);
            // A GET with no query is signed over an empty body.
            AssertSigned(get, "GET", "/api/v2/spot/account/assets", "");

            var post = exchange.Requests[1];
            Assert.Equal("https://api.bitget.com/api/v2/spot/trade/cancel-order", post.Uri.AbsoluteUri);
            // The body is compared as exact text, because the signature covers these bytes;
            // reordering the fields or dropping tpslType changes both the body and the signature.
            Assert.Equal("{\"symbol\":\"BTCUSDT\",\"clientOid\":\"QCL_1\",\"tpslType\":\"normal\"}", post.Body);
            AssertSigned(post, "POST", "/api/v2/spot/trade/cancel-order", post.Body);
        }

        [Fact]
        public async Task ErrorAnswer_BecomesABitGetExceptionWithTheExchangeCode()
        {
            // A 400 status whose body still holds the exchange error code and message.
            var exchange = new Exchange(_ => (HttpStatusCode.BadRequest, "{\"code\":\"40037\",\"msg\":\"Apikey does not exist\",\"requestTime\":1700000000000,\"data\":null}"));
            var (_, client) = Connect(exchange);

            // The error must surface as the client's own exception type, not as a raw HTTP error.
            var error = await Assert.ThrowsAsync<BitGetException>(() => client.GetSpotAssets());

            // Both the exchange code and its message must be kept in the exception text.
            Assert.Contains("40037", error.Message);
            Assert.Contains("Apikey does not exist", error.Message);
        }

        /// <summary>
        /// Submitting builds the order window's trading options (WPF) and does not run here; the
        /// cancel routes by market and order type.
        /// </summary>
        [Theory]
        [InlineData("FUTURE", false, OrderType.Limit, "/api/v2/mix/order/cancel-order", "{\"clientOid\":\"QCL_7\",\"symbol\":\"ETHUSDT\",\"productType\":\"USDT-FUTURES\",\"marginCoin\":\"USDT\"}")]
        [InlineData("FUTURE", false, OrderType.StopLimit, "/api/v2/mix/order/cancel-plan-order", "{\"orderIdList\":[{\"orderId\":\"\",\"clientOid\":\"QCL_7\"}],\"symbol\":\"ETHUSDT\",\"productType\":\"USDT-FUTURES\"}")]
        [InlineData("SPOT", false, OrderType.Market, "/api/v2/spot/trade/cancel-order", "{\"symbol\":\"ETHUSDT\",\"clientOid\":\"QCL_7\",\"tpslType\":\"normal\"}")]
        [InlineData("SPOT", false, OrderType.StopMarket, "/api/v2/spot/trade/cancel-plan-order", "{\"clientOid\":\"QCL_7\"}")]
        [InlineData("SPOT", true, OrderType.Limit, "/api/v2/margin/crossed/batch-cancel-order", "{\"symbol\":\"ETHUSDT\",\"orderId\":null,\"clientOid\":\"QCL_7\"}")]
        public async Task Orders_CancelGoesToTheEndpointOfTheOrdersMarketAndType(string type, bool isMargin, OrderType orderType, string path, string body)
        {
            // Every case gets the same acknowledgement; only the endpoint and body differ.
            var exchange = new Exchange(_ => (HttpStatusCode.OK, "{\"code\":\"00000\",\"data\":{\"orderId\":\"1\",\"clientOid\":\"QCL_7\"}}"));
            var (_, client) = Connect(exchange);
            // The order's Guid is what the cancel sends as clientOid.
            var order = new Order
            {
                Guid = "QCL_7",
                Instrument = new Instrument { Symbol = "ETHUSDT", Type = type },
                OrderType = orderType,
                IsMargin = isMargin
            };

            await client.CancelOrder(new CancelOrderRequest { Order = order });

            var request = exchange.Requests.Single();
            Assert.Equal("https://api.bitget.com" + path, request.Uri.AbsoluteUri);
            // The bodies differ by endpoint: for example, a spot plan cancel sends only the
            // clientOid, the futures plan cancel wraps it in orderIdList, and the cross-margin
            // cancel sends a null orderId.
            Assert.Equal(body, request.Body);
            AssertSigned(request, "POST", path, body);
        }

        [Fact]
        public void Orders_ABuySizedInQuoteTakesTheWholeQuoteValueOfItsBaseQuantity()
        {
            // The answer is never used, because sizing makes no request.
            var (_, client) = Connect(new Exchange(_ => (HttpStatusCode.OK, "{}")));
            var order = new Order
            {
                Instrument = new Instrument { Symbol = "BTCUSDT", Type = "SPOT", MinLotSize = 0.01 },
                OrderAction = OrderAction.Buy,
                OrderType = OrderType.StopLimit,
                QntType = QntType.BaseCurrency,
                Quantity = 2,
                StopPrice = 100
            };

            // CalculateSize is private and is found by name, so renaming it breaks this test at
            // run time rather than at compile time.
            var size = typeof(BitGetClient).GetMethod("CalculateSize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { order });

            // A stop-limit buy of 2 at stop price 100 is sized as 2 × 100 = 200 quote units;
            // MinLotSize 0.01 leaves this figure unchanged.
            Assert.Equal(200d, size);

            // A margin market buy, which is sent as a quote size, too; a market order is priced at its limit price.
            order.OrderType = OrderType.Market;
            // A market order has no trigger, so its limit price of 100 prices the quantity: 2 ×
            // 100 = 200.
            order.LimitPrice = 100;
            // The second argument is the instrument type string the method is given.
            Assert.Equal(200d, typeof(BitGetClient).GetMethod("GetMarketOrderQuoteSize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { order, "SPOT" }));
        }

        [Fact]
        public async Task Leverage_ChangeIsPostedForTheUsdtFuturesProduct()
        {
            var exchange = new Exchange(_ => (HttpStatusCode.OK, "{\"code\":\"00000\",\"data\":{\"symbol\":\"ETHUSDT\",\"marginCoin\":\"USDT\"}}"));
            var (_, client) = Connect(exchange);

            // The instrument type "FUTURE" is what selects the USDT-FUTURES product in the body.
            var changed = await client.ChangeInitialLeverage(new Instrument { Symbol = "ETHUSDT", Type = "FUTURE" }, 10);

            Assert.True(changed);
            var request = exchange.Requests.Single();
            Assert.Equal("https://api.bitget.com/api/v2/mix/account/set-leverage", request.Uri.AbsoluteUri);
            // Read back as a dictionary so that field order does not matter; the leverage must be
            // sent as the string "10", not as a number.
            var body = JsonConvert.DeserializeObject<Dictionary<string, object>>(request.Body);
            Assert.Equal(("ETHUSDT", "USDT-FUTURES", "USDT", "10"), ((string)body["symbol"], (string)body["productType"], (string)body["marginCoin"], (string)body["leverage"]));
        }

        [Fact]
        public async Task Margin_IsTheAvailableBalanceOfTheFuturesAccount()
        {
            var exchange = new Exchange(_ => (HttpStatusCode.OK, "{\"code\":\"00000\",\"data\":{\"marginCoin\":\"USDT\",\"available\":\"250.5\",\"isolatedLongLever\":\"20\"}}"));
            var (_, client) = Connect(exchange);

            // Only the "available" field of the futures account answer becomes the margin.
            Assert.Equal(250.5, await client.GetMargin(new Instrument { Symbol = "ETHUSDT", Type = "FUTURE" }));
        }

        [Fact]
        public void StreamMessages_DepthAndOrderPushesAreReadOnTheChannelsTheClientSubscribes()
        {
            // A five-level book snapshot as the stream pushes it; no client is involved, only the
            // response models.
            var depth = JsonConvert.DeserializeObject<BitGetResponse<DepthResponse>>(
                "{\"action\":\"snapshot\",\"arg\":{\"instType\":\"SPOT\",\"channel\":\"books5\",\"instId\":\"BTCUSDT\"}," +
                "\"data\":[{\"asks\":[[\"36001.5\",\"0.25\"],[\"36002\",\"1\"]],\"bids\":[[\"36000\",\"0.5\"]],\"checksum\":0,\"seq\":42,\"ts\":\"1700000000000\"}],\"ts\":1700000000001}");
            var order = JsonConvert.DeserializeObject<BitGetResponse<SpotOrderResponseItem>>(
                "{\"action\":\"snapshot\",\"arg\":{\"instType\":\"SPOT\",\"channel\":\"orders\",\"instId\":\"default\"}," +
                "\"data\":[{\"instId\":\"BTCUSDT\",\"orderId\":\"1\",\"clientOid\":\"QCL_9\",\"size\":\"0.5\",\"newSize\":\"0.5\",\"notional\":\"0\",\"orderType\":\"limit\",\"force\":\"gtc\",\"side\":\"buy\",\"fillPrice\":\"36000\",\"tradeId\":\"2\",\"baseVolume\":\"0.2\",\"fillTime\":\"1700000000000\",\"fillFee\":\"0\",\"fillFeeCoin\":\"BTC\",\"tradeScope\":\"T\",\"accBaseVolume\":\"0.2\",\"priceAvg\":\"36000\",\"status\":\"partially_filled\",\"cTime\":\"1700000000000\",\"uTime\":\"1700000000000\",\"feeDetail\":[]}],\"ts\":1700000000001}");

            // The socket subscribes Depth5 and routes a snapshot on Books5 of the spot book.
            Assert.Equal((BitGetMessageAction.SNAPSHOT, BitGetWebSocketChannel.Depth5, PortType.SpotDepth), (depth.Action, depth.Arguments.Channel, depth.Arguments.InstType));
            // The channel read from "books5" is asserted equal to both Depth5 and Books5, so those
            // two members must share one value.
            Assert.Equal(BitGetWebSocketChannel.Books5, depth.Arguments.Channel);
            Assert.Equal("BTCUSDT", depth.Arguments.InstrumentId);
            Assert.Equal(new[] { "36001.5", "0.25" }, depth.Data[0].Asks[0]);
            // "seq" is read into Sequence.
            Assert.Equal(42, depth.Data[0].Sequence);

            Assert.Equal((BitGetWebSocketChannel.Order, BitGetProductType.SPOT), (order.Arguments.Channel, order.Arguments.InstType));
            var item = order.Data.Single();
            // The text values map onto enums: "partially_filled" becomes PartiallyFilled and "gtc"
            // becomes BitGetTimeInForce.Normal.
            Assert.Equal(("QCL_9", BitGetOrderStatus.PartiallyFilled, BitGetOrderSide.buy, BitGetOrderType.limit, BitGetTimeInForce.Normal),
                (item.ClientOid, item.Status, item.Side, item.OrderType, item.Force));
            // Size arrives as the string "0.5" and is read as a number.
            Assert.Equal(0.5, item.Size);
        }

        [Fact]
        public void CrossMarginPush_AFilledOrderTakesTheFillPriceItReports()
        {
            // No exchange is wired in, because the test only hands a push message to the client.
            var client = ClientsWithoutWpf.Create<BitGetClient>();
            var order = new Order { Guid = "QCL_X", OrderType = OrderType.Market };
            // Seeds the base client's private order dictionary, keyed by Guid, so the push's
            // clientOid "QCL_X" finds this order.
            typeof(CommonClient).GetField("_orderCollection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, new Dictionary<string, Order> { [order.Guid] = order });
            // A do-nothing handler, so the client has a listener to report the status change to.
            client.OrderStatusChanged = (_, _) => { };
            var push = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossOrderResponseItem>>("{\"action\":\"snapshot\",\"arg\":{\"instType\":\"MARGIN\",\"channel\":\"orders-crossed\",\"instId\":\"BTCUSDT\"}," +
                "\"data\":[{\"orderId\":\"11\",\"clientOid\":\"QCL_X\",\"orderType\":\"market\",\"side\":\"buy\",\"baseSize\":\"0.5\",\"fillPrice\":\"36000.5\",\"status\":\"filled\",\"uTime\":\"1700000000\",\"feeDetail\":[]}],\"ts\":1700000000001}");

            // The private handler for cross-margin order pushes, invoked by name.
            typeof(BitGetClient).GetMethod("OnMarginCrossOrdersMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { push });

            // The push's "filled" status and its fillPrice 36000.5 must both land on the tracked
            // order.
            Assert.Equal((OrderState.Filled, 36000.5), (order.OrderState, order.FillPrice));
        }

        /// <summary>
        /// A new connection has no instrument list: the connect still syncs the open orders,
        /// instruments and balances, with no symbols to ask margin orders for. Its private stream
        /// needs a key and the exchange, so the client has none and the connect ends in its catch,
        /// whose message box is WPF.
        /// </summary>
        [Fact]
        public async Task Connect_WithoutAnInstrumentListGoesOnWithNoDefaultSymbols()
        {
            // Disposed at the end of the test, which releases the settings database it set up.
            using var database = new SettingsDatabaseWithConnection();
            // The plan-order endpoint answers an object with an empty orderList, the two futures
            // pending endpoints answer an empty object, and every other path answers an empty
            // array.
            var exchange = new Exchange(request => (HttpStatusCode.OK, request.Uri.AbsolutePath switch
            {
                "/api/v2/spot/trade/current-plan-order" => "{\"code\":\"00000\",\"data\":{\"orderList\":[]}}",
                "/api/v2/mix/order/orders-pending" or "/api/v2/mix/order/orders-plan-pending" => "{\"code\":\"00000\",\"data\":{}}",
                _ => "{\"code\":\"00000\",\"data\":[]}"
            }));
            // An empty API key is what this test gives the client.
            var (_, client) = Connect(exchange, "");

            await Assert.ThrowsAsync<FileNotFoundException>(() => client.ConnectAsync());

            var paths = exchange.Requests.Select(a => a.Uri.AbsolutePath).ToList();
            // Compared as an exact sequence, so both the order of the connect's steps and their
            // count are fixed: open orders, plan orders and futures orders first, then margin
            // tiers, then instruments, then the three balance calls.
            Assert.Equal(new[]
            {
                "/api/v2/spot/trade/open-orders", "/api/v2/spot/trade/current-plan-order", "/api/v2/mix/order/orders-pending",
                "/api/v2/mix/order/orders-plan-pending", "/api/v2/margin/crossed/tier-data",
                "/api/v2/spot/public/symbols", "/api/v2/mix/market/contracts",
                "/api/v2/spot/account/assets", "/api/v2/mix/account/accounts", "/api/v2/margin/crossed/account/assets"
            }, paths);
        }

        /// <summary>
        /// The spot orders read at connect: a market order is a stop market order only when a
        /// price trigger placed it, as its client id marks.
        /// </summary>
        [Fact]
        public async Task OrdersReadAtConnect_ASpotMarketOrderIsAStopOnlyWhenATriggerPlacedIt()
        {
            ClientsWithoutWpf.UseLogWithoutWpf();
            // A stored spot instrument for BTCUSDT, which gives the order sync a symbol to ask
            // about.
            using var database = new SettingsDatabaseWithConnection(new Instrument { Symbol = "BTCUSDT", Type = "SPOT" });
            // Two market orders that differ only by clientOid; the second carries the
            // price-trigger marker in its id.
            static string Market(string clientOid) => "{\"symbol\":\"BTCUSDT\",\"clientOid\":\"" + clientOid + "\",\"orderType\":\"market\",\"side\":\"buy\"," +
                                                       "\"status\":\"live\",\"priceAvg\":\"42000\",\"size\":\"1\",\"basePrice\":\"42000\",\"cTime\":\"1700000000000\"}";
            var exchange = new Exchange(request => (HttpStatusCode.OK, request.Uri.AbsolutePath switch
            {
                "/api/v2/spot/trade/open-orders" => "{\"code\":\"00000\",\"data\":[" + Market("QCL_manual") + "," + Market("QCL_isolated_priceTriggerOrder") + "]}",
                "/api/v2/spot/trade/current-plan-order" => "{\"code\":\"00000\",\"data\":{\"orderList\":[]}}",
                "/api/v2/mix/order/orders-pending" or "/api/v2/mix/order/orders-plan-pending" => "{\"code\":\"00000\",\"data\":{}}",
                _ => "{\"code\":\"00000\",\"data\":[]}"
            }));
            var (_, client) = Connect(exchange);
            // Ties the client to the connection id the database stored.
            client.ConnectionId = database.ConnectionId;
            var orders = new List<Order>();
            // Collects each order the client reports, in report order.
            client.OrderStatusChanged = (_, e) => orders.Add(((OrderStatusChangedResponse)e).Order);

            // An empty symbol list for this call.
            await client.TransactionsGetAsync(new List<string>());

            // The reports follow the answer's order: the manual order stays Market, and the
            // triggered one becomes StopMarket.
            Assert.Equal(new[] { OrderType.Market, OrderType.StopMarket }, orders.Select(a => a.OrderType));
        }

        /// <summary>
        /// The Connections list shows the new status of the last change: Connecting while the
        /// client connects, then Connected, or Disconnected when the client is refused. A stored
        /// instrument spares the connect its default instruments.
        /// </summary>
        [Theory]
        [InlineData(true, ConnectionStatus.Connected)]
        [InlineData(false, ConnectionStatus.Disconnected)]
        public async Task Connect_ReportsConnectingThenItsOutcome(bool accepted, ConnectionStatus outcome)
        {
            ClientsWithoutWpf.UseLogWithoutWpf();
            using var database = new SettingsDatabaseWithConnection(new Instrument { Symbol = "BTCUSDT", Type = "SPOT" });
            // The client's connect returns Accepts directly, so no request is made.
            var client = ClientsWithoutWpf.Create<AnsweringBitGetClient>();
            client.Accepts = accepted;
            // The connection's constructor is skipped, and only the fields this test needs are
            // set.
            var connection = (BitGet)RuntimeHelpers.GetUninitializedObject(typeof(BitGet));
            connection.Client = client;
            connection.Id = database.ConnectionId;
            var changes = new List<(ConnectionStatus, ConnectionStatus)>();
            EventHandler<ConnectionStatusChangeEventArgs> record = (_, e) => changes.Add((e.OldStatus, e.NewStatus));
            // Session.Instance is shared, so the handler is removed in finally; otherwise it would
            // keep recording changes from later tests.
            Session.Instance.ConnectionStatusChange += record;
            try
            {
                // The connection's result must match the client's answer.
                Assert.Equal(accepted, await connection.Connect());
            }
            finally
            {
                Session.Instance.ConnectionStatusChange -= record;
            }

            // Exactly two changes, in order: Disconnected to Connecting, then Connecting to the
            // outcome.
            Assert.Equal(new[] { (ConnectionStatus.Disconnected, ConnectionStatus.Connecting), (ConnectionStatus.Connecting, outcome) }, changes);
        }

        /// <summary>
        /// The instruments view's types: ALL lists every instrument, SPOT the spot pairs and
        /// FUTURE the USDT futures.
        /// </summary>
        [Fact]
        public void InstrumentsView_AllListsEveryTypeAndSpotTheSpotPairs()
        {
            // Built without a constructor; only FillTypes and the filter are exercised.
            var manager = (ListedInstruments)RuntimeHelpers.GetUninitializedObject(typeof(ListedInstruments));
            var spot = new BitGetInstrumentViewModel(new BitGetInstrument { Symbol = "BTCUSDT", Type = BitGetMarketType.Spot });
            var futures = new BitGetInstrumentViewModel(new BitGetInstrument { Symbol = "BTCUSDT", Type = BitGetMarketType.UsdtFutures });

            var types = manager.Types();

            Assert.Equal(new[] { "ALL", "SPOT", "FUTURE" }, types);
            var listed = types.Select(type => (manager.Lists(type, spot), manager.Lists(type, futures)));
            // ALL lists both view models, SPOT only the spot one, and FUTURE only the USDT futures
            // one.
            Assert.Equal(new[] { (true, true), (true, false), (false, true) }, listed);
        }

        private static void AssertSigned(Sent request, string method, string path, string body)
        {
            Assert.Equal(Key, request.Headers[BitGetApiProcessor.AccessKeyHeader]);
            Assert.Equal(Passphrase, request.Headers[BitGetApiProcessor.AccessPassphraseHeader]);
            var timestamp = request.Headers[BitGetApiProcessor.AccessTimestampHeader];
            // The timestamp must be epoch milliseconds from within the last minute, which ties it
            // to this run.
            Assert.InRange(long.Parse(timestamp), DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeMilliseconds(), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Secret));
            // The signature is rebuilt as Base64 of HMAC-SHA256 over timestamp + method + path +
            // body, keyed with the secret, and must match the header exactly.
            var expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(timestamp + method + path + body)));
            Assert.Equal(expected, request.Headers[BitGetApiProcessor.AccessSignHeader]);
        }

        /// <summary>
        /// The connection with its client, configured with keys; the client sends through the
        /// given exchange.
        /// </summary>
        private static (BitGet Connection, OfflineBitGetClient Client) Connect(Exchange exchange, string key = Key)
        {
            // The client is created without its usual constructor path and then configured with
            // the keys.
            var client = ClientsWithoutWpf.Create<OfflineBitGetClient>();
            client.Configure(new BitGetClientConfiguration { ApiKey = key, SecretKey = Secret, Passphrase = Passphrase });
            // Must come after Create, so the replaced request client is the one every later call
            // uses.
            client.SendThrough(exchange);
            // The connection is built without its constructor and holds only the client, which is
            // all GetHistoricalData, GetInstruments and GetTickers need in these tests.
            var connection = (BitGet)RuntimeHelpers.GetUninitializedObject(typeof(BitGet));
            connection.Client = client;
            return (connection, client);
        }

        private sealed class OfflineBitGetClient : BitGetClient
        {
            public void SendThrough(HttpMessageHandler handler)
            {
                // Replaces the processor's request client with one over the given handler, so
                // every request goes to the Exchange instead of the network.
                _apiProcessor.RequestClient = new RequestClient(new HttpClient(handler));
            }
        }

        /// <summary>A client whose connect is accepted or refused as the test says.</summary>
        private sealed class AnsweringBitGetClient : BitGetClient
        {
            public bool Accepts;

            public override Task<bool> Connect(IRequest request) => Task.FromResult(Accepts);
        }

        /// <summary>
        /// The manager as its view uses it: the types it offers and the filter of its list.
        /// </summary>
        private sealed class ListedInstruments : BitGetInstrumentManager
        {
            /// <summary>
            /// Passes null to the base constructor; the tests call only FillTypes and
            /// FilterInstrument.
            /// </summary>
            private ListedInstruments() : base(null)
            {
            }

            public List<string> Types()
            {
                // TypesItems is filled by FillTypes, so it must run before the list is read.
                FillTypes();
                return TypesItems.ToList();
            }

            /// <summary>
            /// The filter with the type selected; the selection's setter refreshes the WPF view.
            /// </summary>
            public bool Lists(string type, BitGetInstrumentViewModel instrument)
            {
                // Sets the backing field directly so that the filter sees the type.
                _selectedType = type;
                return FilterInstrument(instrument);
            }
        }

        private sealed class Sent
        {
            public HttpMethod Method;
            public Uri Uri;
            public Dictionary<string, string> Headers;
            public string Body;
        }

        /// <summary>
        /// Records each request and answers it with the status and JSON the test gives.
        /// </summary>
        private sealed class Exchange : HttpMessageHandler
        {
            /// <summary>
            /// Gets the recorded request, so an answer can depend on its method or path.
            /// </summary>
            private readonly Func<Sent, (HttpStatusCode, string)> _answer;

            public Exchange(Func<Sent, (HttpStatusCode, string)> answer)
            {
                _answer = answer;
            }

            public List<Sent> Requests { get; } = new List<Sent>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Headers with several values are joined by commas, and a request without content
                // records an empty body, which is what AssertSigned expects for a GET.
                var sent = new Sent
                {
                    Method = request.Method,
                    Uri = request.RequestUri,
                    Headers = request.Headers.ToDictionary(a => a.Key, a => string.Join(",", a.Value)),
                    Body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)
                };
                // Recorded before answering, so a request is in the list even when its answer
                // makes the client throw.
                Requests.Add(sent);
                var (status, json) = _answer(sent);
                // Every answer is sent as UTF-8 JSON with the status the test chose.
                return new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            }
        }
    }
}
