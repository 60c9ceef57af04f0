/*
 * Implements the Kucoin client's side of the common client contract: tearing down connections,
 * building depth and candle requests from series parameters, fetching candles and tickers, and
 * managing depth and trade WebSocket subscriptions. Instrument type strings choose between spot
 * and futures throughout. Depth subscriptions are kept per symbol in separate futures and spot
 * dictionaries, which hold subscription ids, callback lists and order books. A socket is closed
 * only when its symbol's last callback leaves. InitAccount runs positions, balance and shared-data
 * loading in sequence, and Disconnect reverses that state by clearing collections before closing
 * sockets.
 */
using System.Diagnostics;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using KucoinPositionResponse = Quasania.Core.DataProviders.Kucoin.Models.Response.PositionResponse;
using Quasania.Core.DataProviders.Kucoin.Models.Request.Custom;
using DepthDataRequest = Quasania.Core.DataProviders.Kucoin.Models.Request.Custom.DepthDataRequest;
using Position = Quasania.Core.Market.Position;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Model.Model;
using System.Collections.Concurrent;
using Quasania.Chart.Interfaces;
using Quasania.Chart.Classes;
using Newtonsoft.Json.Linq;

namespace Quasania.Core.DataProviders.Kucoin;


public partial class KucoinClient : CommonClient
{
    #region Overrides

    public override void Disconnect()
    {
        // clear position collection
        _positionCollection?.Clear();

        // clear order collection
        _orderCollection?.Clear();

        // The three sub-account collections are looked up by the fixed keys "Future", "Margin" and
        // "Spot" and emptied along with positions and orders.
        SubAccounts["Future"].Clear();
        SubAccounts["Margin"].Clear();
        SubAccounts["Spot"].Clear();

        // unsubscribe
        UnsubcribeMarketDataWebSockets();
        // The user-data socket is unsubscribed, closed and the client disposed only when a client
        // exists and the connection is private; public-only sessions stop after the market-data
        // unsubscribe.
        if (_webSocketClient != null && IsPrivate)
        {
            // Unsubscribe from the user data WebSocket
            _webSocketClient.UnsubsribeUserDataWebSocket(_dataWebSocketConnection);

            // Close the user data WebSocket
            _webSocketClient.CloseWebSocketInstance(_dataWebSocketConnection, true);

            // Dispose the WebSocket client
            _webSocketClient.Dispose();
        }
    }

    /// <summary>
    /// Builds a depth request carrying the instrument's symbol and minimum lot size, with the
    /// market type taken from the instrument type.
    /// </summary>
    public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
    {
        // Without an instrument there is nothing to request, so the caller receives null instead
        // of a request.
        if (dataSeriesParams.Instrument is null)
            return null;

        DepthDataRequest depthDataRequest = new DepthDataRequest()
        {
            Symbol = dataSeriesParams.Instrument.Symbol,
            MinLotSize = dataSeriesParams.Instrument.MinLotSize,
        };

        // Spot instruments ask for the spot book; every other type takes the else branch and asks
        // for the futures book.
        if (dataSeriesParams.Instrument.Type.ToUpper() == "SPOT")
            depthDataRequest.MarketType = KucoinMarketType.Spot;
        else depthDataRequest.MarketType = KucoinMarketType.Futures;

        return depthDataRequest;
    }

    /// <summary>
    /// Fetches candles by testing the request's runtime type, futures first and then spot, and maps
    /// each into the common candle type.
    /// </summary>
    public override async Task<IResponse> GetHistoricalData(IRequest request)
    {
        var futureKlinesCandlesRequest = request as GetFutureKlinesCandleSticksRequest;
        if (futureKlinesCandlesRequest != null)
        {
            // Both market branches parse the same base response wrapper, differing only in the
            // candle element type and the endpoint overload.
            var resultList = await _apiProcessor.ProcessGetRequest<BaseApiResponse<FutureKlineCandleStick[]>>(
                KucoinEndpoints.MarketData.KlineCandlesticks(futureKlinesCandlesRequest),
                24
            );

            var historicalDataResponse = new HistoricalDataResponse();
            historicalDataResponse.IsSucceed = true;
            historicalDataResponse.Candles = new List<IHistoricalCandle>();

            // Candles are sorted by start time before mapping, so the result runs oldest first
            // whatever order the server sent; decimal prices and volume are cast to double.
            foreach (var futureKlineCandleStick in resultList.Data.OrderBy(x => x.StartTime))
            {

                historicalDataResponse.Candles.Add(new DataReaders.Csv.Map.DxFeed.Classes.Candle()
                {

                    Close = (double)futureKlineCandleStick.ClosingPrice,
                    High = (double)futureKlineCandleStick.HighestPrice,
                    Low = (double)futureKlineCandleStick.LowestPrice,
                    Open = (double)futureKlineCandleStick.OpeningPrice,
                    Volume = (double)futureKlineCandleStick.TransactionVolume,
                    Time = futureKlineCandleStick.StartTime
                });
            }
            return historicalDataResponse;
        }

        var spotKlinesCandlesRequest = request as GetSpotKlinesCandleSticksRequest;
        if (spotKlinesCandlesRequest != null)
        {

            var resultList = await _apiProcessor.ProcessGetRequest<BaseApiResponse<SpotKlineCandleStick[]>>(
                KucoinEndpoints.MarketData.KlineCandlesticks(spotKlinesCandlesRequest), 24);

            var historicalDataResponse = new HistoricalDataResponse();
            historicalDataResponse.IsSucceed = true;
            historicalDataResponse.Candles = new List<IHistoricalCandle>();

            foreach (var spotKlineCandleStick in resultList.Data.OrderBy(x => x.StartTime))
            {

                historicalDataResponse.Candles.Add(new DataReaders.Csv.Map.DxFeed.Classes.Candle()
                {
                    Close = (double)spotKlineCandleStick.ClosingPrice,
                    High = (double)spotKlineCandleStick.HighestPrice,
                    Low = (double)spotKlineCandleStick.LowestPrice,
                    Open = (double)spotKlineCandleStick.OpeningPrice,
                    Volume = (double)spotKlineCandleStick.TransactionVolume,
                    Time = spotKlineCandleStick.StartTime
                });
            }
            return historicalDataResponse;
        }
        // A request of neither candle type produces a response whose message names it as invalid,
        // with no candles attached.
        return new HistoricalDataResponse() { Message = "Kucoin: Invalid Request", IsSucceed = true };
    }

    public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
        DateTime endDate)
    {

        // Instruments stored with the manager's futures type, in any casing, get the futures candle
        // request and every other type falls to spot.
        if (dataSeriesParams.Instrument.Type.ToUpper() == KucoinInstrumentManager.TypeConvertTable[KucoinMarketType.Futures])
        {

            // Futures candles take a granularity and From/To bounds, while the spot request below
            // names the interval Type and uses StartAt/EndAt. Both build the interval from the
            // series value and the abbreviated series type.
            return new GetFutureKlinesCandleSticksRequest()
            {
                Granularity = ConvertCandleSticksToKucoinInterval(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType)),
                Symbol = dataSeriesParams.Instrument.Symbol,
                From = startDate,
                To = endDate,
                IsTestMode = IsTestMode,

            };
        }
        else
        {

            return new GetSpotKlinesCandleSticksRequest()
            {
                Type = ConvertCandleSticksToKucoinInterval(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType)),
                Symbol = dataSeriesParams.Instrument.Symbol,
                StartAt = startDate,
                EndAt = endDate,
                IsTestMode = IsTestMode,

            };
        }
    }

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        return await GetAllInstruments();
    }

    public override async Task<IResponse> GetTickers(IRequest request)
    {
        return await GetTickers();
    }

    /// <summary>
    /// Loads positions, then the balance, then shared primary data, awaiting each in turn; it
    /// returns true once all three finish, and any exception propagates instead.
    /// </summary>
    public override async Task<bool> InitAccount()
    {
        await LoadCurrentPositions();
        await GetCurrentAccountBalance();
        await GetPrimaryDataSharedAsync();
        return true;
    }
    public override async Task SubmitOrder(IRequest request)
    {
        await HandleSubmitOrderRequest(request);
    }


    /// <summary>
    /// Returns a level-two book snapshot for one symbol; the helper takes market type first, so the
    /// arguments are reordered here.
    /// </summary>
    public async Task<KucoinOrderBookSnapshot> GetOrderBookSnapshot(string symbol, KucoinMarketType marketType)
    {
        return await GetOrderBookLevelTwoSnapshot(marketType, symbol);
    }

    public override void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
    {
        SubscribeDepthsAndBooks(request, depthCallback);
    }


    /// <summary>
    /// Reference-counts depth listeners per symbol: only the last callback to leave tears down the
    /// socket and cached book.
    /// </summary>
    public override void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
    {

        if (request is DepthDataRequest depthDataRequest)
        {
            ConcurrentDictionary<string, Guid> _depthSubscriptions = null;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _depthCallbacks = null;
            ConcurrentDictionary<string, OrderBook> _d = null;



            // Anything other than Futures, including Spot, resolves to the spot dictionaries, so
            // the request's market type must match the one used when subscribing.
            if (depthDataRequest.MarketType == KucoinMarketType.Futures)
            {
                _depthSubscriptions = _depthFuturesSubscriptions;
                _depthCallbacks = _depthFuturesCallbacks;
                _d = _futuresOrderBooks;
            }
            else
            {
                _depthSubscriptions = _depthSpotSubscriptions;
                _depthCallbacks = _depthSpotCallbacks;
                _d = _spotOrderBooks;
            }

            if (_depthCallbacks.ContainsKey(depthDataRequest.Symbol) && _depthCallbacks.TryGetValue(depthDataRequest.Symbol, out var callbacks))
            {
                // The callback's recorded subscription request is dropped whether or not other
                // listeners remain on the symbol.
                _subscriptionRequestsByDepthCallback.TryRemove(depthCallback, out var reqOutValue);
                // Example: two callbacks on one symbol; the first unsubscribe only removes it from
                // the list, and the second reaches the else branch and closes the socket.
                if (callbacks.Count > 1)
                {
                    callbacks.Remove(depthCallback);
                }
                else
                {
                    // no more callback registered
                    if (_depthSubscriptions.ContainsKey(depthDataRequest.Symbol))
                    {
                        // The Guid stored at subscribe time identifies which WebSocket instance to
                        // close.
                        _depthSubscriptions.TryRemove(depthDataRequest.Symbol, out var guid);
                        _webSocketClient.CloseWebSocketInstance(guid, true);
                    }

                    if (_d.ContainsKey(depthDataRequest.Symbol))
                    {
                        // Dropping the cached book means a later subscribe for this symbol starts
                        // from an empty book rather than stale levels.
                        _d.TryRemove(depthDataRequest.Symbol, out var removedOrderBook);
                    }

                    if (_depthCallbacks.TryRemove(depthDataRequest.Symbol, out var removedCallbacks))
                    {
                        removedCallbacks.Remove(depthCallback); // to make sure its removed
                    }
                }
            }
        }
    }

    protected override void CloseWebSocketInstance(Guid guid)
    {
        _webSocketClient.CloseWebSocketInstance(guid, true);
    }

    /// <summary>
    /// Opens a public trade stream for one instrument and routes each trade message to ProcessTrade
    /// together with the live callback list.
    /// </summary>
    protected override Guid ConnectToTradesWebSocket(Instrument instrument,
        List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
    {
        // The instrument type must be future or spot, in any casing. GetProviderMarketType returns
        // null for anything else, and that null cannot be unboxed by this cast.
        var providerMarketType = (KucoinMarketType)GetProviderMarketType(instrument.Type.ToUpper());
        var symbol = instrument.Symbol;

        // The public connection token is fetched by running the async POST on the thread pool and
        // blocking until it returns, because this override is synchronous.
        var bulletPublicResponse = Task.Run(async() => await _apiProcessor.ProcessPostRequest<BulletPrivateResponse>(KucoinEndpoints.WebSocket.GetPublicToken(providerMarketType), 73)).GetAwaiter().GetResult();
        var kucoinWebSocketMessageHandler = new WebSocketMessageHandler<KucoinTradeResponse>((logResponse =>
        {
            ProcessTrade(logResponse, liveCallbackList, symbol, instrument);
        }));
        return _webSocketClient.ConnectToTradesWebSocket(kucoinWebSocketMessageHandler, providerMarketType, symbol, IsTestMode, bulletPublicResponse);
    }

    /// <summary>
    /// Creates the WebSocket client lazily and only while the field is null, so repeated calls
    /// reuse the same instance; it receives this client as its owner.
    /// </summary>
    protected override void CreateWebSocketClient()
    {
        if (_webSocketClient == null)
        {
            _webSocketClient = new DisposableKucoinWebSocketClient(this);
        }
    }

    /// <summary>
    /// Maps type strings case-insensitively: "FUTURE" gives Futures, "SPOT" gives Spot, and any
    /// other value gives null.
    /// </summary>
    protected override object GetProviderMarketType(string marketType)
    {
        if (marketType.ToUpper() == "FUTURE")
            return KucoinMarketType.Futures;
        if (marketType.ToUpper() == "SPOT")
            return KucoinMarketType.Spot;
        return null;
    }

    /// <summary>
    /// Returns every symbol of the given market; the overload below fetches details for a single
    /// symbol.
    /// </summary>
    public async Task<InstrumentsResponse> GetExchangeInfo(KucoinMarketType mt)
    {
        return await GetSymbolsAsync(mt);
    }


    public async Task<InstrumentResponse> GetExchangeInfo(KucoinMarketType mt, string symbol)
    {
        return await GetSymbolDetailsAsync(mt, symbol);
    }

    #endregion Overrides

    /// <summary>
    /// Passes a book entry whose sequence is at or above the stored spot book sequence id. With an
    /// id of 100, entries at 100 and 101 pass and an entry at 99 fails.
    /// </summary>
    private bool Predicate(KucoinBookOrderInfo bookOrderInfo) => bookOrderInfo.Sequence >= _spotOrderBookSequenceId;
    /// <summary>
    /// Applies the same sequence test as Predicate.
    /// </summary>
    private bool SecondPredicate(KucoinBookOrderInfo bookOrderInfo) => bookOrderInfo.Sequence >= _spotOrderBookSequenceId;
}
