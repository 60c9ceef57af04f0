/*
 * Builds HTX requests and instrument models from chart settings, and turns HTX trade and kline
 * data into chart candles. For history, GetHistoricalDataRequest picks either a spot websocket
 * kline request or a swap kline request, and GetHistoricalData runs it and returns the candles
 * sorted. Live trades go through ProcessTickWebsocket, which stores each symbol's last price in
 * the spot or future map and posts candles to subscribers on the UI dispatcher. Configure must run
 * before Disconnect, because it builds the SubAccounts that Disconnect indexes, and it also sets
 * up the request client and API processor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Request.Custom;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using TimeZoneConverter;
using MarketType = Quasania.Core.DataProviders.Htx.Enums.MarketType;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// The period count and unit abbreviation must match a listed pair exactly. Several second
        /// and minute pairs map to the intervals shown, not to the same length, and any unlisted
        /// pair, such as (15, minute), falls back to Min1.
        /// </summary>
        private KlineInterval ConvertTimeFrame(int period, string timeType)
        {
            switch ((period, timeType))
            {
                case (1, PeriodTypes.Second):
                    return KlineInterval.Min1;
                case (12, PeriodTypes.Second):
                    return KlineInterval.Min5;
                case (61, PeriodTypes.Second):
                    return KlineInterval.Hour4;
                case (63, PeriodTypes.Second):
                    return KlineInterval.W1;
                case (1, PeriodTypes.Minute):
                    return KlineInterval.Min1;
                case (5, PeriodTypes.Minute):
                    return KlineInterval.Min5;
                case (60, PeriodTypes.Minute):
                    return KlineInterval.Hour1;
                case (14, PeriodTypes.Minute):
                    return KlineInterval.Hour1;
                case (1, PeriodTypes.Hour):
                    return KlineInterval.Hour1;
                case (4, PeriodTypes.Hour):
                    return KlineInterval.Hour4;
                case (1, PeriodTypes.Day):
                    return KlineInterval.Day1;
                case (1, PeriodTypes.Week):
                    return KlineInterval.W1;
                default:
                    return KlineInterval.Min1;
            }
        }

        /// <summary>
        /// One trade-update message becomes a batch of tick candles, one per trade in ws.Tick.Data
        /// and in message order, and the whole batch goes to every subscriber.
        /// </summary>
        private void ProcessTickWebsocket(HtxTradeUpdate ws, List<Action<string, IEnumerable<ICandle>>> subscribers,
            string channelKey, Instrument instrument)
        {
            var candles = new List<Candle>();
            foreach (var tick in ws.Tick.Data)
            {
                // The trade time is converted to local time before it becomes the candle time.
                var time = tick.Time.ToLocalTime();
                // Open, high, low and close all equal the trade price. Volume is Amount when the
                // type equals Constants.SPOT and Quantity for any other type.
                candles.Add(
                    new Candle(time, tick.Price, tick.Price, tick.Price, tick.Price,
                        instrument.Type == Constants.SPOT ? tick.Amount : tick.Quantity, isTick: true,
                        isLive: false));

                // AddOrUpdate overwrites on each trade, so after the loop the map holds the price
                // of the message's last trade for this symbol.
                if (instrument.Type.ToUpper() == Constants.FUTURE)
                {
                    _futureLastPrices.AddOrUpdate(instrument.Symbol, (double)tick.Price,
                        (key, price) => (double)tick.Price);
                }
                else
                {
                    _spotLastPrices.AddOrUpdate(instrument.Symbol, (double)tick.Price,
                        (key, price) => (double)tick.Price);
                }
            }

            // InvokeAsync only queues the callback on the UI dispatcher. The lock therefore covers
            // looping over subscribers, not running the callbacks, and every callback gets the
            // same candles list.
            lock (lockRepoObject)
            {
                foreach (var itemSubscribed in subscribers)
                {
                    Application.Current.Dispatcher.InvokeAsync(() => itemSubscribed(instrument.Symbol, candles));
                }
            }
        }

        /// <summary>
        /// Maps the numeric futures order status: 1, 2, 3 and 11 are pending, 4 partially filled, 6
        /// filled, 5 and 7 cancelled, 10 rejected, and any other value is Unknown.
        /// </summary>
        private OrderState GetOrderState(HtxFutureOrder order)
        {
            switch (order.Status)
            {
                case 1:
                case 2:
                case 3:
                case 11:
                    return OrderState.PendingNew;
                case 4:
                    return OrderState.PartiallyFilled;
                case 6:
                    return OrderState.Filled;
                case 5:
                case 7:
                    return OrderState.Cancelled;
                case 10:
                    return OrderState.Rejected;
                default:
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Stop orders use a narrower table than regular futures orders. Statuses 3, 10 and 11 are
        /// not listed here, so they give Unknown.
        /// </summary>
        private OrderState GetOrderState(HtxFutureStopOrder order)
        {
            switch (order.Status)
            {
                case 1:
                case 2:
                    return OrderState.PendingNew;
                case 4:
                    return OrderState.PartiallyFilled;
                case 6:
                    return OrderState.Filled;
                case 5:
                case 7:
                    return OrderState.Cancelled;
                default:
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Reads the first eight bytes of a new GUID as an Int64, takes its absolute value and
        /// formats it as a decimal string. The instrument argument is not used, so every call
        /// returns a new value.
        /// </summary>
        public override string GetOrderId(Instrument instrument = null)
        {
            return Math.Abs(BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0)).ToString();
        }

        /// <summary>
        /// Rebuilds SubAccounts from scratch on every call. The SpotMargin entry exists only when
        /// the configuration enables spot margin, which is why Disconnect clears it only under _connectSpotMargin.
        /// </summary>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            // The key is stored and then put in the request client's API key header. The broker
            // reference goes under its own header before the API processor is built with the same
            // client.
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            _requestClient.SetRateLimiting(clientConfiguration.EnableRateLimiting);
            _requestClient.SetAPIKey(HttpHeaderNames.ApiKey, _apiKey);
            _requestClient.SetReference(HttpHeaderNames.HtxBrokersId, clientConfiguration.Reference);
            ConnectionId = clientConfiguration.ConnectionId;
            ServerName = clientConfiguration.ServerName;
            IsTestMode = clientConfiguration.IsTestMode;
            // Replacing the dictionary drops any balances held in the previous sub-accounts, not
            // just their contents.
            SubAccounts = new Dictionary<string, SubAccount>
            {
                { Constants.Cash, new SubAccount() { Name = Constants.Cash } },
                { Constants.PositionsCategory, new SubAccount() { Name = Constants.PositionsCategory } }
            };

            // Only an HtxClientConfiguration can turn on spot margin and add the SpotMargin
            // sub-account.
            if (clientConfiguration is HtxClientConfiguration htxClientConfiguration)
            {
                _connectSpotMargin = htxClientConfiguration.ConnectSpotMargin;
                if (htxClientConfiguration.ConnectSpotMargin)
                    SubAccounts.Add(Constants.SpotMargin, new SubAccount() { Name = Constants.SpotMargin });
            }

            // The processor is rebuilt on each call with a new APICacheManager. It then gets the
            // configured cache time and the request client whose headers were set above.
            _apiProcessor = new HtxAPIProcessor(_apiKey, _secretKey, new APICacheManager());
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = _requestClient;
        }
        
        public override void Disconnect()
        {
            // The null-conditional calls let Disconnect run while the position and order
            // collections do not exist yet.
            _positionCollection?.Clear();
            _orderCollection?.Clear();

            // The indexer throws KeyNotFoundException if Configure has not built SubAccounts
            // first.
            SubAccounts[Constants.Cash].Clear();
            SubAccounts[Constants.PositionsCategory].Clear();
            if (_connectSpotMargin)
                SubAccounts[Constants.SpotMargin].Clear();

            // Market data subscriptions are always dropped. The websocket client is disposed only
            // when IsPrivate is set.
            UnsubcribeMarketDataWebSockets();
            if (_webSocketClient != null && IsPrivate)
            {
                _webSocketClient.Dispose();
            }
        }

        /// <summary>
        /// A missing instrument gives a null request, not an exception.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
            {
                return null;
            }

            var depthDataRequest = new DepthDataRequest()
            {
                Symbol = dataSeriesParams.Instrument.Symbol,
                MinLotSize = dataSeriesParams.Instrument.MinLotSize,
            };

            // ToUpper makes the check case-insensitive. Every type other than spot, including
            // unknown types, gets MarketType.Future.
            if (dataSeriesParams.Instrument.Type.ToUpper() == Constants.SPOT)
            {
                depthDataRequest.MarketType = MarketType.Spot;
            }
            else
            {
                depthDataRequest.MarketType = MarketType.Future;
            }

            return depthDataRequest;
        }

        /// <summary>
        /// Spot candles come from the spot websocket's one-shot kline request, swap candles from
        /// the swap kline endpoint; both are returned oldest first with the request's symbol.
        /// </summary>
        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            List<HtxSpotWsKlineItem> klines = null;
            string symbol = null;
            if (request is HtxSpotWsKlineRequest spotRequest)
            {
                // The websocket client is created first, because the spot klines come from a
                // one-shot request over that socket.
                CreateWebSocketClient();
                klines = await _webSocketClient.RequestSpotKlinesAsync(spotRequest);
                symbol = spotRequest.Symbol;
            }
            else if (request is HtxSwapKlineRequest swapRequest)
            {
                // A null swap response turns into null klines through the null-conditional.
                klines = (await GetSwapKlines(swapRequest))?.Data;
                symbol = swapRequest.ContractCode;
            }

            // A request of any other type leaves klines null, so the response has IsSucceed false
            // and no candles. An empty but non-null list still succeeds.
            var response = new HistoricalDataResponse { IsSucceed = klines != null };
            // Sorting by Time puts the oldest kline first. Each kline gets the request's symbol
            // stamped on it before it is added to Candles.
            foreach (var kline in klines?.OrderBy(k => k.Time) ?? Enumerable.Empty<HtxSpotWsKlineItem>())
            {
                kline.Symbol = symbol;
                response.Candles.Add(kline);
            }

            return response;
        }

        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
            DateTime endDate)
        {
            // The interval is resolved once here. The swap branch runs the same conversion again
            // inline, so both branches get the same KlineInterval.
            var kline = ConvertTimeFrame(period: dataSeriesParams.DataSeriesValue,
                timeType: dataSeriesParams.DataSeriesType.ToAbbr());
            // The comparison ignores case, so "spot" and "SPOT" both take the websocket path.
            // Every other type goes to the swap endpoint.
            if (dataSeriesParams.Instrument.Type.Equals(Constants.SPOT, StringComparison.CurrentCultureIgnoreCase))
            {
                return new HtxSpotWsKlineRequest
                {
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    Period = kline,
                    From = GetHtxMilisecondDateTime(startDate),
                    To = endDate,
                    Instrument = dataSeriesParams.Instrument
                };
            }
            else
            {
                // The swap request's To is clamped to the current UTC time, so an endDate one day
                // ahead becomes now. The spot request passes endDate unchanged, and both convert
                // From with GetHtxMilisecondDateTime.
                return new HtxSwapKlineRequest
                {
                    Period = ConvertTimeFrame(period: dataSeriesParams.DataSeriesValue,
                        timeType: dataSeriesParams.DataSeriesType.ToAbbr()),
                    ContractCode = dataSeriesParams.Instrument.Symbol,
                    From = GetHtxMilisecondDateTime(startDate),
                    To = DateTime.UtcNow < endDate ? DateTime.UtcNow : endDate,
                    Instrument = dataSeriesParams.Instrument,
                };
            }
        }

        /// <summary>
        /// Type is set first, so if marketInfo is not the model the market type expects, the
        /// instrument comes back with only Type filled in.
        /// </summary>
        private HtxInstrument CreateInstrument(object marketInfo, MarketType marketType,
            HtxSpotMarketSymbol symbolInfo = null)
        {
            var instrument = new HtxInstrument() { Type = marketType };
            if (marketType == MarketType.Future)
            {
                if (marketInfo is HtxSwapContractInfo htxSwapContractInfo)
                {
                    // Symbol and ContractCode both take the contract code, while ExchangeSymbol
                    // takes the swap info's Symbol field.
                    instrument.Symbol = htxSwapContractInfo.ContractCode;
                    instrument.ExchangeSymbol = htxSwapContractInfo.Symbol;
                    instrument.Status = htxSwapContractInfo.ContractStatus.ToString();
                    instrument.PriceTick = htxSwapContractInfo.PriceTick;
                    instrument.ContractCode = htxSwapContractInfo.ContractCode;
                    instrument.ContractSize = htxSwapContractInfo.ContractSize;
                    instrument.TradePartition = htxSwapContractInfo.TradePartition;
                    instrument.DeliveryDate = htxSwapContractInfo.DeliveryDate;
                    instrument.DeliveryTime = htxSwapContractInfo.DeliveryTime;
                    instrument.CreateDate = htxSwapContractInfo.CreateDate;
                    instrument.Adjust = htxSwapContractInfo.Adjust;
                    instrument.PriceEstimated = htxSwapContractInfo.PriceEstimated;
                    instrument.SettlementDate = htxSwapContractInfo.SettlementDate;
                    instrument.SupportMarginMode = htxSwapContractInfo.SupportMarginMode;
                    instrument.OpenType = htxSwapContractInfo.OpenType;
                    instrument.BusinessType = htxSwapContractInfo.BusinessType;
                    instrument.Pair = htxSwapContractInfo.Pair;
                    instrument.ContractType = htxSwapContractInfo.ContractType;
                    instrument.PriceTick = htxSwapContractInfo.PriceTick;
                    instrument.ContractSize = htxSwapContractInfo.ContractSize;
                }
            }
            else if (marketType == MarketType.Spot)
            {
                if (marketInfo is HtxSpotSymbolInfo htxSpotSymbolInfo)
                {
                    // Spot fields are copied one to one under their own names, except
                    // ExchangeSymbol, which comes from Sn.
                    instrument.Symbol = htxSpotSymbolInfo.Symbol;
                    instrument.State = htxSpotSymbolInfo.State;
                    instrument.Bc = htxSpotSymbolInfo.Bc;
                    instrument.Qc = htxSpotSymbolInfo.Qc;
                    instrument.ExchangeSymbol = htxSpotSymbolInfo.Sn;
                    instrument.Tpp = htxSpotSymbolInfo.Tpp;
                    instrument.Fp = htxSpotSymbolInfo.Fp;
                    instrument.Toa = htxSpotSymbolInfo.Toa;
                    instrument.Tet = htxSpotSymbolInfo.Tet;
                    instrument.Tags = htxSpotSymbolInfo.Tags;
                    instrument.Tm = htxSpotSymbolInfo.Tm;
                    instrument.Sp = htxSpotSymbolInfo.Sp;
                    instrument.D = htxSpotSymbolInfo.D;
                    instrument.Bcdn = htxSpotSymbolInfo.Bcdn;
                    instrument.Tca = htxSpotSymbolInfo.Tca;
                    instrument.Voa = htxSpotSymbolInfo.Voa;
                    instrument.Vca = htxSpotSymbolInfo.Vca;
                    instrument.Qcdn = htxSpotSymbolInfo.Qcdn;
                    instrument.Elr = htxSpotSymbolInfo.Elr;
                    instrument.Tap = htxSpotSymbolInfo.Tap;
                    instrument.Ttp = htxSpotSymbolInfo.Ttp;
                    instrument.W = htxSpotSymbolInfo.W;
                    instrument.Te = htxSpotSymbolInfo.Te;
                    instrument.Ve = htxSpotSymbolInfo.Ve;
                    instrument.Dl = htxSpotSymbolInfo.Dl;
                    instrument.We = htxSpotSymbolInfo.We;
                    instrument.Cd = htxSpotSymbolInfo.Cd;
                    instrument.Ce = htxSpotSymbolInfo.Ce;
                    // The minimum order amount and value are copied only when symbolInfo is
                    // passed; GetInstruments passes the pair's market symbol when it has one.
                    if (symbolInfo != null)
                    {
                        instrument.Minoa = symbolInfo.MinOrderAmount;
                        instrument.Minov = symbolInfo.MinOrderValue;
                    }
                }
            }

            return instrument;
        }

    }
}
