/*
 * Wraps Gate.io v4 REST endpoints for the account, spot and futures instruments, tickers and
 * candlesticks, and turns their response models into GateIoInstrument values. It also handles
 * websocket pushes on the client's shared state. Each trade push becomes a one-trade candle that
 * is posted to the UI dispatcher for the registered callbacks, and the symbol's last price is
 * recorded. Depth snapshots are written into the OrderBook kept per symbol in `amt` and then
 * passed synchronously to the depth callbacks under `_depthLock`. Raw incremental depth updates
 * are only queued, and a legacy snapshot ends by subscribing that symbol to the legacy update
 * channel.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.OrderBooks;
using CallbackType =
    System.Action<System.String,
        System.Collections.Generic.IEnumerable<Quasania.Chart.Interfaces.ICandle>>;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;

namespace Quasania.Core.DataProviders.GateIo;

public partial class GateIoClient : CommonClient
{
    #region Private manual class's method

    /// <summary>
    /// Reads the key's account (its user id) from the signed account detail call and returns
    /// whether the account could be read.
    /// </summary>
    public override async Task<bool> InitAccount()
    {
        // The call is signed, so it needs the client's API credentials; a null response means
        // nothing could be read.
        HttpResponseMessage response =
            await SendSignedRequestAsync(
                "https://api.gateio.ws", "api/v4/account/detail");
        AccountDetailsResponse accountDetailsResponse = null;

        if (response != null)
        {
            try
            {
                // Any status other than 200 skips parsing and falls through to return false.
                if (response.StatusCode ==
                    HttpStatusCode.OK)
                {
                    // If parsing yields null, reading UserId throws, the empty catch takes it, and
                    // the method returns false.
                    accountDetailsResponse =
                        await ParseToSimpleResponse<AccountDetailsResponse>(response);
                    // The user id names the private futures channels.
                    _userId = accountDetailsResponse.UserId;
                    return true;
                }
            }
            catch (Exception)
            {
            }
        }

        // Reached on a null response, a non-OK status or an exception.
        return false;
    }

    /// <summary>
    /// Tries the signed account detail call first, then the same path without signing, and returns
    /// whatever the second parse gives.
    /// </summary>
    private async Task<AccountDetailsResponse> AccountDetailsAsync()
    {
        HttpResponseMessage response =
            await SendSignedRequestAsync("https://api.gateio.ws",
                "api/v4/account/detail");
        // A null response or a non-200 status both leave the result null here, so either one leads
        // to the unsigned retry.
        AccountDetailsResponse accountDetailsResponse =
            response != null
                ? (
                    response.StatusCode == HttpStatusCode.OK
                    ? (
                        await
                        ParseToSimpleResponse<AccountDetailsResponse>(response))
                    : (AccountDetailsResponse)null)
                : (AccountDetailsResponse)null;

        if (accountDetailsResponse == null)
        {
            // The unsigned response is parsed without a status check, so its result is passed
            // straight to the caller.
            accountDetailsResponse =
                await ParseToSimpleResponse<AccountDetailsResponse>(await
                    SendRequestAsync("https://api.gateio.ws",
                        "api/v4/account/detail"));
        }

        return accountDetailsResponse;
    }

    private async Task<List<SpotInstrumentResponse>>
        GetSpotInstruments(IRequest request)
    {
        // request.Parameters supplies the query string; the reply is parsed as a JSON array of
        // currency pairs.
        List<SpotInstrumentResponse> list =
            await ParseToSimpleResponse<List<SpotInstrumentResponse>>(await
                SendRequestAsync("https://api.gateio.ws",
                    "api/v4/spot/currency_pairs",
                    request.Parameters));

        return list;
    }

    private async Task<List<FutureInstrumentResponse>>
        GetFutureInstruments(IRequest request,
            string settle)
    {
        // settle becomes a path segment, e.g. settle "usdt" gives api/v4/futures/usdt/contracts.
        List<FutureInstrumentResponse> list =
            await ParseToSimpleResponse<List<FutureInstrumentResponse>>(await
                SendRequestAsync("https://api.gateio.ws",
                    "api/v4/futures/" + settle + "/contracts",
                    request.Parameters));

        return list;
    }


    /// <summary>
    /// Public endpoint with no parameters, so it returns tickers for every spot pair in one call.
    /// </summary>
    private async Task<List<SpotTickerResponse>> GetSpotTickersAsync()
    {
        return await ParseToSimpleResponse<List<SpotTickerResponse>>(await
            SendRequestAsync("https://api.gateio.ws", "api/v4/spot/tickers"));
    }

    /// <summary>
    /// Same settle path rule as the contracts call, with the tickers endpoint instead.
    /// </summary>
    private async Task<List<FutureTickerResponse>> GetFutureTickersAsync(
        string settle)
    {
        return await ParseToSimpleResponse<List<FutureTickerResponse>>(await
            SendRequestAsync("https://api.gateio.ws",
                "api/v4/futures/" + settle + "/tickers"));
    }


    /// <summary>
    /// Amount strings that are empty or do not parse leave their fields at 0.0; invariant culture
    /// keeps "." as the decimal point on any locale.
    /// </summary>
    private GateIoInstrument ParseToSpotInstrument(
        SpotInstrumentResponse instrument)
    {
        double result = 0.0;
        double result2 = 0.0;
        // MinQuoteAmount ends up in Notional, the smallest quote value allowed for an order.
        if (!string.IsNullOrEmpty(instrument.MinQuoteAmount))
        {
            double.TryParse(instrument.MinQuoteAmount,
                NumberStyles.Any, CultureInfo.InvariantCulture,
                out result);
        }

        // MinBaseAmount ends up in MinLotSize.
        if (!string.IsNullOrEmpty(instrument.MinBaseAmount))
        {
            double.TryParse(instrument.MinBaseAmount,
                NumberStyles.Any, CultureInfo.InvariantCulture,
                out result2);
        }

        // TickSize comes from the price precision in decimal places, e.g. Precision 4 gives 1 /
        // 10^4 = 0.0001.
        return new GateIoInstrument
        {
            Symbol = instrument.Id,
            BaseAsset = instrument.Base,
            QuoteAsset = instrument.Quote,
            Type = GateIoMarketType.Spot,
            Notional = result,
            MinLotSize = result2,
            TickSize = 1.0 / Math.Pow(10.0,
                (double)instrument.Precision)
        };
    }

    /// <summary>
    /// Futures contracts give the tick directly as OrderPriceRound, and the minimum size is already
    /// numeric.
    /// </summary>
    private GateIoInstrument ParseToFutureInstrument(
        FutureInstrumentResponse instrument)
    {
        double result = 0.0;
        if (!string.IsNullOrEmpty(instrument.OrderPriceRound))
        {
            double.TryParse(instrument.OrderPriceRound,
                NumberStyles.Any, CultureInfo.InvariantCulture,
                out result);
        }

        // Notional stays 0.0 because the contract model gives no minimum quote amount.
        return new GateIoInstrument
        {
            Symbol = instrument.Name,
            BaseAsset = instrument.Name.Split('_').First(),
            QuoteAsset = instrument.Name.Split('_').Last(),
            Type = GateIoMarketType.Future,
            MinLotSize = instrument.OrderSizeMin,
            Notional = 0.0,
            TickSize = result
        };
    }

    /// <summary>
    /// Spot candles come back as arrays of strings, one inner list per candle, so callers read the
    /// fields by position.
    /// </summary>
    private async Task<List<List<string>>> GetSpotCandlesticks(
        IRequest request)
    {
        return await ParseToSimpleResponse<List<List<string>>>(await
            SendRequestAsync("https://api.gateio.ws",
                "api/v4/spot/candlesticks",
                request.Parameters));
    }

    /// <summary>
    /// Futures candles are parsed into typed items, unlike the positional spot lists.
    /// </summary>
    private async Task<List<FutureCandlestickResponseItem>>
        GetFutureCandlesticks(IRequest request, string settle)
    {
        List<FutureCandlestickResponseItem> list =
            await ParseToSimpleResponse<List<FutureCandlestickResponseItem>>(await
                SendRequestAsync("https://api.gateio.ws",
                    "api/v4/futures/" + settle + "/candlesticks",
                    request.Parameters));

        return list;
    }

    /// <summary>
    /// marketType is compared with the lowercased enum name, e.g. "spot" or "future"; the checks
    /// run in order, the first match returns, and any unmatched pair gives OneMinute.
    /// </summary>
    private KLineInterval ParseToKLineInterval(int timeUnit, string marketType)
    {
        if (timeUnit == 1 &&
            marketType == GateIoMarketType.Spot.ToString().ToLower())
        {
            return KLineInterval.OneMinute;
        }

        if (timeUnit == 5 &&
            marketType == GateIoMarketType.Spot.ToString().ToLower())
        {
            return KLineInterval.FiveMinutes;
        }

        if (timeUnit == 15 &&
            marketType == GateIoMarketType.Spot.ToString().ToLower())
        {
            return KLineInterval.FifteenMinutes;
        }

        if (timeUnit == 30 &&
            marketType == GateIoMarketType.Spot.ToString().ToLower())
        {
            return KLineInterval.ThirtyMinutes;
        }

        // For "future", a timeUnit of 1 is taken here as OneHour, before the OneDay check further
        // down.
        if (timeUnit == 1 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.OneHour;
        }

        if (timeUnit == 4 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.FourHours;
        }

        if (timeUnit == 8 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.EightHours;
        }

        if (timeUnit == 1 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.OneDay;
        }

        if (timeUnit == 7 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.SevenDays;
        }

        if (timeUnit == 30 &&
            marketType == GateIoMarketType.Future.ToString().ToLower())
        {
            return KLineInterval.ThirtyDays;
        }

        return KLineInterval.OneMinute;
    }

    /// <summary>
    /// Turns one spot trade push into a single candle, records the trade price as the symbol's last
    /// price, and posts the candle to each callback on the UI thread.
    /// </summary>
    private void HandleSpotCandleUpdate(
        GateIoWebSocketResponse<SpotTradesResponse> response,
        List<CallbackType> callbacks, string symbol)
    {
        List<Candle> candles = new
            List<Candle>();
        double result = 0;
        double result2 = 0.0;
        double result3 = 0.0;
        double result4 = 0.0;
        double result5 = 0.0;

        // Every price field of the candle comes from the one trade price, so the candle is flat: a
        // trade at 10.5 gives 10.5 for all four prices.
        if (!string.IsNullOrEmpty(response.Result.Price))
        {
            double.TryParse(response.Result.Price, NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out result);
        }

        if (!string.IsNullOrEmpty(response.Result.Price))
        {
            double.TryParse(response.Result.Price, NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out result2);
        }

        if (!string.IsNullOrEmpty(response.Result.Price))
        {
            double.TryParse(response.Result.Price, NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out result3);
        }

        if (!string.IsNullOrEmpty(response.Result.Price))
        {
            double.TryParse(response.Result.Price, NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out result4);
        }

        // The traded Amount is used as the candle volume; if it is empty or does not parse, the
        // volume is 0.
        if (!string.IsNullOrEmpty(response.Result.Amount))
        {
            double.TryParse(response.Result.Amount, NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out result5);
        }

        // CreateTime is Unix seconds in UTC; FromUnixTimeSeconds(...).DateTime has an unspecified
        // kind, which ToLocalTime treats as UTC before it converts to the machine's local time.
        candles.Add(new
            Candle(DateTimeOffset.FromUnixTimeSeconds(response.Result.CreateTime)
                .DateTime
                .ToLocalTime(), result4, result2, result3, result,
                result5, true, false, true));
        // _lastSpotPrice keeps the previous value only when no candle was built; here one candle is always
        // added, so it takes the close price.
        _lastSpotPrice = (
            candles.LastOrDefault() != null)
            ? candles.Last().C
            : _lastSpotPrice;
        // The dictionary keeps the latest price per symbol, with the new value replacing any older
        // one.
        _spotLastPrices.AddOrUpdate(symbol, result,
            (string k, double v) => result);

        // The lock only covers walking the callback list; BeginInvoke queues each call and
        // returns, so the callbacks run later on the UI thread, outside the lock.
        lock (_liveCandleLock)
        {
            foreach (var item in callbacks)
            {
                // Each foreach pass has its own item variable, so every queued delegate calls its
                // own callback and not the last one.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    // The ordered query is evaluated when the callback runs; with a single candle,
                    // the order changes nothing.
                    item?.Invoke(symbol,
                        from c in candles
                        orderby c.T
                        select c);
                }));
            }
        }
    }

    /// <summary>
    /// Only the first trade in the pushed list is turned into a candle; any further trades in the
    /// same message are ignored.
    /// </summary>
    private void HandleFutureCandleUpdate(
        GateIoWebSocketResponse<List<FutureTradesResponse>> response,
        List<CallbackType> callbacks,
        string symbol)
    {
        List<Candle> candles = new
            List<Candle>();
        double num = 0;
        double result = 0.0;
        double result2 = 0.0;
        double result3 = 0.0;
        FutureTradesResponse futureTradesResponse =
            response.Result.FirstOrDefault();

        // An empty trade list adds no candle and no last price, but the callbacks below still get
        // an empty list.
        if (futureTradesResponse != null)
        {
            if (!string.IsNullOrEmpty(futureTradesResponse.Price))
            {
                double.TryParse(futureTradesResponse.Price, NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out num);
            }

            if (!string.IsNullOrEmpty(futureTradesResponse.Price))
            {
                double.TryParse(futureTradesResponse.Price, NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out result);
            }

            if (!string.IsNullOrEmpty(futureTradesResponse.Price))
            {
                double.TryParse(futureTradesResponse.Price, NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out result2);
            }

            if (!string.IsNullOrEmpty(futureTradesResponse.Price))
            {
                double.TryParse(futureTradesResponse.Price, NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out result3);
            }

            // All four prices equal the trade price, and Size is used as the volume without any
            // parsing because it is already numeric.
            candles.Add(new Candle(DateTimeOffset.FromUnixTimeSeconds(futureTradesResponse.CreateTime).DateTime
                    .ToLocalTime(), result3, result,
                result2, num,
                futureTradesResponse.Size, true, false, true));
            // The futures last prices are kept in their own map, apart from the spot map.
            _futureLastPrices.AddOrUpdate(symbol, num,
                (string k, double v) => num);
        }

        lock (_liveCandleLock)
        {
            foreach (var item in callbacks)
            {
                // Unlike the spot path, the candle list itself is passed to the callbacks, not a
                // sorted query.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    item?.Invoke(symbol, candles);
                }));
            }
        }
    }

    /// <summary>
    /// Builds or refills the symbol's book from a full snapshot and reports it to the spot depth
    /// callbacks as a new book.
    /// </summary>
    private void HandleDepthRawSpotSnapshot(
        GateIoWebSocketResponse<SpotOrderBookSnapshotResponse> response)
    {
        if (response != null)
        {
            List<Action<string, OrderBookResult, int?>> list = new
                List<Action<string, OrderBookResult, int?>>();
            OrderBook orderBook;

            // amt holds one OrderBook per symbol and is shared with the other depth handlers here.
            ConcurrentDictionary<string, OrderBook> orderBooks =
                amt;
            list = _depthSpotCallbacks[response.Result.Symbol];

            // A symbol seen for the first time gets an empty book, while later snapshots are
            // inserted into the existing one.
            if (!orderBooks.ContainsKey(response.Result.Symbol))
            {
                orderBook = new OrderBook();
                orderBooks.TryAdd(response.Result.Symbol,
                    orderBook);
            }
            else
            {
                orderBook = orderBooks[response.Result.Symbol];
            }

            var asks = response.Result.Asks;

            // Each level is a [price, size] pair of strings; an empty or unparsable part counts as
            // 0.
            foreach (var ask in asks)
            {
                double result = 0.0;
                double result2 = 0.0;

                if (!string.IsNullOrEmpty(ask[0]))
                {
                    double.TryParse(ask[0], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result);
                }

                if (!string.IsNullOrEmpty(ask[1]))
                {
                    double.TryParse(ask[1], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result2);
                }

                // Snapshot levels go through Insert, whereas the legacy handler below applies its
                // levels with Update.
                orderBook.Insert(MarketDataType.Ask,
                    result, result2);
            }

            var bids = response.Result.Bids;

            foreach (var bid in bids)
            {
                double d = 0.0;
                double result3 = 0.0;

                if (!string.IsNullOrEmpty(bid[0]))
                {
                    double.TryParse(bid[0], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out d);
                }

                if (!string.IsNullOrEmpty(bid[1]))
                {
                    double.TryParse(bid[1], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result3);
                }

                orderBook.Insert(MarketDataType.Bid, d,
                    result3);
            }

            // This runs before the callbacks, so the saved depth state is already marked Limited
            // when they are notified.
            UpdateDepthDataSaved(response.Result.Symbol,
                OrderBookLimit.Limited);

            // Callbacks run on this thread under _depthLock; the try wraps the whole loop, so if
            // one callback throws, the ones after it are skipped without any error being raised.
            lock (_depthLock)
            {
                try
                {
                    foreach (Action<string, OrderBookResult, int?>
                                 action2 in list)
                    {
                        action2?.Invoke(response.Result.Symbol,
                            new OrderBookResult
                            {
                                Snapshot = orderBook,
                                IsNewBook = true
                            }, null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Only queues the incremental update; nothing is applied to any order book at this point.
    /// </summary>
    private void HandleDepthRawSpotUpdateSnapshot(
        GateIoWebSocketResponse<SpotOrderBookUpdateResponse> response)
    {
        _messageQueue.Enqueue(response.Result);
    }

    /// <summary>
    /// Legacy snapshots carry no symbol, so the symbol is found by matching the socket id against
    /// the values of the subscription map.
    /// </summary>
    private void HandleDepthSpotLegacySnapshot(
        GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot> response)
    {
        // Snapshots from a socket with no matching subscription are dropped without any change.
        if (_depthSpotSubscriptions.Any(k => k.Value == response.WebSocketId))
        {
            var
                keyValuePair =
                    _depthSpotSubscriptions.First(k =>
                        k.Value == response.WebSocketId);
            ConcurrentDictionary<string, OrderBook> orderBooks =
                amt;
            OrderBook orderBook;

            if (!orderBooks.TryGetValue(keyValuePair.Key,
                    out OrderBook existingBook))
            {
                // Legacy books are created with a depth of 30 levels, which matches the Limit
                // reported to the callbacks and the subscription made at the end.
                orderBook = new OrderBook
                    { Levels = 30 };
                orderBooks.TryAdd(keyValuePair.Key, orderBook);
            }
            else
            {
                orderBook = existingBook;
            }

            var asks = response.Result.Asks;

            foreach (var ask in asks)
            {
                double result = 0.0;
                double result2 = 0.0;

                if (!string.IsNullOrEmpty(ask[0]))
                {
                    double.TryParse(ask[0], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result);
                }

                if (!string.IsNullOrEmpty(ask[1]))
                {
                    double.TryParse(ask[1], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result2);
                }

                // Legacy snapshot levels are applied with Update and not with Insert.
                orderBook.Update(MarketDataType.Ask, result,
                    result2);
            }

            var bids = response.Result.Bids;

            foreach (var bid in bids)
            {
                double result3 = 0.0;
                double result4 = 0.0;

                if (!string.IsNullOrEmpty(bid[0]))
                {
                    double.TryParse(bid[0], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result3);
                }

                if (!string.IsNullOrEmpty(bid[1]))
                {
                    double.TryParse(bid[1], NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out result4);
                }

                orderBook.Update(MarketDataType.Bid, result3,
                    result4);
            }

            // Same rule as the raw snapshot: callbacks run synchronously under _depthLock, and an
            // exception ends the loop without any error being raised.
            lock (_depthLock)
            {
                try
                {
                    foreach (Action<string, OrderBookResult, int?>
                                 callback in
                             _depthSpotCallbacks[keyValuePair.Key])
                    {
                        callback?.Invoke(keyValuePair.Key,
                            new OrderBookResult
                            {
                                Snapshot = orderBook,
                                IsNewBook = true,
                                Limit = 30
                            }, null);
                    }
                }
                catch (Exception)
                {
                }
            }

            // This reads back the subscription id that was matched above, so the update
            // subscription reuses the same socket entry.
            var guid = _depthSpotSubscriptions[keyValuePair.Key];
            // Blocks the calling thread for 50 ms before it subscribes.
            Thread.Sleep(50);
            // Subscribes the symbol to legacy incremental updates with the parameters [symbol,
            // "30", "100ms"], so updates follow each snapshot received on this socket.
            _disposableWebSocketClient.Subscribe(guid,
                GateIoChannels.spot_order_book_update,
                new List<string>
                {
                    keyValuePair.Key,
                    30.ToString(),
                    "100ms"
                }, isLegacy: true);
        }
    }
    #endregion

}
