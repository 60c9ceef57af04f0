/*
 * Converts BitGet spot and futures symbol listings into BitGetInstrument objects, turns trade
 * messages into single-trade candles, and signs requests. ProcessTradeResponse records the latest
 * trade price in a spot or futures last-price map. It then forwards the candle to each subscriber
 * on the WPF UI dispatcher while holding _candleLock. GetSignature builds an HMAC-SHA256 Base64
 * signature from the request parts, using the client's secret key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Application = System.Windows.Application;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{
    /// <summary>
    /// Static, so these depth books are shared by every BitGetClient instance rather than held per
    /// client.
    /// </summary>
    private static readonly ConcurrentDictionary<string, OrderBook> _spotDepthOrderBooks = new ConcurrentDictionary<string, OrderBook>();
    private static readonly ConcurrentDictionary<string, OrderBook> _futureDepthOrderBooks = new ConcurrentDictionary<string, OrderBook>();

    /// <summary>
    /// Converts decimal-place counts into step sizes: a QuantityPrecision of 4 gives 1 / 10^4 =
    /// 0.0001 as the minimum lot.
    /// </summary>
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

    /// <summary>
    /// Same conversion as the spot version, but it reads VolumePlace and PricePlace and marks the
    /// market as UsdtFutures.
    /// </summary>
    private BitGetInstrument ConvertBitgetFuturesToInstrument(FuturesContractsResponseItem instrument)
    {
        return new BitGetInstrument
        {
            Symbol = instrument.Symbol,
            BaseAsset = instrument.BaseCoin,
            QuoteAsset = instrument.QuoteCoin,
            Type = BitGetMarketType.UsdtFutures,
            Notional = instrument.MinTradeUsdt,
            MinLotSize = 1.0 / Math.Pow(10, instrument.VolumePlace),
            TickSize = 1.0 / Math.Pow(10, instrument.PricePlace)
        };
    }

    /// <summary>
    /// Only the first item in response.Data is used; its price fills open, high, low and close, and
    /// its size becomes the volume.
    /// </summary>
    private void ProcessTradeResponse(BitGetResponse<TradeResponseItem> response, List<Action<string, IEnumerable<ICandle>>> actions, Instrument instrument)
    {
        var candles = new List<Candle>();
        candles.Add(new Candle(new DateTimeOffset(response.Data[0].TimeStamp).LocalDateTime, response.Data[0].Price, response.Data[0].Price, response.Data[0].Price, response.Data[0].Price, response.Data[0].Size, true, false, true));
        // The list always holds exactly that one candle here, so _lastCandleClose becomes the
        // trade price.
        _lastCandleClose = candles.LastOrDefault() != null ? candles.Last().C : _lastCandleClose;
        // The comparison ignores case; any type other than FUTURE updates the spot price map.
        if (instrument.Type.ToUpper() == Constants.FUTURE.ToUpper())
        {
            _futureLastPrices.AddOrUpdate(instrument.Symbol, (double)response.Data[0].Price, (k, v) => (double)response.Data[0].Price);
        }
        else
        {
            _spotLastPrices.AddOrUpdate(instrument.Symbol, (double)response.Data[0].Price, (k, v) => (double)response.Data[0].Price);
        }

        lock (_candleLock)
        {
            foreach (var action in actions)
            {
                // BeginInvoke queues each callback on the UI thread without waiting, so the lock
                // covers only the queuing, and each callback receives its own array copy.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => action(instrument.Symbol, candles.ToArray())));
            }
        }
    }

    public string GetSignature(long timestamp, string method, string requestPath, string queryString = null, string bodyString = null)
    {
        string message = string.Empty;
        // A leading '?' is stripped and then put back below, so "?a=1" and "a=1" give the same
        // signed text.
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

    public override string GetOrderId(Instrument instrument = null)
    {
        // The first 23 characters of a hyphenated GUID are its first four groups (8-4-4-4), which
        // drops the last 12-digit group.
        return "BitGetOrder:" + Guid.NewGuid().ToString().Substring(0, 23);
    }
}
