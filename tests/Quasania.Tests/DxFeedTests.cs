/*
 * Checks the dxFeed data provider with no network: the addresses DxFeedEndpoints builds, the token
 * request, reading gzip CSV bodies into candles and instruments, mapping refused statuses to
 * exceptions, the candle request symbol and the instrument type filter. Processor puts an
 * AnsweringHandler under a DxFeedAPIProcessor's RequestClient. Every HTTP call then gets the
 * handler's fixed body and status, and the handler records what was sent. Types whose constructors
 * reach WPF are created without running them, and their private members are set or called through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DxFeed;
using Quasania.Core.DataProviders.DxFeed.Models;
using Quasania.Core.DataProviders.DxFeed.Models.Request;
using Quasania.Core.DataProviders.DxFeed.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using DxCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Tests
{
    /// <summary>
    /// dxFeed: the addresses its endpoints build, the sign-in and the gzip CSV answers (chart-data
    /// candles, instrument lists) read by its API processor and CSV readers. The client holds WPF
    /// types and does not run here; the HTTP exchange is answered in process by the test.
    /// </summary>
    public class DxFeedTests
    {
        [Fact]
        public void Endpoints_BuildTheChartDataAddressFromTheCandleRequestAndTheSearchFromItsFilters()
        {
            // The request as the client builds it for a daily Nasdaq series.
            var candles = DxFeedEndpoints.MarketData.HistoricalData(new HistoricalDataRequest
            {
                Records = "candle",
                Symbols = "AAPL" + Constants.PRIMARY_BOOK + "." + CandleTypes.DayType,
                StartDate = "20240101",
                EndDate = "20240105"
            });
            // The fields are joined with & after chartdata/ and end in .json; the & inside the
            // symbol is percent-encoded as %26, so it is not read as a field separator.
            Assert.Equal("https://tools.dxfeed.com/cpanel/clouds/demo/chartdata/records=candle&symbols=AAPL%26Q.d&start=20240101&stop=20240105.json",
                candles.Uri.AbsoluteUri);

            // The filters are upper-cased (Future to FUTURE, es to ES) and appended to the list
            // name before .txt.
            Assert.Equal("https://demo.dxfeed.com/services/rest/graal/demo/cases/instruments/all-futures-symbolsTYPE=FUTURE&SYMBOL=ES.txt",
                DxFeedEndpoints.MarketData.FindInstruments(new FindInstrumentsRequest { Type = "Future", Symbol = "es" }).Uri.AbsoluteUri);
            // Without filters the whole futures list is asked for.
            Assert.Equal("https://demo.dxfeed.com/services/rest/graal/demo/cases/instruments/all-futures-symbols.txt",
                DxFeedEndpoints.MarketData.FindInstruments(new FindInstrumentsRequest()).Uri.AbsoluteUri);
        }

        [Fact]
        public async Task SignIn_PostsLoginAndPasswordAndReadsTheToken()
        {
            var handler = new AnsweringHandler("{\"status\":\"OK\",\"token\":\"tok-1\"}");
            var processor = Processor(handler);
            // Set on the request client, so the header travels with the post below and shows up in
            // the recorded headers as Authorization.
            processor.RequestClient.SetAPIKey("authorization", "Bearer key-1");
            var login = new GetTokenRequest { Login = "demo", Password = "secret" };

            var token = await processor.ProcessPostRequest<TokenResponse>(DxFeedEndpoints.Authorization.Token(login), 5000,
                new StringContent(JsonConvert.SerializeObject(login), Encoding.UTF8, "application/json"));

            var request = handler.Requests.Single();
            // Exactly one request is expected; its method and address come from the Token
            // endpoint.
            Assert.Equal((HttpMethod.Post, "https://demo.dxfeed.com/services/rest/token/access"), (request.Method, request.Uri.AbsoluteUri));
            // The body is the request serialized by Newtonsoft.Json, and the exact string fixes
            // the property names as lower-case login and password.
            Assert.Equal("{\"login\":\"demo\",\"password\":\"secret\"}", request.Body);
            Assert.Equal("Bearer key-1", request.Headers["Authorization"]);
            Assert.Equal(("OK", "tok-1"), (token.Status, token.Token));
        }

        [Fact]
        public async Task ChartData_GzipCsvAnswerIsReadIntoCandlesWithTheirTimesAndValues()
        {
            // Columns by name, so the record-type column in front is skipped. The first time has a
            // 12-character offset (sign, hours and minutes in four digits each) and reads as UTC;
            // the second has none and reads as written. NaN is an empty price, null an empty volume.
            var answer = "#=Candle,Symbol,EventTime,Time,Sequence,Count,Open,High,Low,Close,Volume,VWAP,BidVolume,AskVolume,ImpVolatility,OpenInterest\n" +
                         "Candle,AAPL{=d},2024-01-05 21:00:00,2024-01-05 09:30:00+0001 : 0030,0,1000,181.99,182.76,180.17,181.18,62379661,181.3,100,200,NaN,NaN\n" +
                         "Candle,AAPL{=d},2024-01-08 21:00:00,2024-01-08 00:00:00,1,900,182.09,185.6,181.5,185.56,59144472,184.1,null,null,0.25,12\n";
            // gzip is on because the CSV path refuses uncompressed bodies, as the last case of the
            // refused-answer test shows.
            var handler = new AnsweringHandler(answer, gzip: true);
            var endpoint = DxFeedEndpoints.MarketData.HistoricalData(new HistoricalDataRequest { Records = "candle", Symbols = "AAPL.d" });

            var response = await Processor(handler).ProcessGetRequest<HistoricalDataResponse>(endpoint, 5000, Constants.ResponseTypes.Csv);

            var candles = response.Candles.Cast<DxCandle>().ToList();
            Assert.Equal(2, candles.Count);
            // +0001 : 0030 is one hour and thirty minutes, so 09:30 at +01:30 becomes 08:00 UTC.
            Assert.Equal(("AAPL{=d}", new DateTime(2024, 1, 5, 8, 0, 0), DateTimeKind.Utc), (candles[0].Symbol, candles[0].Time, candles[0].Time.Kind));
            Assert.Equal((181.99, 182.76, 180.17, 181.18, 62379661d, 1000), (candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close, candles[0].Volume, candles[0].Count));
            // NaN in ImpVolatility becomes null, while the numeric bid and ask volumes are read as
            // ints.
            Assert.Equal((100, 200, (double?)null), (candles[0].BidVolume, candles[0].AskVolume, candles[0].ImpVolatility));
            // Sequence is read as a long from its named column.
            Assert.Equal((new DateTime(2024, 1, 8), DateTimeKind.Local, 1L), (candles[1].Time, candles[1].Time.Kind, candles[1].Sequence));
            Assert.Equal(((int?)null, (int?)null), (candles[1].BidVolume, candles[1].AskVolume));
            Assert.Equal((185.56, 0.25, 12d), (candles[1].Close, candles[1].ImpVolatility, candles[1].OpenInterest));

            // A single row without prices and volume means no data: no blank candle.
            var empty = await Processor(new AnsweringHandler("Symbol,Time,Open,High,Low,Close,Volume\nAAPL{=d},,NaN,NaN,NaN,NaN,NaN\n", gzip: true))
                .ProcessGetRequest<HistoricalDataResponse>(endpoint, 5000, Constants.ResponseTypes.Csv);
            Assert.Empty(empty.Candles);
        }

        [Fact]
        public async Task RefusedCsvAnswers_FailWithTheReasonOfTheirStatus()
        {
            var endpoint = DxFeedEndpoints.MarketData.HistoricalData(new HistoricalDataRequest { Symbols = "AAPL.d" });

            // Assert.ThrowsAsync<Exception> passes only for exactly Exception, so the status error
            // must come as a plain Exception with a readable message and the typed exception
            // inside.
            var forbidden = await Assert.ThrowsAsync<Exception>(() => Processor(new AnsweringHandler("", HttpStatusCode.Forbidden))
                .ProcessGetRequest<HistoricalDataResponse>(endpoint, 5000, Constants.ResponseTypes.Csv));
            Assert.Equal("You don`t have permissions for this endpoint", forbidden.Message);
            Assert.IsType<QuasaniaBadRequestException>(forbidden.InnerException);

            var gateway = await Assert.ThrowsAsync<Exception>(() => Processor(new AnsweringHandler("", HttpStatusCode.BadGateway))
                .ProcessGetRequest<HistoricalDataResponse>(endpoint, 5000, Constants.ResponseTypes.Csv));
            // A 502 gives the same wrapper with QuasaniaServerException inside, so request-side
            // and server-side failures differ only by inner type.
            Assert.IsType<QuasaniaServerException>(gateway.InnerException);

            // An answer that is not gzip is refused as a bad request.
            await Assert.ThrowsAsync<QuasaniaBadRequestException>(() => Processor(new AnsweringHandler("Symbol,Time\n"))
                .ProcessGetRequest<HistoricalDataResponse>(endpoint, 5000, Constants.ResponseTypes.Csv));
        }

        [Fact]
        public async Task InstrumentList_EachSectionIsReadByItsOwnHeaderIntoInstruments()
        {
            // Every section starts with its header line; the columns differ between sections and
            // rows of other types are skipped.
            var answer = "FutureProfile,\"TYPE,SYMBOL,DESCRIPTION,PRODUCT,EXCHANGES,CURRENCY,EXPIRATION,PRICE_INCREMENTS\"\n" +
                         "Future,/ESH24,E-mini S&P 500 Mar 2024,/ES,XCME,USD,2024-03-15,0.25\n" +
                         "Option,./ESH24C5000,Call,/ES,XCME,USD,2024-03-15,0.05\n" +
                         "StockProfile,\"TYPE,SYMBOL,DESCRIPTION,EXCHANGE_DATA,CURRENCY,ISIN,ICB,TRADING_HOURS\"\n" +
                         "Stock,AAPL,Apple Inc,XNAS,USD,US0378331005,9572,NASDAQ()\n";
            // Two sections: the Option row under the futures header is dropped, leaving one future
            // and one stock in that order.
            var handler = new AnsweringHandler(answer, gzip: true);

            var response = await Processor(handler).ProcessGetRequest<InstrumentsResponse>(
                DxFeedEndpoints.MarketData.FindInstruments(new FindInstrumentsRequest { Symbol = "ES" }), 5000, Constants.ResponseTypes.Csv);

            var future = response.Instruments[0];
            var stock = response.Instruments[1];
            Assert.Equal(2, response.Instruments.Count);
            Assert.Equal(("Future", "/ESH24", "E-mini S&P 500 Mar 2024", "/ES", "XCME", "USD"),
                (future.Type, future.Symbol, future.Description, future.Product, future.Exchanges, future.Currency));
            // Expiration is parsed to a date while PriceIncrements stays text; Isin is absent from
            // the futures header and so stays null.
            Assert.Equal((new DateTime(2024, 3, 15), "0.25", (string)null), (future.Expiration, future.PriceIncrements, future.Isin));
            // Icb is read as a number from the stock section's own column list.
            Assert.Equal(("Stock", "AAPL", "Apple Inc", "XNAS", "US0378331005", 9572d, "NASDAQ()"),
                (stock.Type, stock.Symbol, stock.Description, stock.ExchangeData, stock.Isin, stock.Icb, stock.TradingHours));
            // Product exists only in the futures header, so the stock has none.
            Assert.Null(stock.Product);
        }

        [Fact]
        public void CandleRequest_SymbolCarriesTheSeriesBarSizeAndTheSuffixOfTheStoredExchange()
        {
            // Made without its constructor (its trading options hold WPF types), with the Nasdaq
            // family its constructor lists.
            var client = ClientsWithoutWpf.Create<DxFeedClient>();
            // Sets the field the skipped constructor would fill. With only NASDAQ in it, the stock
            // below counts as Nasdaq and the XCME future does not.
            typeof(DxFeedClient).GetField("_nasdaqExchanges", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(client, new[] { Constants.NASDAQ });
            // The instruments as the instrument manager stores them: the exchange in Exchange.
            var stock = new Instrument { Symbol = "AAPL", Type = "Stock", Exchange = Constants.NASDAQ };
            var future = new Instrument { Symbol = "/ESH24", Type = "Future", Exchange = "XCME" };

            var fiveMinutes = (HistoricalDataRequest)client.GetHistoricalDataRequest(
                new DataSeriesParams { Instrument = stock, DataSeriesType = DataSeriesType.Minute, DataSeriesValue = 5 },
                new DateTime(2024, 1, 2), new DateTime(2024, 1, 5, 16, 0, 0));
            var daily = (HistoricalDataRequest)client.GetHistoricalDataRequest(
                new DataSeriesParams { Instrument = future, DataSeriesType = DataSeriesType.Day, DataSeriesValue = 1 },
                new DateTime(2024, 1, 2), new DateTime(2024, 1, 5));

            // Five minutes becomes 5m, and the Nasdaq stock gets &Q before it. An end at 16:00 is
            // written as -1600 after the date, while the midnight start is a date only.
            Assert.Equal(("candle", "AAPL&Q.5m", "20240102", "20240105-1600"),
                (fiveMinutes.Records, fiveMinutes.Symbols, fiveMinutes.StartDate, fiveMinutes.EndDate));
            // The XCME future gets no exchange suffix, and its midnight end date has no time part.
            Assert.Equal(("/ESH24.d", "20240105"), (daily.Symbols, daily.EndDate));
        }

        [Fact]
        public void InstrumentsFilter_OffersTheTypesTheListIsReadInAndAllShowsEveryType()
        {
            // Made without its constructor, whose collection view is WPF's.
            var manager = (DxFeedInstrumentManager)RuntimeHelpers.GetUninitializedObject(typeof(DxFeedInstrumentManager));
            // FillTypes is called directly so the uninitialized manager has its TypesItems.
            typeof(DxFeedInstrumentManager).GetMethod("FillTypes", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(manager, null);
            // The private predicate, invoked once per view model in Shown.
            var filter = typeof(DxFeedInstrumentManager).GetMethod("FilterInstrument", BindingFlags.Instance | BindingFlags.NonPublic)!;
            var read = new[] { ("Future", "/ESH24"), ("Index", "SPX"), ("Stock", "AAPL") }
                .Select(a => new DxFeedInstrumentViewModel(new DxFeedInstrument { Type = a.Item1, Symbol = a.Item2 })).ToList();
            // The selection is set by its field: the setter refreshes WPF's collection view.
            var selectedType = typeof(DxFeedInstrumentManager).BaseType!.GetField("_selectedType", BindingFlags.Instance | BindingFlags.NonPublic)!;
            // Sets the selection, then keeps the symbols of the rows the predicate accepts, in
            // their original order.
            string[] Shown(string type)
            {
                selectedType.SetValue(manager, type);
                return read.Where(a => (bool)filter.Invoke(manager, new object[] { a })!).Select(a => a.Symbol).ToArray();
            }

            // Subset with TypesItems first: the four listed types must all be offered, and further
            // types are allowed.
            Assert.Subset(manager.TypesItems.ToHashSet(), new HashSet<string> { "All", "Future", "Index", "Stock" });
            Assert.Equal(new[] { "/ESH24", "SPX", "AAPL" }, Shown("All"));
            // A specific type keeps only the rows of that type.
            Assert.Equal(new[] { "SPX" }, Shown("Index"));
        }

        /// <summary>
        /// Each call builds a new processor over the given handler, so every test has its own
        /// recorded requests.
        /// </summary>
        private static DxFeedAPIProcessor Processor(AnsweringHandler handler)
        {
            return new DxFeedAPIProcessor("key-1", "secret-1", null) { RequestClient = new RequestClient(new HttpClient(handler)) };
        }

        /// <summary>
        /// A copy of a sent request, taken inside SendAsync, so tests can check the method,
        /// address, headers and body after the call returns.
        /// </summary>
        private class SentRequest
        {
            public HttpMethod Method { get; set; }
            public Uri Uri { get; set; }
            public Dictionary<string, string> Headers { get; set; }
            public string Body { get; set; }
        }

        /// <summary>Answers every request with one body, gzip-compressed when asked, as the feed's files come.</summary>
        private class AnsweringHandler : HttpMessageHandler
        {
            private readonly byte[] _answer;
            private readonly HttpStatusCode _status;

            public AnsweringHandler(string answer, HttpStatusCode status = HttpStatusCode.OK, bool gzip = false)
            {
                _answer = Encoding.UTF8.GetBytes(answer);
                _status = status;
                if (gzip)
                {
                    var packed = new MemoryStream();
                    // The GZipStream must be disposed before ToArray so its final block and footer
                    // are written; MemoryStream.ToArray still works after the stream is closed.
                    using (var zip = new GZipStream(packed, CompressionLevel.Fastest))
                        zip.Write(_answer);
                    _answer = packed.ToArray();
                }
            }

            public List<SentRequest> Requests { get; } = new List<SentRequest>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Recorded before answering; multi-valued headers are joined with commas, and Body
                // is null when the request has no content.
                Requests.Add(new SentRequest
                {
                    Method = request.Method,
                    Uri = request.RequestUri,
                    Headers = request.Headers.ToDictionary(a => a.Key, a => string.Join(",", a.Value)),
                    Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken)
                });
                // Status and bytes are fixed at construction, so repeated calls get identical
                // answers, each in a new response.
                return new HttpResponseMessage(_status) { Content = new ByteArrayContent(_answer) };
            }
        }
    }
}
