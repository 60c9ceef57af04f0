using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.BitGet.Endpoints;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helper;
using Quasania.Model.Model;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Application = System.Windows.Application;
using Interval = Quasania.Core.DataProviders.BitGet.Enums.Interval;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{
    /// <summary>
    /// These books are static, so every client instance in the process shares them.
    /// </summary>
    private static readonly ConcurrentDictionary<string, OrderBook> _spotDepthOrderBooks = new ConcurrentDictionary<string, OrderBook>();
    private static readonly ConcurrentDictionary<string, OrderBook> _futureDepthOrderBooks = new ConcurrentDictionary<string, OrderBook>();

    private async Task<BitGetResponseWrapper<List<SpotSymbolResponseItem>>> GetSpotInstruments(IRequest request)
    {
        var data = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotSymbolResponseItem>>>(BitGetEndpoints.GetSpotInstruments(null), (int)WeightErrorCodes.MaximumRequestWeight);
        return data;
    }

    private async Task<BitGetResponseWrapper<List<FuturesContractsResponseItem>>> GetFuturesInstruments(IRequest request)
    {
        var data = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<FuturesContractsResponseItem>>>(BitGetEndpoints.GetFuturesInstruments(null), (int)WeightErrorCodes.MaximumRequestWeight);
        return data;
    }

    private async Task<BitGetResponseWrapper<List<SpotTickerResponseItem>>> GetSpotTicker(IRequest request)
    {
        var data = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotTickerResponseItem>>>(BitGetEndpoints.GetSpotTicker(null), (int)WeightErrorCodes.MaximumRequestWeight);
        return data;
    }

    private async Task<BitGetResponseWrapper<List<FuturesTickerResponseItem>>> GetFuturesTicker(IRequest request)
    {
        var data = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<FuturesTickerResponseItem>>>(BitGetEndpoints.GetFuturesPriceSymbolPrecision(null), (int)WeightErrorCodes.MaximumRequestWeight);
        return data;
    }

    private async Task<BitGetResponseWrapper<List<List<string>>>> GetSwapCandlestickUsdtFutures(IRequest request)
    {
        var candleRequest = request as HistoricalDataRequest;
        var endpoint = BitGetEndpoints.GetHistoricalCandleData(null);
        // Cache key joins symbol, interval, the word "candle", start time in Unix milliseconds and
        // market, so the same start with a different end date reuses the first cached page.
        var timestampStart = candleRequest.Instrument.Symbol + candleRequest.IntervalType + "candle" + ((long)candleRequest.StartDate.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString() + candleRequest.Instrument.Market;
        var lastCandleData = LocalCacheService.Instance.Get<Dictionary<string, List<List<string>>>>(Constants.BitgetCandleData);
        if (lastCandleData != null)
        {
            if (lastCandleData.TryGetValue(timestampStart, out var candleData))
            {
                return new BitGetResponseWrapper<List<List<string>>>() { Data = candleData };
            }
        }

        // The granularity sent is the integer value of the Interval enum member, since GetHashCode
        // on an enum returns its underlying value.
        int intervalInterval = ((Interval)GetSpecificInterval(candleRequest.IntervalType)).GetHashCode();
        // At most 1000 candles come back per request, so longer ranges need further calls with a
        // later start.
        var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<List<string>>>>(endpoint, (int)WeightErrorCodes.MaximumRequestWeight,
            new KeyValuePair<string, string>(Constants.Symbol, candleRequest.Instrument.Symbol),
            new KeyValuePair<string, string>(Constants.Granularity, intervalInterval.ToString()),
            new KeyValuePair<string, string>(Constants.Limit, "1000"),
            new KeyValuePair<string, string>(Constants.ProductType, candleRequest.Instrument.Market),
            new KeyValuePair<string, string>(Constants.StartTime, ((long)candleRequest.StartDate.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString()),
            new KeyValuePair<string, string>(Constants.EndTime, ((long)candleRequest.EndDateTime.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString()));
        if (lastCandleData == null)
        {
            lastCandleData = new Dictionary<string, List<List<string>>>();
        }

        // Add throws if the key already exists, which can happen when two calls for the same key
        // both miss the cache before either stores its result.
        lastCandleData.Add(timestampStart, result.Data);
        // The whole dictionary is stored again under one cache key, and each store restarts its
        // one-hour expiry.
        LocalCacheService.Instance.AddOrUpdate(Constants.BitgetCandleData, lastCandleData, TimeSpan.FromHours(1));
        return result;
    }

    private BitGetInstrument ConvertBitgetSpotToInstrument(SpotSymbolResponseItem instrument)
    {
        return new BitGetInstrument
        {
            Symbol = instrument.Symbol,
            BaseAsset = instrument.BaseCoin,
            QuoteAsset = instrument.QuoteCoin,
            Type = BitGetMarketType.Spot,
            Notional = instrument.MinTradeUsdt,
            MinLotSize = 1.0 / Math.Pow(10, instrument.QuantityPrecision),
            TickSize = 1.0 / Math.Pow(10, instrument.PricePrecision)
        };
    }

    private BitGetInstrument ConvertBitgetFuturesToInstrument(FuturesContractsResponseItem instrument)
    {
        return new BitGetInstrument
        {
            Symbol = instrument.Symbol,
            BaseAsset = instrument.BaseCoin,
            QuoteAsset = instrument.QuoteCoin,
            Type = BitGetMarketType.UsdtFutures,
            Notional = instrument.MinTradeUsdt,
            MinLotSize = Math.Pow(10, instrument.VolumePlace),
            TickSize = 1.0 / Math.Pow(10, instrument.PricePlace)
        };
    }

    /// <summary>
    /// Only the first trade in the message is used; it becomes one candle whose open, high, low and
    /// close are all that trade's price.
    /// </summary>
    private void ProcessTradeResponse(BitGetResponse<TradeResponseItem> response, List<Action<string, IEnumerable<ICandle>>> actions, Instrument instrument)
    {
        var candles = new List<Candle>();
        candles.Add(new Candle(new DateTimeOffset(response.Data[0].TimeStamp).LocalDateTime, response.Data[0].Price, response.Data[0].Price, response.Data[0].Price, response.Data[0].Price, response.Data[0].Size, true, false, true));
        // Holds the close of the newest candle; the list always has one item here, so it is always
        // updated.
        dlv = candles.LastOrDefault() != null ? candles.Last().C : dlv;
        // Market type is compared case-insensitively; anything not matching the future constant
        // updates the spot price map.
        if (instrument.Type.ToUpper() == Constants.Future.ToUpper())
        {
            _futureLastPrices.AddOrUpdate(instrument.Symbol, (double)response.Data[0].Price, (k, v) => (double)response.Data[0].Price);
        }
        else
        {
            _spotLastPrices.AddOrUpdate(instrument.Symbol, (double)response.Data[0].Price, (k, v) => (double)response.Data[0].Price);
        }

        // Each subscriber is queued on the UI dispatcher and receives its own array copy of the
        // candles, so no handler shares the list.
        lock (_candleLock)
        {
            foreach (var action in actions)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => action(instrument.Symbol, candles.ToArray())));
            }
        }
    }

    /// <summary>
    /// The signed text is timestamp, upper-case method, request path, optional query and body,
    /// hashed with HMAC-SHA256 under the secret key and returned as Base64.
    /// </summary>
    public string GetSignature(long timestamp, string method, string requestPath, string queryString, string bodyString)
    {
        string message = string.Empty;
        // A leading '?' is removed so that exactly one '?' separates path and query in the signed
        // text.
        var queryStr = !string.IsNullOrEmpty(queryString) ? queryString.TrimStart('?') : string.Empty;
        if (!string.IsNullOrEmpty(queryString))
        {
            message = $"{timestamp}{method.ToUpper()}{requestPath}?{queryStr}{bodyString}";
        }
        else
        {
            message = $"{timestamp}{method.ToUpper()}{requestPath}{bodyString}";
        }

        byte[] keyBytes = Encoding.UTF8.GetBytes(_secretKey);
        using (var hmac = new HMACSHA256(keyBytes))
        {
            byte[] messageBytes = Encoding.UTF8.GetBytes(message);
            byte[] hashBytes = hmac.ComputeHash(messageBytes);
            return Convert.ToBase64String(hashBytes);
        }
    }

    /// <summary>
    /// The id is the prefix plus the first 23 characters of a hyphenated GUID, which include four
    /// hyphens, so ids stay a fixed length.
    /// </summary>
    public override string GetOrderId(Instrument instrument = null)
    {
        return "BitGetOrder:" + Guid.NewGuid().ToString().Substring(0, 23);
    }
}
