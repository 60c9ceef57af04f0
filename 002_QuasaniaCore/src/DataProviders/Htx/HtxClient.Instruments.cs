/*
 * Loads account, stop order, position limit and instrument data from the exchange API through the
 * shared _apiProcessor, and returns the processor's typed result as it is. GetInstruments builds a
 * single combined list in two passes. First it loads future contracts and tickers, keeps contracts
 * whose status matches the trading tag, and sets Minov from ticker price times contract size. Then
 * it appends spot symbols whose state matches the online tag, each paired with its market symbol
 * entry. Futures are always added before spot, so the list follows that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        public async Task<BaseCollectionResponse<HtxSpotStopOrder>> GetActiveSpotStopOrders()
        {
            var response = await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSpotStopOrder>>(
                HtxEndpoints.Trade.GetActiveSpotStopOrders());

            return response;
        }

        public async Task<BaseApiResponse<CrossMarginAccountData>> GetCrossMarginAccountBalance()
        {
            var response = await _apiProcessor.ProcessGetRequest<BaseApiResponse<CrossMarginAccountData>>(
                HtxEndpoints.Account.GetCrossMarginAccountBalance());

            return response;
        }

        public async Task<BaseCollectionResponse<HtxFutureAccountInfo>> GetAccountInfo()
        {
            var response = await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxFutureAccountInfo>>(
                HtxEndpoints.Account.GetAccountInfo());

            return response;
        }

        /// <summary>
        /// valuationCurrency goes straight into the endpoint builder and is not checked here.
        /// </summary>
        public async Task<BaseApiResponse<HtxAssetValuation>> GetBalanceValuation(string valuationCurrency)
        {
            var response = await _apiProcessor.ProcessGetRequest<BaseApiResponse<HtxAssetValuation>>(
                HtxEndpoints.Account.GetBalanceValuation(valuationCurrency));

            return response;
        }

        public async Task<BaseCollectionResponse<HtxCrossPositionLimitItem>> GetCrossPositionLimit(HtxCrossPositionLimitRequest crossPositionLimitRequest)
        {
            var endpointData = HtxEndpoints.Trade.GetCrossPositionLimit();

            // The request object is serialized to JSON with Newtonsoft and sent as a UTF-8 body,
            // using the content type held in HtxResources.
            var response = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<HtxCrossPositionLimitItem>>(
                endpointData,
                content: new StringContent(
                    Newtonsoft.Json.JsonConvert.SerializeObject(crossPositionLimitRequest),
                    Encoding.UTF8,
                    Resources.HtxResources.APPLICATION_JSON_TAG));

            return response;
        }

        public override async Task<IResponse> GetInstruments(IRequest request)
        {
            var result = new BaseCollectionResponse<HtxInstrument>()
            {
                Data = new List<HtxInstrument>()
            };
            // Any failure ends the build here and is passed on to the caller, so a short or empty
            // list is never returned as if it were complete.
            try
            {
                var futureInstruments = await GetInstrumentsInfoFuture(MarketType.Future);

                // The result is cast with as. If GetTickers returns anything other than a
                // BaseCollectionResponse<object>, futureTickers is null and the whole futures
                // block is skipped, so no future instruments are listed even though contract info
                // was loaded.
                var futureTickers = await GetTickers(null) as BaseCollectionResponse<object>;

                if (futureTickers != null)
                {
                    // OfType drops any ticker entry that is not HtxFuturesTickerInfo. ToDictionary
                    // throws if two tickers share a ContractCode, and that exception leaves
                    // GetInstruments through the rethrow below.
                    var futureTickersDict = futureTickers.Data
                       .OfType<HtxFuturesTickerInfo>()
                       .ToDictionary(
                        t => t.ContractCode, t => t);

                    foreach (var instrument in futureInstruments.Data)
                    {
                        // The status enum is compared by its ToString text, so only a contract
                        // whose status name equals TRADING_TAG exactly is listed.
                        if (instrument.ContractStatus.ToString() == Resources.HtxResources.TRADING_TAG)
                        {

                            var instrumentInfo = CreateInstrument(
                                instrument,
                                MarketType.Future,
                                null);

                            // Tickers are keyed and looked up by contract code. A contract with no
                            // matching ticker is still listed, with Minov left as CreateInstrument
                            // set it.
                            if (futureTickersDict.TryGetValue(instrument.ContractCode, out var ticker))
                            {
                                // For example, a LastPrice of 50000 and a ContractSize of 0.001
                                // give a Minov of 50.
                                instrumentInfo.Minov = ticker.LastPrice * (double)instrument.ContractSize;

                            }

                            result.Data.Add(instrumentInfo);

                        }
                    }
                }

                var instrumentsInfoSpot = await GetInstrumentsInfoSpot(MarketType.Spot);

                // The spot market symbols are fetched once and searched per instrument. If no
                // symbol matches, FirstOrDefault gives null and CreateInstrument receives that
                // null.
                var symbolsMarketSpot = await GetInstrumentsMarketSymbolSpot();

                foreach (var instrument in instrumentsInfoSpot.Data)
                {
                    if (instrument.State == Resources.HtxResources.ONLINE_TAG)
                    {
                        var symbolMarketSpot = symbolsMarketSpot.Data.FirstOrDefault(
                            s => s.Symbol == instrument.Symbol);

                        var instrumentInfo = CreateInstrument(
                            instrument,
                            MarketType.Spot,
                            symbolMarketSpot);

                        result.Data.Add(instrumentInfo);
                    }
                }
            }
            catch
            {
                // A bare throw rethrows the exception with its original stack trace intact.
                throw;
            }
            return result;
        }

        public async Task<BaseCollectionResponse<HtxSwapContractInfo>> GetInstrumentsInfoFuture(MarketType marketType)
        {
            // The endpoint depends on marketType; GetInstruments always calls this with
            // MarketType.Future.
            var endpointData = HtxEndpoints.General.GetInstrumentsInfo(marketType);

            var response = await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSwapContractInfo>>(
               endpointData);

            return response;
        }
    }
}
