using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Members the other pieces call and none declared: the passphrase, the depth caches and
    /// streams, the sub-account and coin names, and the helpers of the candle, order and connect
    /// paths.
    /// </summary>
    public partial class BitGetClient : CommonClient
    {
        #region Fields

        private const int Zero = 0;

        /// <summary>
        /// The margin coin of the USDT futures orders and balances.
        /// </summary>
        private const string SettleCoin = "USDT";

        private static readonly string SubAccountBitGetSpot = AccountType.Spot.Description();
        private static readonly string SubAccountBitGetFutures = AccountType.Futures.Description();
        private static readonly string SubAccountBitGetCross = AccountType.Cross.Description();

        /// <summary>
        /// The API passphrase; Configure sets it from a BitGet configuration.
        /// </summary>
        private string _passphrase;

        /// <summary>
        /// The public trade and depth sockets.
        /// </summary>
        private DisposableBitGetWebSocketClient _marketDataClient;

        /// <summary>
        /// The close of the newest live candle.
        /// </summary>
        private double _lastCandleClose;

        private readonly object _candleLock = new object();

        /// <summary>
        /// The id of the user data socket that RefetchBitgetOrders opens.
        /// </summary>
        private Guid _userDataWsResult;

        private static string DecimalSeparator => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        #endregion

        #region Candles

        /// <summary>
        /// The candle granularity of a series: "1min", "4h", "1day", "1week" for spot, "1m", "4H",
        /// "1D", "1W" for futures, "1M" for a month on both.
        /// </summary>
        private static string GetBitGetTimeInterval(int value, string unit, string type)
        {
            bool isSpot = type == SPOT_INSTRUMENT_TYPE;
            switch (unit)
            {
                case "m":
                    return value + (isSpot ? "min" : "m");
                case "h":
                    return value + (isSpot ? "h" : "H");
                case "d":
                    return value + (isSpot ? "day" : "D");
                case "w":
                    return value + (isSpot ? "week" : "W");
                case "M":
                    return value + "M";
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, "BitGet has no candles of this unit");
            }
        }

        private async Task<IResponse> GetHistoricalDataInternal(IRequest request)
        {
            if (request is not CandleSticksRequest candleRequest)
            {
                return new HistoricalDataResponse { Message = "BitGet: not a candle request" };
            }

            var response = candleRequest is FuturesCandleSticksRequest
                ? await GetFuturesCandleSticks(candleRequest)
                : await GetSpotCandleSticks(candleRequest);

            return ToHistoricalDataResponse(candleRequest.Symbol, response);
        }

        /// <summary>
        /// Reads the exchange's candle rows (time in ms, open, high, low, close, base volume, ...)
        /// into candles, oldest first.
        /// </summary>
        public static HistoricalDataResponse ToHistoricalDataResponse(string symbol, BitGetResponseWrapper<List<List<string>>> response)
        {
            var result = new HistoricalDataResponse
            {
                IsSucceed = response?.Code == "00000",
                Message = response?.Message
            };

            foreach (var row in (response?.Data ?? new List<List<string>>()).OrderBy(x => long.Parse(x[0], CultureInfo.InvariantCulture)))
            {
                result.Candles.Add(new Candle
                {
                    Symbol = symbol,
                    Time = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(row[0], CultureInfo.InvariantCulture)).UtcDateTime,
                    Open = double.Parse(row[1], CultureInfo.InvariantCulture),
                    High = double.Parse(row[2], CultureInfo.InvariantCulture),
                    Low = double.Parse(row[3], CultureInfo.InvariantCulture),
                    Close = double.Parse(row[4], CultureInfo.InvariantCulture),
                    Volume = double.Parse(row[5], CultureInfo.InvariantCulture)
                });
            }

            return result;
        }

        #endregion

        #region Orders

        /// <summary>
        /// A size is valid when it is no finer than the lot size and, unless allowBelowMinimum,
        /// at least one lot.
        /// </summary>
        private static bool CreateOrderSizeChecker(double size, double minLotSize, bool allowBelowMinimum)
        {
            return !CompareDoubleDecimals(size, minLotSize) && (allowBelowMinimum || size >= minLotSize);
        }

        /// <summary>
        /// Cancels a regular futures order by its client order id.
        /// </summary>
        private async Task CancelFuturesLimitOrder(string clientOid, string symbol)
        {
            var endpoint = BitGetEndpoints.CancelFuturesOrder(null, false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var request = new CancelFuturesOrderRequest()
            {
                ClientOid = clientOid,
                Symbol = symbol,
                ProductType = DEFAULT_FUTURES_PRODUCT,
                MarginCoin = SettleCoin
            };
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);
        }

        #endregion

        #region Account

        private bool IsOwnInstrumentList(InstrumentList instrumentList)
        {
            return instrumentList.ConnectionId == ConnectionId;
        }

        /// <summary>
        /// The available spot balance of the instrument's quote coin.
        /// </summary>
        private async Task<double> GetSpotAvailableBalance(Instrument instrument)
        {
            var assets = await GetSpotAssets();
            return assets?.Data?.FirstOrDefault(a => a.Coin == instrument.Quote)?.Available ?? 0;
        }

        #endregion
    }
}
