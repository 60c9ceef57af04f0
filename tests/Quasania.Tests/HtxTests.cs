/*
 * These tests check the HTX endpoints, the request signing of HtxAPIProcessor, the JSON models for
 * REST answers and socket pushes, the candle requests HtxClient builds, and how socket messages
 * reach their handler. REST traffic goes either to an HttpListener on a free loopback port, so the
 * raw signed query can be read, or through the Exchange handler, which records each address and
 * answers with an empty list. The socket test runs a TLS WebSocketServer on loopback and pushes
 * one gzipped message to the client. FreePort and StartListener supply the ports, and tests that
 * would read an answer catch the resulting exception with Record.ExceptionAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Htx;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using WebSocketSharp.Server;

namespace Quasania.Tests
{
    /// <summary>
    /// HTX through the pieces that run without WPF: its endpoints, its API processor (against a
    /// listener on this machine), and its models reading answers and pushes in the exchange's
    /// format. The client and the connection hold WPF types and do not run here.
    /// </summary>
    public class HtxTests
    {
        [Fact]
        public void Endpoints_PairEachPathWithItsHostAndWriteTheKlineQuery()
        {
            // The start is UTC, so the query's "from" is its plain Unix seconds; "to" is five
            // hours later, 18000 seconds on (1704171600 − 1704153600).
            var from = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            // Hour1 is written as HTX's "60min", and ContractCode goes into contract_code;
            // Instrument is filled only because the request type carries it.
            var kline = HtxEndpoints.General.GetKlinesCandlesticks(new HtxSwapKlineRequest
            {
                ContractCode = "BTC-USDT",
                Period = KlineInterval.Hour1,
                From = from,
                To = from.AddHours(5),
                Instrument = new Instrument { Symbol = "BTC-USDT" }
            });

            // Swap paths go to the futures host, the period is HTX's text and times are seconds.
            Assert.Equal("https://api.hbdm.com/linear-swap-ex/market/history/kline?contract_code=BTC-USDT&period=60min&from=1704153600&to=1704171600",
                kline.Uri.AbsoluteUri);
            // The order id becomes a path segment and the symbol a query parameter, on the spot
            // host.
            Assert.Equal("https://api.huobi.pro/v1/order/orders/42/submitcancel?symbol=btcusdt",
                HtxEndpoints.Trade.CancelSpotOrder("42", "btcusdt").Uri.AbsoluteUri);
            // Futures trading uses the cross-margin order path on the futures host, with no query.
            Assert.Equal("https://api.hbdm.com/linear-swap-api/v1/swap_cross_order", HtxEndpoints.Trade.CreateFutureOrder().Uri.AbsoluteUri);
            Assert.Equal("https://api.huobi.pro/market/get-product-configs", HtxEndpoints.General.GetMarketSymbolSpot().Uri.AbsoluteUri);
            // The private spot stream is the v2 socket on the spot host, while the public stream
            // is the linear swap socket on the futures host.
            Assert.Equal("wss://api.huobi.pro/ws/v2", HtxEndpoints.WebSocket.GetSpotPrivateStream().Uri.AbsoluteUri);
            Assert.Equal("wss://api.hbdm.com/linear-swap-ws", HtxEndpoints.WebSocket.GetPublicStream().Uri.AbsoluteUri);
        }

        [Fact]
        public async Task APIProcessor_SignsAPrivateRequestWithTheSortedParameters()
        {
            using var listener = StartListener(out var prefix);
            // Waiting starts before the request is sent, so an early request is not missed.
            var received = listener.GetContextAsync();
            var processor = new HtxAPIProcessor("key-1", "secret-1", null) { RequestClient = new RequestClient() };
            // Parameters security marks this endpoint to be signed in its query string rather than
            // in headers.
            var endpoint = new EndpointData(new Uri(prefix + "v1/order/openOrders?symbol=btcusdt"), EndpointSecurityType.Parameters);

            var sending = processor.ProcessGetRequest<BaseCollectionResponse<HtxSpotOrder>>(endpoint);
            // If sending ends first, it failed before any request arrived; awaiting it rethrows
            // that error, so the test reports the cause instead of waiting forever on received.
            if (await Task.WhenAny(received, sending) == sending)
            {
                await sending;
            }
            var context = await received;
            var rawUrl = context.Request.RawUrl;
            // Closing the response with no body ends the exchange; the processor's reading of the
            // empty answer then fails, and the next line absorbs that.
            context.Response.Close();
            // Reading the answer can open a WPF message box, so that part does not load here.
            await Record.ExceptionAsync(() => sending);

            // The parameters are sent sorted, then the Base64 HMAC-SHA256 of method, host, path and
            // those parameters.
            var path = rawUrl.Substring(0, rawUrl.IndexOf('?'));
            // The query comes out in ordinal order: uppercase names sort before lowercase, which
            // is why "symbol" follows "Timestamp" and only Signature comes after it.
            var parameters = rawUrl.Substring(rawUrl.IndexOf('?') + 1).Split('&');
            Assert.Equal("/v1/order/openOrders", path);
            Assert.Equal(new[] { "AccessKeyId=key-1", "SignatureMethod=HmacSHA256", "SignatureVersion=2" }, parameters.Take(3));
            Assert.StartsWith("Timestamp=", parameters[3]);
            Assert.Equal("symbol=btcusdt", parameters[4]);
            Assert.StartsWith("Signature=", parameters[5]);
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-1"));
            // The signed text is method, host without port, path, and the five unsigned
            // parameters, each separated by a newline; the Signature parameter itself is left out.
            var signed = "GET\n127.0.0.1\n" + path + "\n" + string.Join("&", parameters.Take(5));
            // The Base64 signature can hold '+', '/' and '=', so it travels escaped and is
            // unescaped before comparing.
            Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))),
                Uri.UnescapeDataString(parameters[5].Substring("Signature=".Length)));
        }

        [Fact]
        public void MarketAnswers_ReadIntoCandlesInstrumentsAndTickers()
        {
            // The candle's "id" is its open time in Unix seconds, the same value as the request
            // start in the endpoint test.
            var klines = JsonConvert.DeserializeObject<HtxSwapKlineResponse>(@"{""ch"":""market.BTC-USDT.kline.60min"",""status"":""ok"",
                ""data"":[{""id"":1704153600,""open"":42000.5,""close"":42100,""low"":41900,""high"":42200.1,""amount"":12.5,""vol"":12500,""count"":321}]}");
            IHistoricalCandle candle = Assert.Single(klines.Data);
            Assert.Equal(new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), candle.Time);
            // The order is open, high, low, close, volume; volume comes from "amount" (12.5), not
            // from "vol" (12500).
            Assert.Equal(new double?[] { 42000.5, 42200.1, 41900, 42100, 12.5 }, new[] { candle.Open, candle.High, candle.Low, candle.Close, candle.Volume });
            Assert.Equal(321, candle.Count);

            // The spot symbol list under the endpoint's own names, the swap contract list.
            var spot = Assert.Single(JsonConvert.DeserializeObject<BaseCollectionResponse<HtxSpotSymbolInfo>>(@"{""status"":""ok"",""data"":[{
                ""base-currency"":""btc"",""quote-currency"":""usdt"",""price-precision"":2,""amount-precision"":4,""value-precision"":8,
                ""symbol-partition"":""main"",""symbol"":""btcusdt"",""state"":""online""}]}").Data);
            // Bc and Qc take base-currency and quote-currency, and Tpp and Tap take the price and
            // amount precisions as nullable numbers.
            Assert.Equal(("btcusdt", "online", "btc", "usdt", 2, 4), (spot.Symbol, spot.State, spot.Bc, spot.Qc, spot.Tpp.Value, spot.Tap.Value));
            var swap = Assert.Single(JsonConvert.DeserializeObject<BaseCollectionResponse<HtxSwapContractInfo>>(@"{""status"":""ok"",""data"":[{
                ""symbol"":""BTC"",""contract_code"":""BTC-USDT"",""contract_size"":0.001,""price_tick"":0.1,""contract_status"":1,
                ""trade_partition"":""USDT"",""business_type"":""swap""}]}").Data);
            // Size and tick are read as decimals, so 0.001 and 0.1 compare exactly.
            Assert.Equal(("BTC-USDT", 0.001m, 0.1m, 1, "USDT"), (swap.ContractCode, swap.ContractSize, swap.PriceTick, swap.ContractStatus, swap.TradePartition));

            // The view model's tick and lot sizes: precisions for spot, the contract for futures.
            var spotVm = new HtxInstrumentViewModel(new HtxInstrument { Type = MarketType.Spot, Symbol = spot.Symbol, Bc = spot.Bc, Qc = spot.Qc, Tpp = spot.Tpp, Tap = spot.Tap, Minov = 5 });
            // A price precision of 2 gives a tick of 0.01 and an amount precision of 4 gives a lot
            // of 0.0001; Notional is the Minov value, 5.
            Assert.Equal(("btc", "usdt", 0.01, 0.0001, 5d), (spotVm.Base, spotVm.Quote, spotVm.TickSize, spotVm.MinLotSize, spotVm.Notional));
            var swapVm = new HtxInstrumentViewModel(new HtxInstrument
            {
                Type = MarketType.Future, Symbol = swap.ContractCode, ExchangeSymbol = swap.Symbol, TradePartition = swap.TradePartition,
                PriceTick = swap.PriceTick, ContractSize = swap.ContractSize
            });
            // For a future, Base is the exchange symbol "BTC", Quote the trade partition, the tick
            // is PriceTick and the lot is ContractSize.
            Assert.Equal(("BTC", "USDT", 0.1, 0.001), (swapVm.Base, swapVm.Quote, swapVm.TickSize, swapVm.MinLotSize));

            // Spot tickers come in "data", swap tickers in "ticks" with their numbers as text.
            var spotTicker = Assert.Single(JsonConvert.DeserializeObject<BaseCollectionResponse<HtxSpotTickerInfo>>(
                @"{""status"":""ok"",""data"":[{""symbol"":""btcusdt"",""open"":41000,""close"":42100.5,""amount"":812.25,""vol"":34000000}]}").Data);
            // Volume24h is read from "amount" (812.25), not from "vol".
            Assert.Equal(("btcusdt", 42100.5, 812.25), (spotTicker.Symbol, spotTicker.Close, spotTicker.Volume24h));
            var swapTicker = Assert.Single(JsonConvert.DeserializeObject<BaseCollectionResponse<HtxFuturesTickerInfo>>(
                @"{""status"":""ok"",""ticks"":[{""contract_code"":""BTC-USDT"",""close"":""42099.9"",""amount"":""1520.5"",""vol"":""1520500""}]}").Ticks);
            // The text numbers are parsed to doubles: LastPrice comes from "close" and Vol24 from
            // "amount".
            Assert.Equal(("BTC-USDT", 42099.9, 1520.5), (swapTicker.ContractCode, swapTicker.LastPrice, swapTicker.Vol24));
        }

        [Fact]
        public void Pushes_ReadDepthLevelsTradesAndOrderUpdates()
        {
            // Each level is a [price, size] pair, and bids and asks keep the order they arrive in.
            var depth = JsonConvert.DeserializeObject<BaseApiResponse<HtxDepthTick>>(@"{""ch"":""market.btcusdt.mbp.refresh.20"",""ts"":1704153600000,
                ""tick"":{""seqNum"":100,""bids"":[[42000.1,0.5],[42000,1.25]],""asks"":[[42001,0.75]]}}");
            Assert.Equal(new[] { (42000.1, 0.5), (42000d, 1.25) }, depth.Tick.Bids.Select(a => (a.Price, a.Size)));
            Assert.Equal(new[] { (42001d, 0.75) }, depth.Tick.Asks.Select(a => (a.Price, a.Size)));

            // Trade amount and quantity arrive as text and are read as numbers.
            var trades = JsonConvert.DeserializeObject<HtxTradeUpdate>(@"{""ch"":""market.BTC-USDT.trade.detail"",""tick"":{""id"":1,""ts"":1704153600000,
                ""data"":[{""amount"":""2"",""quantity"":""0.002"",""ts"":1704153600123,""price"":42000.5,""direction"":""buy""}]}}");
            var trade = Assert.Single(trades.Tick.Data);
            Assert.Equal((42000.5, 2d, 0.002), (trade.Price, trade.Amount, trade.Quantity));
            // Time comes from the trade's own millisecond "ts", 123 ms after the tick's.
            Assert.Equal(new DateTime(2024, 1, 2, 0, 0, 0, 123, DateTimeKind.Utc), trade.Time);

            // Spot order pushes carry their fields under "data", with prices and sizes as text.
            var spotOrder = JsonConvert.DeserializeObject<BaseApiResponse<HtxSpotOrderUpdate>>(@"{""action"":""push"",""ch"":""orders#btcusdt"",""data"":{
                ""eventType"":""trigger"",""symbol"":""btcusdt"",""orderId"":27163533,""clientOrderId"":""QCL_2"",""type"":""buy-stop-limit"",
                ""orderStatus"":""submitted"",""orderPrice"":""42000"",""orderSize"":""0.5"",""tradePrice"":""41999.5"",""tradeVolume"":""0.1"",""tradeTime"":1704153600500}}");
            // OrderId and TradePrice are nullable, while OrderSize is read directly from "0.5".
            Assert.Equal(("trigger", 27163533L, "QCL_2", "buy-stop-limit", 0.5, 41999.5), (spotOrder.Data.EventType, spotOrder.Data.OrderId.Value,
                spotOrder.Data.ClientOrderId, spotOrder.Data.Type, spotOrder.Data.OrderSize, spotOrder.Data.TradePrice.Value));

            // Futures order pushes carry their fields at the top level, next to "op" and "topic",
            // not under "data".
            var futureOrder = JsonConvert.DeserializeObject<HtxFutureOrderUpdate>(@"{""op"":""notify"",""topic"":""orders_cross.btc-usdt"",
                ""contract_code"":""BTC-USDT"",""volume"":3,""price"":42000,""order_price_type"":""limit"",""direction"":""sell"",""status"":6,
                ""order_id"":918800256249405440,""order_id_str"":""918800256249405440"",""client_order_id"":57012021022,""order_source"":""api"",
                ""created_at"":1704153600000,""trade_avg_price"":42001.5}");
            // The numeric client_order_id is read into a string, and the status stays the number
            // 6.
            Assert.Equal(("BTC-USDT", "918800256249405440", "57012021022", "sell", 6, 42001.5), (futureOrder.ContractCode, futureOrder.OrderIdStr,
                futureOrder.ClientOrderId, futureOrder.Direction, futureOrder.Status, futureOrder.TradeAvgPrice.Value));
        }

        [Fact]
        public void OrderReplies_GiveTheOpenOrdersAndTheOrderIdOfSpotAndFuturesAnswersAndTheirErrors()
        {
            // Open orders use hyphenated names, with price as decimal text and created-at kept as
            // raw milliseconds.
            var openOrders = JsonConvert.DeserializeObject<BaseCollectionResponse<HtxSpotOrder>>(@"{""status"":""ok"",""data"":[{""id"":59378,
                ""client-order-id"":""QCL_1"",""account-id"":100009,""symbol"":""btcusdt"",""type"":""buy-limit"",""state"":""submitted"",
                ""source"":""spot-api"",""price"":""100.1"",""amount"":""0.5"",""created-at"":1494901162595}]}");
            var order = Assert.Single(openOrders.Data);
            Assert.Equal((59378L, "QCL_1", 100009L, "buy-limit", 100.1m, 1494901162595L),
                (order.OrderId, order.ClientOrderId, order.AccountId, order.Type, order.Price, order.CreatedAt));

            // A spot placement answers with the bare id string as "data", and it still lands in
            // Data.OrderId.
            var spot = JsonConvert.DeserializeObject<HtxOrderResponse>(@"{""status"":""ok"",""data"":""59378""}");
            Assert.Equal("59378", spot.Data.OrderId);

            // A futures placement answers with an object, and its ids end up as text in the same
            // Data fields.
            var future = JsonConvert.DeserializeObject<HtxOrderResponse>(@"{""status"":""ok"",""data"":{""order_id"":918800256249405440,
                ""order_id_str"":""918800256249405440"",""client_order_id"":57012021022},""ts"":1704153600000}");
            Assert.Equal(("918800256249405440", "57012021022"), (future.Data.OrderId, future.Data.ClientOrderId));

            // A conditional-order answer has only a client id, so OrderId stays null.
            var conditional = JsonConvert.DeserializeObject<HtxOrderResponse>(@"{""code"":200,""data"":{""clientOrderId"":""QCL_3""}}");
            Assert.Null(conditional.Data.OrderId);
            Assert.Equal("QCL_3", conditional.Data.ClientOrderId);

            // Spot and futures errors come under different names and land in the same fields.
            var spotError = JsonConvert.DeserializeObject<HtxOrderResponse>(@"{""status"":""error"",""err-code"":""order-value-min-error"",""err-msg"":""too small"",""data"":null}");
            // The spot error is read from err-code and err-msg, and its null data gives a null
            // Data.
            Assert.Equal(("order-value-min-error", "too small"), (spotError.ErrorCode, spotError.ErrorMessage));
            Assert.Null(spotError.Data);
            var futureError = JsonConvert.DeserializeObject<HtxOrderResponse>(@"{""status"":""error"",""err_code"":1047,""err_msg"":""Insufficient margin""}");
            // The futures err_code is a number and comes out as the text "1047".
            Assert.Equal(("1047", "Insufficient margin"), (futureError.ErrorCode, futureError.ErrorMessage));
        }

        [Fact]
        public async Task Candles_TakeTheSeriesSizeAsItsIntervalAndAreAskedWithoutKeys()
        {
            var requests = new List<Uri>();
            // Every HTTP request the client makes passes through Exchange, which records its
            // address.
            var client = ClientsWithoutWpf.Create<HtxClient>(new Exchange(requests));
            client.Configure(new HtxClientConfiguration());
            // Type "FUTURE" makes the client build a swap kline request, which the cast below
            // relies on.
            var swap = new Instrument { Symbol = "BTC-USDT", Type = "FUTURE" };
            var start = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc);

            var sizes = new[]
            {
                (DataSeriesType.Minute, 1), (DataSeriesType.Minute, 5), (DataSeriesType.Minute, 60), (DataSeriesType.Hour, 1),
                (DataSeriesType.Hour, 4), (DataSeriesType.Day, 1), (DataSeriesType.Week, 1)
            };
            // The cast throws if any size produces a request of another type.
            var periods = sizes.Select(a => ((HtxSwapKlineRequest)client.GetHistoricalDataRequest(
                new DataSeriesParams { Instrument = swap, DataSeriesType = a.Item1, DataSeriesValue = a.Item2 }, start, start.AddHours(1))).Period);
            // Sixty minutes maps to the same Hour1 as one hour.
            Assert.Equal(new[] { KlineInterval.Min1, KlineInterval.Min5, KlineInterval.Hour1, KlineInterval.Hour1, KlineInterval.Hour4, KlineInterval.Day1, KlineInterval.W1 },
                periods);

            // A connection without keys asks the public kline path as it stands, unsigned. Reading
            // the answer can open a WPF message box, so that part does not load here.
            var request = client.GetHistoricalDataRequest(new DataSeriesParams { Instrument = swap, DataSeriesType = DataSeriesType.Minute, DataSeriesValue = 1 },
                start, start.AddMinutes(2));
            // Exchange answers with an empty list, so no candles come back.
            await Record.ExceptionAsync(() => client.GetHistoricalData(request));

            // Two minutes puts "to" 120 seconds after "from". Single proves that one request was
            // made, and the query carries no signing parameters.
            Assert.Equal("https://api.hbdm.com/linear-swap-ex/market/history/kline?contract_code=BTC-USDT&period=1min&from=1704153600&to=1704153720",
                Assert.Single(requests).AbsoluteUri);
        }

        [Fact]
        public async Task SocketMessages_GoToTheHandlerOfTheirChannel()
        {
            ClientsWithoutWpf.UseLogWithoutWpf();
            // The client asks for TLS, so the exchange here is a TLS socket server on this machine.
            var port = FreePort();
            // The RSA key signs a self-signed certificate valid from a day before now to a day
            // after.
            using var key = RSA.Create(2048);
            var server = new WebSocketServer(IPAddress.Loopback, port, true);
            server.SslConfiguration.ServerCertificate = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
            // The server accepts only TLS 1.3.
            server.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls13;
            // The Push service on "/" sends only what the test broadcasts.
            server.AddWebSocketService<Push>("/");
            server.Start();
            // RunContinuationsAsynchronously keeps the test's continuation off the socket thread
            // that calls TrySetResult.
            var received = new TaskCompletionSource<HtxTradeUpdate>(TaskCreationOptions.RunContinuationsAsynchronously);
            var sockets = new DisposableHtxWebSocketClient(ClientsWithoutWpf.Create<HtxClient>());
            try
            {
                // TrySetResult keeps any later trade message from throwing once the first one has
                // been taken.
                var messages = new UserDataWebSocketMessages { TradeMessageHandler = update => received.TrySetResult(update) };
                // ConnectToWebSocket is non-public, so it is invoked by reflection with the
                // address, a new Guid, the handlers, the future market type, 1.0 and two nulls.
                typeof(AbstractHtxWebSocketClient).GetMethod("ConnectToWebSocket", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(sockets, new object[] { new Uri($"wss://127.0.0.1:{port}/"), Guid.NewGuid(), messages, MarketType.Future, 1.0, null, null });

                // Market pushes come gzipped with their channel in "ch"; the symbol is taken from it.
                var trade = @"{""ch"":""market.BTC-USDT.trade.detail"",""ts"":1704153600123,""tick"":{""id"":1,""ts"":1704153600123,
                    ""data"":[{""amount"":""2"",""quantity"":""0.002"",""ts"":1704153600123,""price"":42000.5,""direction"":""buy""}]}}";
                using var zipped = new MemoryStream();
                // leaveOpen keeps zipped usable, and disposing the GZipStream writes the gzip
                // trailer before ToArray reads the bytes.
                using (var gzip = new GZipStream(zipped, CompressionLevel.Fastest, true))
                {
                    gzip.Write(Encoding.UTF8.GetBytes(trade));
                }
                // The bytes go as one binary message to each session open at that moment.
                server.WebSocketServices["/"].Sessions.Broadcast(zipped.ToArray());

                // The wait gives up after ten seconds rather than hanging the test run.
                var update = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                var tick = Assert.Single(update.Tick.Data);
                // The trade's Symbol is not in its data; it comes from the channel name
                // "market.BTC-USDT.trade.detail".
                Assert.Equal(("BTC-USDT", 42000.5), (tick.Symbol, tick.Price));
            }
            finally
            {
                // The client is closed before the server stops.
                sockets.Dispose();
                server.Stop();
            }
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // for the caller to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static HttpListener StartListener(out string prefix)
        {
            var port = FreePort();
            // HttpListener needs the prefix to end in '/'.
            prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            return listener;
        }

        /// <summary>The server side of a socket: it only sends what the test broadcasts.</summary>
        private sealed class Push : WebSocketBehavior
        {
        }

        /// <summary>Records the address of each request and answers it with an empty list.</summary>
        private sealed class Exchange(List<Uri> requests) : HttpMessageHandler
        {
            /// <summary>
            /// Whatever is asked, the answer is 200 with an ok status and an empty data array.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                requests.Add(request.RequestUri);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(@"{""status"":""ok"",""data"":[]}") });
            }
        }
    }
}
