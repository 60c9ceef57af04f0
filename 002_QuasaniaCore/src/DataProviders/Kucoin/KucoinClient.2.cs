using System.Diagnostics;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Custom;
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
using Side = Quasania.Core.Market.Side;
using Quasania.Core.Loggers;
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

        // These indexers throw if any of the three sub-account keys is missing.
        SubAccounts["Future"].Clear();
        SubAccounts["Margin"].Clear();
        SubAccounts["Spot"].Clear();

        // unsubscribe
        UnsubcribeMarketDataWebSockets();
        // The user-data socket exists only for private sessions. The order is unsubscribe, then
        // close, then dispose the client.
        if (bal != null && IsPrivate)
        {
            // Unsubscribe from the user data WebSocket
            bal.UnsubsribeUserDataWebSocket(baq);

            // Close the user data WebSocket
            bal.CloseWebSocketInstance(baq, instanceExists: true);

            // Dispose the WebSocket client
            bal.Dispose();
        }
    }

    public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
    {
        if (dataSeriesParams.Instrument is null)
            return null;

        DepthDataRequest depthDataRequest = new DepthDataRequest()
        {
            Symbol = dataSeriesParams.Instrument.Symbol,
            MinLotSize = dataSeriesParams.Instrument.MinLotSize,
        };

        // Leaves the request's market type as set, with no lookup by type name beyond this
        // comparison; names other than "FUTURE" take the else branch.
        if (dataSeriesParams.Instrument.Type.ToUpper() == "FUTURE")
            depthDataRequest.MarketType = KucoinMarketType.Spot;
        else depthDataRequest.MarketType = KucoinMarketType.Futures;

        return depthDataRequest;
    }

    public override async Task<IResponse> GetHistoricalData(IRequest request)
    {
        var futureKlinesCandlesRequest = request as GetFutureKlinesCandleSticksRequest;
        if (futureKlinesCandlesRequest != null)
        {
            var resultList = await _apiProcessor.ProcessGetRequest<ResponseCandles<FutureKlineCandleStick[]>>(
                KucoinEndpoints.Future.GetKlinesCandleSticks(futureKlinesCandlesRequest.Symbol, futureKlinesCandlesRequest.Granularity),
                24, parameters: futureKlinesCandlesRequest.ToDictionary()
            );

            var historicalDataResponse = new HistoricalDataResponse();
            historicalDataResponse.IsSucceed = true;
            historicalDataResponse.Candles = new List<IHistoricalCandle>();

            // Candles are sorted by start time, oldest first, whatever order the exchange returns
            // them in.
            foreach (var futureKlineCandleStick in resultList.Data.OrderBy(x => x.StartTime))
            {

                historicalDataResponse.Candles.Add(new Models.Response.Custom.HistoricalCandle()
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

            var resultList = await _apiProcessor.ProcessGetRequest<ResponseCandles<SpotKlineCandleStick[]>>(
                KucoinEndpoints.Spot.GetKlinesCandleSticks(), 24,
                parameters: spotKlinesCandlesRequest.ToDictionary());

            var historicalDataResponse = new HistoricalDataResponse();
            historicalDataResponse.IsSucceed = true;
            historicalDataResponse.Candles = new List<IHistoricalCandle>();

            foreach (var spotKlineCandleStick in resultList.Data.OrderBy(x => x.StartTime))
            {

                historicalDataResponse.Candles.Add(new Models.Response.Custom.HistoricalCandle()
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
        // A request of any other type gives an empty response with a message and no candle list.
        return new HistoricalDataResponse() { Message = "Kucoin: Invalid Request", IsSucceed = true };
    }

    public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
        DateTime endDate)
    {

        // Both sides go through ToUpper, so any casing of "Perpetual" selects the futures candle
        // request and every other type falls to spot.
        if (dataSeriesParams.Instrument.Type.ToUpper() == "Perpetual".ToUpper())
        {

            return new GetFutureKlinesCandleSticksRequest()
            {
                Granularity = ConvertCandleSticksToKucoinInterval(dataSeriesParams.DataSeriesValue, dataSeriesParams.DataSeriesType.ToAbbr()),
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
                Type = ConvertCandleSticksToKucoinInterval(dataSeriesParams.DataSeriesValue, dataSeriesParams.DataSeriesType.ToAbbr()),
                Symbol = dataSeriesParams.Instrument.Symbol,
                StartAt = startDate,
                EndAt = endDate,
                IsTestMode = IsTestMode,

            };
        }
    }

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        var futures = GetExchangeInfo(KucoinMarketType.Futures);
        var spots = GetExchangeInfo(KucoinMarketType.Spot);

        // Both markets are fetched at the same time. If either fails, WhenAll throws and no
        // instruments are returned.
        await Task.WhenAll(futures, spots);

        var symbols = new List<Instrument>();
        symbols.AddRange(futures.Result.Data.Select(x => new Instrument
        {
            MinLotSize = (decimal)x.LotSize,
            TickSize = (decimal)x.TickSize,
            Symbol = x.Symbol,
            Type = "Perpetual",
            Multiplier = (decimal)x.Multiplier
        }).ToList());

        symbols.AddRange(spots.Result.Data.Select(x => new Instrument
        {
            MinLotSize = (decimal)x.BaseIncrement,
            TickSize = (decimal)x.PriceIncrement,
            Symbol = x.Symbol,
            Type = "Spot",
            Multiplier = (decimal)0.01,
        }).ToList());

        return new InstrumentResponse()
        {
            IsSucceed = true,
            Instruments = symbols
        };
    }

    public override async Task<IResponse> GetTickers(IRequest request)
    {
        var spots = GetTickers(KucoinMarketType.Spot);

        await spots;

        var tickers = new List<Ticker>();

        // The spot Buy field goes to Ask and Sell goes to Bid. Nullable fields fall back to zero.
        tickers.AddRange(spots.Result.Data.AllSymbols.Select(x => new Ticker
        {
            Ask = x.Buy.GetValueOrDefault(),
            Last = x.Last.GetValueOrDefault(),
            High = x.High.GetValueOrDefault(),
            Low = x.Low.GetValueOrDefault(),
            ChangeRate = x.ChangeRate.GetValueOrDefault(),
            Volume = x.VolumeValue.GetValueOrDefault(),
            Bid = x.Sell.GetValueOrDefault(),
            Symbol = x.Symbol,
            InstrumentType = "Spot"
        }).ToList());

        return new TickersResponse()
        {
            IsSucceed = true,
            Tickers = tickers
        };
    }

    public override async Task<bool> InitAccount()
    {
        BaseApiResponse<PositionResponse> kucoinPositionResponse = null;


        if (PlatformType.Symbols != null)
        {
            kucoinPositionResponse = await _apiProcessor.ProcessGetRequest<BaseApiResponse<PositionResponse>>
            (
                KucoinEndpoints.Future.GetPositionInformation(PlatformType.AccountID)
            );
        }

        // False only when a response came back without data. With no symbols, the response stays
        // null and the method returns true.
        if (kucoinPositionResponse is { Data: null })
        {
            return false;
        }

        if (PlatformType.Symbols != null)
        {
            // Only open positions (non-zero quantity) update leverage, and each symbol must
            // already be a key in Symbols or the indexer throws.
            foreach (var kpair in kucoinPositionResponse.Data.Where(x => x.CurrentQty != 0))
            {
                PlatformType.Symbols[kpair.Symbol].Leverage = kpair.RealLeverage;
            }
        }


        return true;
    }
    public override async Task SubmitOrder(IRequest request)
    {
        var feed = ((RestRequest)request).Feed;
        var sendBybitOrderRequest = ((RestRequest)request).Order;
        if (sendBybitOrderRequest != null)
        {
            try
            {
                var marketType = sendBybitOrderRequest.Instrument.Type.ToUpper();

                // Order types outside these three are dropped silently, with no status change and
                // no callback.
                if (marketType != "SPOT" && marketType != "MARGIN" && marketType != "FUTURE")
                    return;

                var leverage = await GetLeverage(sendBybitOrderRequest.Instrument);
                // -1 is read as "no leverage known" and becomes 1x.
                if (leverage == -1)
                    leverage = 1;
                var createOrderRequest = new KucoinCreateOrderRequest()
                {
                    Symbol = sendBybitOrderRequest.Instrument.Symbol,
                    ClientOid = sendBybitOrderRequest.Guid,
                    Type = sendBybitOrderRequest.OrderType,
                    Remark = "order remarks",
                    Side = sendBybitOrderRequest.Side.ToString().ToLower(),
                    IsMargin = sendBybitOrderRequest.IsMargin,
                    Price = (double)sendBybitOrderRequest.Price,
                    TriggerStopDownPrice = sendBybitOrderRequest.Price <= sendBybitOrderRequest.Instrument.CurrentTick ? (double)sendBybitOrderRequest.Price : null,
                    TriggerStopUpPrice = sendBybitOrderRequest.Price >= sendBybitOrderRequest.Instrument.CurrentTick ? (double)sendBybitOrderRequest.Price : null,

                };

                if (marketType == "FUTURE")
                {
                    createOrderRequest.Leverage = leverage.ToString();
                    if (sendBybitOrderRequest.OrderType.ToLower() == "limit")
                    {
                        createOrderRequest.Size = sendBybitOrderRequest.Quantity;
                        createOrderRequest.MarketType = KucoinMarketType.Futures;
                    }
                    else
                    {
                        if (sendBybitOrderRequest.MarketOrderType == MarketOrderTypes.Dollar)
                        {
                            // Dollar sizing: with quantity 100, leverage 5 and MinSize 10, qty is
                            // 500 and Size becomes floor(500/10) = 50 contracts. When qty is no
                            // larger than MinSize, Size is 1.
                            var qty = sendBybitOrderRequest.Quantity * leverage;
                            var size = qty % sendBybitOrderRequest.Instrument.MinSize;

                            if (qty > sendBybitOrderRequest.Instrument.MinSize)
                                createOrderRequest.Size = Math.Floor(qty / sendBybitOrderRequest.Instrument.MinSize);
                            else
                                createOrderRequest.Size = 1;
                            createOrderRequest.MarketType = KucoinMarketType.Futures;
                        }
                        else
                        {
                            if (!sendBybitOrderRequest.IsInverse)
                            {
                                createOrderRequest.Size = sendBybitOrderRequest.Quantity;
                                createOrderRequest.MarketType = KucoinMarketType.Futures;
                            }
                            else
                            {
                                var qty = sendBybitOrderRequest.Quantity * leverage;
                                var size = qty % sendBybitOrderRequest.Instrument.MinSize;

                                if (qty > sendBybitOrderRequest.Instrument.MinSize)
                                    createOrderRequest.Size = Math.Floor(qty / sendBybitOrderRequest.Instrument.MinSize);
                                else
                                    createOrderRequest.Size = 1;
                                createOrderRequest.MarketType = KucoinMarketType.Futures;
                            }
                        }
                    }
                }
                else if (marketType == "SPOT" || marketType == "MARGIN")
                {
                    createOrderRequest.MarketType = KucoinMarketType.Spot;

                    if (sendBybitOrderRequest.MarketOrderType == MarketOrderTypes.Dollar)
                    {
                        // Dollar spot and margin orders send Funds (quote amount) in place of
                        // Size; margin orders also turn on auto-borrow.
                        createOrderRequest.Funds = sendBybitOrderRequest.Quantity;
                        if (marketType == "MARGIN")
                            createOrderRequest.AutoBorrow = true;
                    }
                    else
                    {
                        createOrderRequest.Size = sendBybitOrderRequest.Quantity;
                        if (marketType == "MARGIN")
                            createOrderRequest.AutoBorrow = true;
                    }
                }


                KucoinEndpointData kucoinEndpointData = null;

                if (marketType == "FUTURE")
                {
                    // Futures have no stop_limit or stop_market types, so the stop is given
                    // through the trigger prices and the plain type is sent.
                    if (createOrderRequest.Type == "stop_limit")
                        createOrderRequest.Type = "limit";
                    if (createOrderRequest.Type == "stop_market")
                        createOrderRequest.Type = "market";
                    if (createOrderRequest.TriggerStopDownPrice != null || createOrderRequest.TriggerStopUpPrice != null)
                    {
                        kucoinEndpointData = KucoinEndpoints.Future.CreateStopOrder();
                    }
                    else
                    {
                        kucoinEndpointData = KucoinEndpoints.Future.CreateOrder();
                    }
                }
                else
                {
                    if (createOrderRequest.Type == "stop_limit" || createOrderRequest.Type == "stop_market")
                        kucoinEndpointData = KucoinEndpoints.Spot.CreateStopOrder();
                    else
                        kucoinEndpointData = KucoinEndpoints.Spot.CreateOrder();
                }

                try
                {
                    var result =
                      await _apiProcessor.ProcessPostRequest<BaseApiResponse<CreateOrderResponse>>(
                          kucoinEndpointData.Endpoint,
                          kucoinEndpointData.EndpointWeight,
                          headers: kucoinEndpointData.Headers,
                          body: createOrderRequest.ToJsonString());

                    // On failure the exchange message is passed in place of an order id, so the
                    // order collection records the reason with the error status.
                    if (!result.IsSucceed)
                    {
                        sendBybitOrderRequest.Status = OrderStatus.Error;
                        sendBybitOrderRequest.ServerTime = DateTime.Now;
                        OrderCollection.ApplyNewOrderReceived(sendBybitOrderRequest, result.MessageText);
                    }
                    else
                    {
                        await OrderCollection.ApplyNewOrderReceived(sendBybitOrderRequest, result.Data.OrderId);
                        NotificationManager.ShowCustomNotification($"New Order: {sendBybitOrderRequest.Instrument.Symbol}[{sendBybitOrderRequest.Side}]",
                                      $"InslitionalOrderType:{sendBybitOrderRequest.InslitionalOrderType}\r\nEntryPrice:{sendBybitOrderRequest.EntryPrice}\r\nStopLoss:{sendBybitOrderRequest.StopLossPrice}\r\nTakeProfit:{sendBybitOrderRequest.TakeProfitPrice}",
                                      NotificationExpirationMode.WithoutExpiration);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    sendBybitOrderRequest.Status = OrderStatus.Error;
                    sendBybitOrderRequest.ServerTime = DateTime.Now;
                    OrderCollection.ApplyNewOrderReceived(sendBybitOrderRequest, e.Message);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                sendBybitOrderRequest.Status = OrderStatus.Error;
                sendBybitOrderRequest.ServerTime = DateTime.Now;
                OrderCollection.ApplyNewOrderReceived(sendBybitOrderRequest, e.Message);
            }
        }
        else if (request is Common.Request.CancelOrderRequest cancelOrderRequest)
        {
            try
            {
                // The comparison is exact and case-sensitive, so any type other than "SPOT",
                // including "Spot" or "MARGIN", is cancelled through the futures path.
                var kucoinMarketType = cancelOrderRequest.Order.Instrument.Type == "SPOT" ? KucoinMarketType.Spot : KucoinMarketType.Futures;
                KucoinEndpointData endpointData;

                if (kucoinMarketType == KucoinMarketType.Spot)
                {
                    // If Guid equals Sid, the order is cancelled by exchange id; otherwise it is
                    // cancelled by the client id sent at creation.
                    if (cancelOrderRequest.Order.Guid == cancelOrderRequest.Order.Sid)
                        endpointData = KucoinEndpoints.Account.CancelOrderByOid(kucoinMarketType, cancelOrderRequest.Order.OrderType.ToUpper(), cancelOrderRequest.Order.Sid, cancelOrderRequest.Order.Instrument.Symbol, cancelOrderRequest.Order.IsMargin);
                    else
                        endpointData = KucoinEndpoints.Account.CancelOrderByClientOid(kucoinMarketType, cancelOrderRequest.Order.OrderType.ToUpper(), cancelOrderRequest.Order.Guid, cancelOrderRequest.Order.Instrument.Symbol, cancelOrderRequest.Order.IsMargin);
                }
                else
                {
                    endpointData = KucoinEndpoints.Account.CancelOrderByOid(kucoinMarketType, null, cancelOrderRequest.Order.Sid, cancelOrderRequest.Order.Instrument.Symbol, false);
                }

                var response = await _apiProcessor.ProcessDeleteRequest<BaseApiResponse<OrderResponse>>(endpointData);
            }
            catch (KucoinException e)
            {
                // Exchange errors are raised again with their details to the caller; all other
                // errors are only logged.
                throw new Exception($"{e.Message}{Environment.NewLine}{e.ErrorDetails}");
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Debug.WriteLine(e);
            }
        }
    }


    public async Task<KucoinOrderBookSnapshot> GetOrderBookSnapshot(string symbol, KucoinMarketType marketType)
    {
        var endpointData = marketType == KucoinMarketType.Futures ?
         KucoinEndpoints.WebSocket.GetPublicToken(KucoinMarketType.Futures)  :
         KucoinEndpoints.WebSocket.GetPublicToken(KucoinMarketType.Spot);

        var bulletPublicResponse = await _apiProcessor.ProcessPostRequest<BulletPublicResponse>(endpointData);

        KucoinOrderBookSnapshot orderBookSnapshot = null;
        // The handler keeps overwriting the captured variable, so the value returned is whatever
        // message came last before the delay ended.
        var handler = new WebSocketMessageHandler<KucoinOrderBookSnapshot>((orderBookResponse =>
        {
            orderBookSnapshot = orderBookResponse;
        }));

        bal.ConnectToDepthWebSocket(handler, marketType, symbol, bulletPublicResponse);
        // Blocks this thread for three seconds so the socket handler can store a snapshot. If
        // nothing arrives in that time, null is returned and the caller drops it.
        Task.Delay(3000).Wait();
        
        return orderBookSnapshot;
    }

    public override async void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
    {
        var depthDataRequest = request as DepthDataRequest;

        if (depthDataRequest != null)
        {
            // Not awaited. The continuation runs later, after the callback lists below have been
            // filled, so the snapshot reaches only subscribers already registered by then. If the
            // snapshot task faults, reading Result throws inside the continuation and nothing is
            // delivered.
            GetOrderBookSnapshot(depthDataRequest.Symbol, depthDataRequest.MarketType).ContinueWith((orderBookSnapshot =>
            {
                var snapData = orderBookSnapshot.Result;
                if (snapData is null)
                    return;


                // Callbacks are sent the snapshot only while the symbol still has both a callback
                // list and a live subscription. An unsubscribe that lands during the snapshot
                // delay therefore skips delivery.
                if (_depthSpotCallbacks.ContainsKey(depthDataRequest.Symbol) && _depthSpotSubscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    // The same snapshot is rebuilt into fresh dictionaries for every callback, so
                    // no two callbacks share one OrderBookResult instance.
                    var cbList = _depthSpotCallbacks[depthDataRequest.Symbol];

                    foreach (var cb in cbList)
                    {
                        // Bids are ordered highest price first and asks lowest first. ToDictionary
                        // throws if the snapshot repeats a price, and that would end the
                        // continuation before the remaining callbacks run.
                        var snapBids = snapData.Bids.OrderByDescending(k => k.Bid).ToDictionary(k => k.Bid, k => new PriceLevel
                        {
                            PrivateQuantity = k.Size,
                            DisplayQuantity = k.DisplaySize,
                            NumberOffersLevel = k.Count,
                        });
                        var snapAsk = snapData.Asks.OrderBy(k => k.Ask).ToDictionary(k => k.Ask, k => new PriceLevel
                        {
                            PrivateQuantity = k.Size,
                            DisplayQuantity = k.DisplaySize,
                            NumberOffersLevel = k.Count,
                        });

                        var cbResult = new OrderBookResult
                        {
                            Bids = snapBids,
                            Asks = snapAsk

                        };
                        // Called after Bids and Asks are set, since the delta levels are built
                        // from this snapshot.
                        cbResult.InitializeDeltaPriceLevels();
                        // An exception thrown by one subscriber is swallowed here, so the other
                        // callbacks for the symbol still get the snapshot.
                        try
                        {
                            cb?.Invoke(depthDataRequest.Symbol, cbResult, depthDataRequest.MinLotSize);
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }

                // The futures maps are checked on their own as well, so a symbol registered on
                // both spot and futures gets the snapshot in both sets of callbacks.
                if (_depthFuturesCallbacks.ContainsKey(depthDataRequest.Symbol) && _depthFuturesSubscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    var cbList = _depthFuturesCallbacks[depthDataRequest.Symbol];

                    foreach (var cb in cbList)
                    {
                        var snapBids = snapData.Bids.OrderByDescending(k => k.Bid).ToDictionary(k => k.Bid, k => new PriceLevel
                        {
                            PrivateQuantity = k.Size,
                            DisplayQuantity = k.DisplaySize,
                            NumberOffersLevel = k.Count,
                        });
                        var snapAsk = snapData.Asks.OrderBy(k => k.Ask).ToDictionary(k => k.Ask, k => new PriceLevel
                        {
                            PrivateQuantity = k.Size,
                            DisplayQuantity = k.DisplaySize,
                            NumberOffersLevel = k.Count,
                        });

                        var cbResult = new OrderBookResult
                        {
                            Bids = snapBids,
                            Asks = snapAsk

                        };
                        cbResult.InitializeDeltaPriceLevels();
                        try
                        {
                            cb?.Invoke(depthDataRequest.Symbol, cbResult, depthDataRequest.MinLotSize);
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }




            }));

            if (depthDataRequest.MarketType == KucoinMarketType.Futures)
            {

                if (!_depthFuturesSubscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    // One socket per symbol and market. Later subscribers reuse the stored guid
                    // instead of opening a second connection.
                    var guid = bal.ConnectToDepthWebSocket(null, depthDataRequest.MarketType, depthDataRequest.Symbol, null);
                    _depthFuturesSubscriptions.TryAdd(depthDataRequest.Symbol, guid);
                }

                if (!ams.ContainsKey(depthDataRequest.Symbol))
                {
                    ams.TryAdd(depthDataRequest.Symbol, new OrderBook(depthDataRequest.Symbol, depthDataRequest.MinLotSize));
                }
            }
            else
            {

                if (!_depthSpotSubscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    var guid = bal.ConnectToDepthWebSocket(null, depthDataRequest.MarketType, depthDataRequest.Symbol, null);
                    _depthSpotSubscriptions.TryAdd(depthDataRequest.Symbol, guid);
                }


                if (!amt.ContainsKey(depthDataRequest.Symbol))
                {
                    amt.TryAdd(depthDataRequest.Symbol, new OrderBook(depthDataRequest.Symbol, depthDataRequest.MinLotSize));
                }


            }
            // Keyed by the callback delegate, so a single callback used for two symbols keeps only
            // the first request.
            if (!amr.ContainsKey(depthCallback))
                amr.TryAdd(depthCallback, request);

            if (depthDataRequest.MarketType == KucoinMarketType.Futures)
            {
                if (!_depthFuturesCallbacks.ContainsKey(depthDataRequest.Symbol))
                    _depthFuturesCallbacks.TryAdd(depthDataRequest.Symbol, new List<Action<string, OrderBookResult, int?>>() { depthCallback });
                else
                {
                    var callbacks = _depthFuturesCallbacks[depthDataRequest.Symbol];
                    // A repeated subscribe with the same delegate adds it again, and it is then
                    // invoked once per entry.
                    callbacks?.Add(depthCallback);
                }
            }
            else
            {
                if (!_depthSpotCallbacks.ContainsKey(depthDataRequest.Symbol))
                    _depthSpotCallbacks.TryAdd(depthDataRequest.Symbol, new List<Action<string, OrderBookResult, int?>>() { depthCallback });
                else
                {
                    var callbacks = _depthSpotCallbacks[depthDataRequest.Symbol];
                    callbacks?.Add(depthCallback);
                }
            }
        }
    }


    public override void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
    {

        if (request is DepthDataRequest depthDataRequest)
        {
            ConcurrentDictionary<string, Guid> _depthSubscriptions = null;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _depthCallbacks = null;
            ConcurrentDictionary<string, OrderBook> _d = null;



            if (depthDataRequest.MarketType == KucoinMarketType.Futures)
            {
                _depthSubscriptions = _depthFuturesSubscriptions;
                _depthCallbacks = _depthFuturesCallbacks;
                _d = ams;
            }
            else
            {
                _depthSubscriptions = _depthSpotSubscriptions;
                _depthCallbacks = _depthSpotCallbacks;
                _d = amt;
            }

            // Only the given callback is removed while others remain. When it is the last one, the
            // socket is closed and the order book and callback list are dropped.
            if (_depthCallbacks.ContainsKey(depthDataRequest.Symbol) && _depthCallbacks.TryGetValue(depthDataRequest.Symbol, out var callbacks))
            {
                amr.TryRemove(depthCallback, out var reqOutValue);
                // The check is on the list count, not on whether this delegate is in the list, so
                // a delegate that was never registered can still close the socket when it is
                // alone.
                if (callbacks.Count > 1)
                {
                    callbacks.Remove(depthCallback);
                }
                else
                {
                    // no more callback registered
                    if (_depthSubscriptions.ContainsKey(depthDataRequest.Symbol))
                    {
                        _depthSubscriptions.TryRemove(depthDataRequest.Symbol, out var guid);
                        bal.CloseWebSocketInstance(guid, instanceExists: true);
                    }

                    if (_d.ContainsKey(depthDataRequest.Symbol))
                    {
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
        bal.CloseWebSocketInstance(guid, true);
    }

    protected override Guid ConnectToTradesWebSocket(Instrument instrument,
        List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
    {
        var providerMarketType = (KucoinMarketType)GetProviderMarketType(instrument.Type.ToUpper());
        var symbol = instrument.Symbol;

        // Blocks synchronously on the token request, because this override has to return the guid
        // directly.
        var bulletPublicResponse = Task.Run(async() => await _apiProcessor.ProcessPostRequest<BulletPublicResponse>(KucoinEndpoints.WebSocket.GetPublicToken(providerMarketType), 73)).GetAwaiter().GetResult();
        var kucoinWebSocketMessageHandler = new WebSocketMessageHandler<KucoinTradeResponse>(handleData: (logResponse =>
        {
            ProcessTradeResponse(logResponse, liveCallbackList, symbol, instrument);
        }));
        return bal.ConnectToTradesWebSocket(kucoinWebSocketMessageHandler, providerMarketType, symbol, IsTestMode, bulletPublicResponse);
    }

    protected override void CreateWebSocketClient()
    {
        // Created once and reused until Disconnect disposes it.
        if (bal == null)
        {
            bal = new DisposableKucoinWebSocketClient(this);
        }
    }

    /// <summary>
    /// Returns null for anything except FUTURE or SPOT, and the cast in ConnectToTradesWebSocket
    /// then throws on such types.
    /// </summary>
    protected override object GetProviderMarketType(string marketType)
    {
        if (marketType.ToUpper() == "FUTURE")
            return KucoinMarketType.Futures;
        if (marketType.ToUpper() == "SPOT")
            return KucoinMarketType.Spot;
        return null;
    }

    public async Task<InstrumentsResponse> GetExchangeInfo(KucoinMarketType mt)
    {


        var futureEndpointData = KucoinEndpoints.Future.GetSymbols();
        var spotEndpointData = KucoinEndpoints.Spot.GetSymbols();
        var endpointData = mt == KucoinMarketType.Futures ? futureEndpointData : spotEndpointData;


        var r = await _apiProcessor.ProcessGetRequest<KucoinRestResponse<SymbolResponse[]>>(endpointData);



        return new InstrumentsResponse
        {
            Data = r.Data.Select(x => new InstrumentResponse
            {
                BaseCurrency = x.BaseCurrency,
                QuoteCurrency = x.QuoteCurrency,
                BaseIncrement = (double)x.BaseIncrement,
                QuoteIncrement = (double)x.QuoteIncrement,
                PriceIncrement = (double)x.PriceIncrement,
                Symbol = x.Symbol,
                IsMarginEnabled = x.IsMarginEnabled,
                MakerFeeRate = (double)x.MakerFeeRate,
                TakerFeeRate = (double)x.TakerFeeRate,
                Currency = x.Currency,
                EnableTrading = x.EnableTrading,
                enMarketType = mt,
                IsInverse = x.IsInverse,
                MarginFeeRate = (double)x.MarginFeeRate,
                Multiplier = Convert.ToDouble(x.Multiplier),
                Name = x.Name,
                QuoteMaxSize = (double)x.QuoteMaxSize,
                QuoteMinSize = (double)x.QuoteMinSize,
                SettleCurrency = x.SettleCurrency,
                MaxOrderQty = x.MaxOrderQty == null ? null : (double)x.MaxOrderQty,
                MaxPrice = x.MaxPrice == null ? null : (double)x.MaxPrice,
                MaxRiskLimit = x.MaxRiskLimit == null ? null : (double)x.MaxRiskLimit,
                NextFundingRateTime = x.NextFundingRateTime == null ? null : (double)x.NextFundingRateTime,
                FundingFeeRate = x.FundingFeeRate == null ? null : (double)x.FundingFeeRate,
                InitialMargin = x.InitialMargin == null ? null : (double)x.InitialMargin,
                MaintainMargin = x.MaintainMargin == null ? null : (double)x.MaintainMargin,
                VolumeOf24h = x.VolumeOf24h == null ? null : (double)x.VolumeOf24h,
                TurnOf24h = x.TurnOf24h == null ? null : (double)x.TurnOf24h,
            }).ToList()
        };
    }

    public async Task<TickersResponse> GetTickers(KucoinMarketType mt)
    {
        var futureEndpointData = KucoinEndpoints.Future.GetTicker();
        var spotEndpointData = KucoinEndpoints.Spot.GetAllTickers();
        var endpointData = mt == KucoinMarketType.Futures ? futureEndpointData : spotEndpointData;
        if (mt == KucoinMarketType.Futures)
        {
            return await _apiProcessor.ProcessGetRequest<TickersResponse>(endpointData);
        }
        var r = await _apiProcessor.ProcessGetRequest<KucoinRestResponse<SpotTickersResponse>>(endpointData);
        return r.Data;
    }

    public async Task<InstrumentResponse> GetExchangeInfo(KucoinMarketType mt, string symbol)
    {
        var futureEndpointData = KucoinEndpoints.Future.GetSymbols();
        var spotEndpointData = KucoinEndpoints.Spot.GetSymbol(symbol);
        var endpointData = mt == KucoinMarketType.Futures ? futureEndpointData : spotEndpointData;
        // The futures branch asks for the full symbol list, not one symbol, yet deserializes it as
        // a single instrument.
        return await _apiProcessor.ProcessGetRequest<InstrumentResponse>(endpointData);
    }

    #endregion Overrides

    /// <summary>
    /// True for book entries at or after the stored sequence number.
    /// </summary>
    private bool Predicate(KucoinBookOrderInfo bookOrderInfo) => bookOrderInfo.Sequence >= bap;
    private bool SecondPredicate(KucoinBookOrderInfo bookOrderInfo) => bookOrderInfo.Sequence >= bap;
}
