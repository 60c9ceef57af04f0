/*
 * Connects the application to a market data feed. REST calls through an API processor fetch
 * historical candles and instrument lists, and a token request authenticates. A streaming endpoint
 * delivers trades and order-book levels. Live trades get one feed subscription per symbol, whose
 * listener turns each event batch into single-price candles, hands them to every registered
 * callback and refreshes the last-price caches by instrument type. Depth requests build one
 * price-level book per symbol, whose listener builds a full order book on each update and passes
 * it to the callbacks. The first live or depth subscription creates the streaming endpoint lazily,
 * and Disconnect tears it down with all subscriptions.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using DxFeed.Graal.Net;
using DxFeed.Graal.Net.Api;
using DxFeed.Graal.Net.Events;
using DxFeed.Graal.Net.Events.Market;
using Newtonsoft.Json;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DxFeed.Models.Request;
using Quasania.Core.DataProviders.DxFeed.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;
using PriceLevel = DxFeed.Graal.Net.Events.Market.PriceLevel;

namespace Quasania.Core.DataProviders.DxFeed;

public class DxFeedClient : CommonClient, IDataProviderClient
{
    /// <summary>
    /// Streaming endpoint shared by live and depth subscriptions. It is null until the first of
    /// them connects with the stored token, and null again after Disconnect.
    /// </summary>
    private DXEndpoint net;
    /// <summary>
    /// One trade subscription per symbol. Whether a key exists here decides whether SubscribeToLive
    /// creates a subscription or only adds a callback.
    /// </summary>
    private readonly ConcurrentDictionary<string, DXFeedSubscription> _subscriptions;
    /// <summary>
    /// Live candle callbacks per symbol. The subscription's listener captures the list object
    /// itself, so later additions and removals must change that same list under its lock rather
    /// than store a new one.
    /// </summary>
    private readonly ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> _callbackList = new();
    /// <summary>
    /// Exchange codes that GetSource maps to the Globex order source.
    /// </summary>
    private string[] _globexExchanges;
    /// <summary>
    /// Exchange codes that IsNasdaq recognises. They add the primary-book suffix to historical
    /// symbols and map to the native order source.
    /// </summary>
    private string[] _nasdaqExchanges;
    private string[] _aggregateExchanges;
    /// <summary>
    /// Remembers the request of each depth callback. TryAdd keeps the first request if the same
    /// callback subscribes again.
    /// </summary>
    private ConcurrentDictionary<
        Action<string, OrderBookResult, int?>, IRequest> _depthRequested = new();
    /// <summary>
    /// One price-level book per symbol. Whether a key exists here decides whether SubscribeToDepth
    /// builds a book or only joins the existing callback list.
    /// </summary>
    private ConcurrentDictionary<string, PriceLevelBook<Order>> _priceLevels = new();
    /// <summary>
    /// Depth callbacks per symbol, iterated by the book listener under _depthLock.
    /// </summary>
    protected readonly ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _depthCallbacks = new();
    /// <summary>
    /// Latest order book per symbol, replaced on every level update. It lets a late subscriber
    /// receive the current book at once.
    /// </summary>
    private ConcurrentDictionary<string, OrderBook> _depthBooks = new();
    /// <summary>
    /// Last trade price per stock symbol, kept beside the future and spot maps that GetLastPrice
    /// also reads.
    /// </summary>
    protected ConcurrentDictionary<string, double> _stocksLastPrices = new();

    /// <summary>The receive window, in milliseconds, passed with every REST call.</summary>
    private const double GetTimeOut = 5000;

    /// <summary>
    /// The request client starts out authorized with the API key as a bearer value until Connect
    /// stores a token. A missing processor is replaced by a new one with its own cache and the
    /// configured cache time. A supplied processor is used as given, and both kinds receive this
    /// request client.
    /// </summary>
    public DxFeedClient(ClientConfiguration configuration, IAPIProcessor? apiProcessor = null, bool isTestMode = false)
    {
        _globexExchanges = [Constants.GLOBEX, Constants.NYSE_LIFFE, Constants.CBOT, Constants.CME];
        _nasdaqExchanges = [Constants.NASDAQ, Constants.Q, Constants.BX, Constants.PSX, Constants.ARCA, Constants.TSE];
        _aggregateExchanges = [Constants.NASDAQ];
        // Feed options go through the static SystemProperty before any endpoint is created in this
        // class.
        SystemProperty.SetProperty(Constants.Protocol, Constants.PROTOCOL);
        SystemProperty.SetProperty(Constants.PublishConnectionsOnMBean, Constants.True);
        Guard.AgainstNull(configuration);
        Guard.AgainstNullOrEmpty(configuration.ApiKey);
        Guard.AgainstNull(configuration.Password);
        Guard.AgainstNull(configuration.UserName);
        _requestClient = new RequestClient();
        _apiKey = configuration.ApiKey;
        var secretKey = configuration.SecretKey;
        _requestClient.SetTimestampOffset(configuration.TimestampOffset);
        _requestClient.SetRateLimiting(configuration.EnableRateLimiting);
        _requestClient.SetAPIKey("authorization", "Bearer " + _apiKey);
        ServerName = configuration.ServerName;
        IsTestMode = isTestMode;
        _subscriptions = new ConcurrentDictionary<string, DXFeedSubscription>();
        if (apiProcessor == null)
        {
            _apiProcessor = new DxFeedAPIProcessor(_apiKey, secretKey, new APICacheManager());
            _apiProcessor.SetCacheTime(configuration.CacheTime);
        }
        else
        {
            _apiProcessor = apiProcessor;
        }

        _apiProcessor.RequestClient = _requestClient;
    }

    /// <summary>
    /// Fetches candles as CSV from the endpoint built from the request, normally one produced by
    /// GetHistoricalDataRequest.
    /// </summary>
    public override async Task<IResponse> GetHistoricalData(IRequest request)
    {
        return await _apiProcessor.ProcessGetRequest<HistoricalDataResponse>(DxFeedEndpoints.MarketData.HistoricalData(request),
            (int)GetTimeOut,
            Constants.ResponseTypes.Csv);
    }

    /// <summary>
    /// Uses the plain instruments endpoint, while GetInstruments and FindInstruments both use the
    /// search endpoint.
    /// </summary>
    public async Task<IResponse> Get(IRequest request)
    {
        return await _apiProcessor.ProcessGetRequest<InstrumentsResponse>(DxFeedEndpoints.MarketData.Instruments(request),
            (int)GetTimeOut,
            Constants.ResponseTypes.Csv);
    }

    public Task<IResponse> TestConnection(IRequest request)
    {
        return null;
    }

    public override async Task SubmitOrder(IRequest request)
    {
        throw new NotImplementedException();
    }

    public override Task CancelOrder(IRequest request)
    {
        throw new NotImplementedException();
    }

    public override async Task ChangeOrder(IRequest request)
    {
        throw new NotImplementedException();
    }

    public override bool IsPrivate => false;

    public override bool IsDataApiSupported => true;

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        return await _apiProcessor.ProcessGetRequest<InstrumentsResponse>(DxFeedEndpoints.MarketData.FindInstruments(request),
            (int)GetTimeOut,
            Constants.ResponseTypes.Csv);
    }

    public async Task<IResponse> FindInstruments(IRequest request)
    {
        return await _apiProcessor.ProcessGetRequest<InstrumentsResponse>(DxFeedEndpoints.MarketData.FindInstruments(request),
            (int)GetTimeOut,
            Constants.ResponseTypes.Csv);
    }
    /// <summary>
    /// Only a GetTokenRequest with a non-empty login and password is posted, serialized as JSON. A
    /// status of "OK" stores the token, which becomes the bearer for later REST calls and the
    /// streaming connection. Any other status copies its reason into Message. An exception returns
    /// false and leaves Message unchanged.
    /// </summary>
    public override async Task<bool> Connect(IRequest request)
    {
        try
        {
            if (request is GetTokenRequest req)
            {
                if (string.IsNullOrEmpty(req.Login) || string.IsNullOrEmpty(req.Password))
                {
                    Message = "Invalid username or password.";
                    return false;
                }

                var content = new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json");
                // Puts the API key back in the header, because an earlier successful Connect
                // replaced it with a token.
                _requestClient.SetAPIKey("authorization", "Bearer " + _apiKey);
                var tokenResponse = await _apiProcessor.ProcessPostRequest<TokenResponse>(
                    DxFeedEndpoints.Authorization.Token(request), (int)GetTimeOut,
                    content);
                if (tokenResponse.Status == "OK")
                {
                    Token = tokenResponse.Token;
                    _requestClient.SetAPIKey("authorization", "Bearer " + Token);
                    return true;
                }

                Message = tokenResponse.Reason;
                return false;
            }

            Message = "Invalid request type.";
            return false;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    /// <summary>
    /// The first call for a symbol connects the endpoint if needed, opens a trade subscription and
    /// stores a one-entry callback list. Later calls only append the callback when it is not
    /// already present. Errors are logged and not rethrown.
    /// </summary>
    public override void SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
    {
        if (request is LiveDataRequest liveRequest)
            try
            {
                var symbol = liveRequest.Instrument.Symbol;
                var startDate = liveRequest.StartDate;
                if (net == null) net = DXEndpoint.Create().Connect("demo.dxfeed.com:7300?Token=" + Token);

                if (!_subscriptions.ContainsKey(symbol))
                {
                    var feed = net.GetFeed();

                    var subscription = feed.CreateSubscription(typeof(TimeAndSale));
                    _subscriptions.TryAdd(symbol, subscription);
                    // The listener below captures this list instance, so re-subscriptions and
                    // UnSubscribeFromLive reach it through _callbackList.
                    var list = new List<Action<string, IEnumerable<ICandle>>>(new[] { callback });
                    _callbackList.TryAdd(symbol, list);
                    void OnEvent(IEnumerable<IEventType> events)
                    {
                        ProcessLiveData(events, list, liveRequest.Instrument);
                    }

                    subscription.AddEventListener(OnEvent);
                    subscription.AddSymbols(symbol);
                    LogController.Print($"Subscribe to Dx Feed {symbol}");
                }
                else
                {
                    if (_callbackList.TryGetValue(symbol, out var list))
                        lock (list)
                        if (!list.Contains(callback))
                        {
                            list.Add(callback);
                            LogController.Print($"Re Subscribe to Dx Feed {symbol}");
                        }
                }
            }
            catch (Exception ex)
            {
                LogController.Print($"E DxFeedClient:SubscribeToLive {ex.Message}");
            }
    }

    /// <summary>
    /// Turns each trade into a candle whose five value slots all hold the trade price. The trade
    /// time is converted from Unix milliseconds in UTC to the configured time zone. For example, a
    /// time of 0 becomes midnight UTC at the Unix epoch, then shifts to the local zone.
    /// </summary>
    private void ProcessLiveData(IEnumerable<IEventType> events, List<Action<string, IEnumerable<ICandle>>> list,
        Instrument instrument)
    {
        var candles = new List<Candle>();
        foreach (var e in events)
            if (e is TimeAndSale tns)
            {
                var date = DateTimeOffset.FromUnixTimeMilliseconds(tns.Time).DateTime;
                candles.Add(new Candle(
                    TimeZoneInfo.ConvertTimeFromUtc(date, SystemOptions.Instance.TimeZone),
                    tns.Price,
                    tns.Price, tns.Price, tns.Price,
                    tns.Price));

                // The uppercased instrument type picks the last-price map, and types other than
                // future, spot or stock are not cached.
                if (instrument.Type.ToUpper() == Constants.FUTURE)
                    _futureLastPrices.AddOrUpdate(instrument.Symbol, tns.Price, (_, _) => tns.Price);
                else if (instrument.Type.ToUpper() == Constants.SPOT)
                    _spotLastPrices.AddOrUpdate(instrument.Symbol, tns.Price, (_, _) => tns.Price);
                else if (instrument.Type.ToUpper() == Constants.STOCK)
                    _stocksLastPrices.AddOrUpdate(instrument.Symbol, tns.Price, (_, _) => tns.Price);
            }

        // Each callback runs on its own task with its own array copy, so a slow consumer does not
        // hold up the feed thread. The lock is held only while the tasks are scheduled.
        if (candles.Any())
            lock (list)
                foreach (var action in list)
                    Task.Run(() =>
                    {
                        action(instrument.Symbol, candles.ToArray());
                    });
    }

    /// <summary>
    /// Removing an unregistered callback does nothing. With several callbacks only the given one is
    /// removed. Removing the last one drops the symbol's list and closes the trade subscription, so
    /// a later SubscribeToLive builds a fresh one.
    /// </summary>
    public override void UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
    {
        if (request is LiveDataRequest req)
            try
            {
                var symbol = req.Instrument.Symbol;
                if (_callbackList.ContainsKey(symbol))
                    if (_callbackList.TryGetValue(symbol, out var list))
                    lock (list)
                    {
                        if (!list.Contains(callback)) return;

                        if (list.Count > 1)
                        {
                            list.Remove(callback);
                            LogController.Print("DxFeed Unsubscribing from a list with multiple callbacks");
                        }
                        else
                        {
                            if (_callbackList.TryRemove(symbol, out _))
                            {
                                list.Remove(callback);
                                if (_subscriptions.ContainsKey(symbol))
                                {
                                    _subscriptions.TryRemove(symbol, out var sub);
                                    sub.Close();
                                    LogController.Print($"Unsubscribe from Dx Feed for {symbol}");
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                LogController.Print($"E BinanceClient:UnSubscribeFromLive {ex.Message}");
            }
    }

    /// <summary>
    /// Looks in the map chosen by the uppercased type and returns 0 when the type is unknown or the
    /// symbol has no price yet. For example, a "future" whose symbol has not traded returns 0.
    /// </summary>
    public override double GetLastPrice(Instrument instrument)
    {
        if (instrument.Type.ToUpper() == Constants.SPOT)
            if (_spotLastPrices.TryGetValue(instrument.Symbol, out var value))
                return value;

        if (instrument.Type.ToUpper() == Constants.FUTURE)
            if (_futureLastPrices.TryGetValue(instrument.Symbol, out var value))
                return value;

        if (instrument.Type.ToUpper() == Constants.STOCK)
            if (_stocksLastPrices.TryGetValue(instrument.Symbol, out var value))
                return value;

        return 0;
    }

    /// <summary>
    /// Writes to the same maps that ProcessLiveData updates, so the next trade for the symbol
    /// overwrites a value set here.
    /// </summary>
    public override void SetLastPrice(Instrument instrument, double lastprice)
    {
        if (instrument.Type.ToUpper() == Constants.SPOT)
            _spotLastPrices.AddOrUpdate(instrument.Symbol, lastprice, (_, _) => lastprice);
        if (instrument.Type.ToUpper() == Constants.FUTURE)
            _futureLastPrices.AddOrUpdate(instrument.Symbol, lastprice, (_, _) => lastprice);
        if (instrument.Type.ToUpper() == Constants.STOCK)
            _stocksLastPrices.AddOrUpdate(instrument.Symbol, lastprice, (_, _) => lastprice);
    }
    public Task<object> GetInstrument(IRequest request)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Clears and disposes every trade subscription and price-level book, then empties the callback
    /// and book maps. Nulling the endpoint makes the next live or depth subscription reconnect.
    /// </summary>
    public override void Disconnect()
    {
        foreach (var keyValuePair in _subscriptions)
        {
            keyValuePair.Value.Clear();
            keyValuePair.Value.Dispose();
        }

        _subscriptions.Clear();
        _callbackList.Clear();
        foreach (var keyValuePair in _priceLevels) keyValuePair.Value.Dispose();
        _priceLevels.Clear();
        _depthBooks.Clear();
        _depthCallbacks.Clear();
        if (net != null)
        {
            net.Disconnect();
            net.Dispose();
            net = null;
        }
    }

    public Task<bool> SubscribeToOrderRouting(IRequest request)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Compares the uppercased code with the Nasdaq-family list.
    /// </summary>
    public bool IsNasdaq(string opol)
    {
        return _nasdaqExchanges.Contains(opol.ToUpper());
    }
    
    /// <summary>
    /// The order of the checks decides the source for a code listed more than once, with Globex
    /// first. Empty or unmatched codes give DEFAULT.
    /// </summary>
    public OrderSource GetSource(string opol)
    {
        if (_globexExchanges.Contains(opol.ToUpper()))
            return OrderSource.GLBX;

        if (_nasdaqExchanges.Contains(opol.ToUpper()))
            return OrderSource.NTV;

        if (_aggregateExchanges.Contains(opol.ToUpper()))
            return OrderSource.AGGREGATE_ASK;

        return OrderSource.DEFAULT;
    }

    public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams,
        DateTime startDate, DateTime endDate)
    {
        // The final symbol is the instrument symbol, plus the primary-book suffix for
        // Nasdaq-family exchanges, plus a dot and the bar size of the series type and value in the
        // candle notation of CandleTypes (an hour as 60 minutes, other types as minutes).
        var barSize = dataSeriesParams.DataSeriesType switch
        {
            DataSeriesType.Day => CandleTypes.DayType,
            DataSeriesType.Week => CandleTypes.WeekType,
            DataSeriesType.Hour => dataSeriesParams.DataSeriesValue * 60 + CandleTypes.MinuteType,
            _ => dataSeriesParams.DataSeriesValue + CandleTypes.MinuteType
        };
        var classSymbol = $".{barSize}";
        var finalStartDate = startDate.ToString("yyyyMMdd");
        var finalEndDate = endDate.ToString("yyyyMMdd");
        // Minute series end at minute precision, so an end time of 14:35 gives the day string
        // followed by "-1435".
        if (dataSeriesParams.DataSeriesType == DataSeriesType.Minute) finalEndDate = endDate.ToString("yyyyMMdd-HHmm");
        var sym = dataSeriesParams.Instrument.Symbol;
        var opol = GetExchange(dataSeriesParams.Instrument);
        // The suffix is added only for a known Nasdaq-family exchange and comes before the bar
        // suffix. For example, a two-hour series gives the symbol, the suffix, then "." and 120 in
        // minute notation.
        if (!string.IsNullOrEmpty(opol) && IsNasdaq(opol)) sym += Constants.PRIMARY_BOOK;
        var request = new HistoricalDataRequest
        {
            Records = "candle",
            Symbols = sym + classSymbol,
            StartDate = finalStartDate,
            EndDate = finalEndDate
        };
        return request;
    }
    string GetExchange(Instrument instrument)
    {
        // The exchange the instrument manager stored with the instrument. None yields an empty
        // string, which means no suffix and the default order source.
        return instrument.Exchange ?? "";
    }

    /// <summary>
    /// By default the start is 16 days before the period end, in UTC at midnight. Month series
    /// start on the first of that month, week series on the Monday of that week, and day series one
    /// day earlier. For example, a Wednesday end with a week series starts two days earlier, on
    /// Monday.
    /// </summary>
    public override IRequest GetLiveDataRequest(DataSeriesParams dataSeriesParams)
    {
        DateTime startDate = dataSeriesParams.PeriodEnd.ToUniversalTime();
        LiveDataRequest request = new()
        {
            Instrument = dataSeriesParams.Instrument,
            StartDate = startDate.AddDays(-16).Date,
            Period = 1,
            PeriodType = "MINUTE"
        };
        if (dataSeriesParams.DataSeriesType == DataSeriesType.Month)
            request.StartDate = new DateTime(startDate.Year, startDate.Month, 1).Date;
        else if (dataSeriesParams.DataSeriesType == DataSeriesType.Week)
            request.StartDate = StartOfWeek(startDate, DayOfWeek.Monday).Date;
        else if (dataSeriesParams.DataSeriesType == DataSeriesType.Day)
            request.StartDate = startDate.AddDays(-1).Date;

        return request;
    }

    /// <summary>
    /// Adding 7 keeps the weekday difference non-negative before the modulo. For example, Sunday
    /// (0) with a Monday (1) start gives (7 - 1) % 7 = 6, so the result is six days back, the
    /// previous Monday.
    /// </summary>
    public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
    {
        int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
        return dt.AddDays(-1 * diff).Date;
    }
    /// <summary>
    /// Reports success at once, since no account state is set up.
    /// </summary>
    public override Task<bool> InitAccount()
    {
        return Task.FromResult(true);
    }

    public override void Configure(ClientConfiguration clientConfiguration)
    {
        throw new NotImplementedException();
    }

    public override Task<IResponse> GetTickers(IRequest request)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The first request for a symbol stores a callback list and builds a price-level book. The
    /// book uses the requested depth, the order source mapped from the exchange code and
    /// UpdateLevels as its listener. Later requests append the callback to the existing list. If a
    /// book already exists, they first send it at once marked as new, so the subscriber need not
    /// wait for the next update.
    /// </summary>
    public override void SubscribeToDepth(IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        if (request is DepthDataRequest depthRequest)
        {
            var opol = depthRequest.Opol;
            var symbol = depthRequest.Symbol;
            var levels = depthRequest.Levels;
            var marketType = depthRequest.MarketType;
            if (net == null) net = DXEndpoint.Create().Connect("demo.dxfeed.com:7300?Token=" + Token);

            _depthRequested.TryAdd(depthCallback, request);
            // UpdateLevels captures this list, which is the same instance stored in
            // _depthCallbacks for the first subscription, so later additions reach the listener.
            var cbList = new List<Action<string, OrderBookResult, int?>>(new[] { depthCallback });
            if (!_priceLevels.ContainsKey(symbol))
            {
                // Sets _depthLock only while it is still null, so racing threads end up sharing
                // one lock object.
                Interlocked.CompareExchange(ref _depthLock, new object(), null);
                lock (_depthLock)
                {
                    _depthCallbacks.TryAdd(symbol, cbList);
                }

                var book = PriceLevelBook<Order>.NewBuilder()
                    .WithFeed(net.GetFeed())
                    .WithSymbol(symbol)
                    .WithDepthLimit(levels)
                    .WithSource(GetSource(opol))
                    .WithListener(UpdateLevels)
                    .Build();

                _priceLevels.TryAdd(symbol, book);
                return;
            }

            if (_depthCallbacks.TryGetValue(depthRequest.Symbol, out var @value))
                lock (_depthLock)
                {
                    if (!value.Contains(depthCallback))
                    {
                        if (_depthBooks.TryGetValue(depthRequest.Symbol, out var o))
                            depthCallback(depthRequest.Symbol, new OrderBookResult
                            {
                                Snapshot = o,
                                IsNewBook = true
                            }, null);
                        value.Add(depthCallback);
                    }
                }

            return;

            // Each update delivers the book's whole current bid and ask levels, so a new OrderBook
            // is filled every time instead of the old one being patched. The first update is
            // flagged as a new book and later ones as increments.
            void UpdateLevels(List<PriceLevel> bids, List<PriceLevel> asks)
            {
                OrderBook? ob;
                var isNewBook = false;
                var isIncrement = false;
                if (!_depthBooks.ContainsKey(symbol))
                {
                    ob = new OrderBook();
                    isNewBook = true;
                    _depthBooks.TryAdd(symbol, ob);
                }
                else
                {
                    isIncrement = true;
                    ob = new OrderBook();
                    // The compared value is the book just read, so the replacement is skipped if
                    // another update swapped it between the read and this call.
                    _depthBooks.TryUpdate(symbol, ob, _depthBooks[symbol]);
                }

                foreach (var ask1 in asks)
                {
                    var p = ask1.Price;
                    var s = ask1.Size;
                    ob.Insert(MarketDataType.Ask, p, s);
                }

                foreach (var bid in bids)
                {
                    var p = bid.Price;
                    var s = bid.Size;
                    ob.Insert(MarketDataType.Bid, p, s);
                }


                // Callbacks run under _depthLock so SubscribeToDepth cannot change the list
                // mid-iteration. An exception in one callback skips the remaining callbacks for
                // this update.
                lock (_depthLock)
                {
                    try
                    {
                        foreach (var cb in cbList) cb?.Invoke(symbol, new OrderBookResult
                        {
                            Snapshot = ob,
                            IsNewBook = isNewBook,
                            IsIncrement = isIncrement
                        }, null);
                    }
                    catch (Exception e)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With several callbacks only the given one is removed. Otherwise the symbol's price-level
    /// book is disposed, its stored book dropped and its callback list removed, so the next
    /// SubscribeToDepth builds a new book.
    /// </summary>
    public override void UnSubscribeFromDepth(IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        if (request is DepthDataRequest depthRequest)
            if (_depthCallbacks.ContainsKey(depthRequest.Symbol))
                if (_depthCallbacks.TryGetValue(depthRequest.Symbol, out var list))
                {
                    if (list.Count > 1)
                    {
                        list.Remove(depthCallback);
                        return;
                    }

                    if (_priceLevels.ContainsKey(depthRequest.Symbol))
                    {
                        _priceLevels.TryRemove(depthRequest.Symbol, out var job);
                        job.Dispose();
                    }

                    if (_depthBooks.ContainsKey(depthRequest.Symbol)) _depthBooks.TryRemove(depthRequest.Symbol, out _);

                    if (_depthCallbacks.TryRemove(depthRequest.Symbol, out var l)) l.Remove(depthCallback);
                }
    }

    public override Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
    {
        throw new NotImplementedException();
    }

    public override Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
    {
        throw new NotImplementedException();
    }

    public override string GetOrderId(Instrument instrument = null)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Bar types this client reports, matching the day, week and minute notation
    /// GetHistoricalDataRequest produces.
    /// </summary>
    public override string[] GetSupportedTypes()
    {
        return
        [
            CandleTypes.DayType, CandleTypes.WeekType, CandleTypes.MinuteType,
            CandleTypes.OneMinuteType, CandleTypes.FiveMinutesType, CandleTypes.FifteenMinutesType,
            CandleTypes.ThirtyMinutesType
        ];
    }

    /// <summary>
    /// Returns null when there is no instrument. Depth is fixed at the application's order-book
    /// level count, and the stored exchange decides the order source in SubscribeToDepth.
    /// </summary>
    public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
    {
        if (dataSeriesParams.Instrument == null) return null;

        var request = new DepthDataRequest()
        {
            Symbol = dataSeriesParams.Instrument.Symbol,
            Opol = GetExchange(dataSeriesParams.Instrument),
            Levels = (int)AppConstants.OrderBookLevels
        };
        return request;
    }

    /// <summary>
    /// These websocket overrides throw when called, since live data here comes through the feed
    /// endpoint.
    /// </summary>
    protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<ICandle>>>
            liveCallbackList)
        => throw new NotImplementedException();

    protected override object GetProviderMarketType(string marketType)
        => throw new NotImplementedException();

    protected override void CreateWebSocketClient()
        => throw new NotImplementedException();

    protected override void CloseWebSocketInstance(Guid guid)
        => throw new NotImplementedException();
}
