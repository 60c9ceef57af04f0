/*
 * Wraps HTX REST queries as async methods that each build a URL with HtxEndpoints and pass it to
 * the shared _apiProcessor, returning its typed response, which may be null. Most are GET
 * requests, but positions are read with POST. The leverage lookup tries the cross position limit
 * query first and falls back to account-level leverage. GetTode merges spot and futures tickers
 * into one untyped list.
 */
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using System.Net.WebSockets;
using Websocket.Client;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Model.Model;
using System.Reactive.Linq;
using System.Net.Http;
using System.Text.Json;
using Quasania.Core.Converters;
using Quasania.Core.DataProviders.Common;
using Quasania.Chart.Chart;
using System.Web;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// This and GetSpotInstrumentsInfo use the same endpoint builder and differ only in the
        /// default market type and the model the reply is read into, so a caller must pass a market
        /// type that matches the expected model.
        /// </summary>
        public async Task<BaseCollectionResponse<HtxSwapContractInfo>?>
            GetInstrumentWithMarginsInfo(MarketType marketType = MarketType.Future)
        {
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSwapContractInfo>>(
                HtxEndpoints.General.GetInstrumentsInfo(marketType)
            );
        }
        public async Task<BaseCollectionResponse<HtxSpotSymbolInfo>?>
            GetSpotInstrumentsInfo(MarketType marketType = MarketType.Spot)
        {
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSpotSymbolInfo>>(
                HtxEndpoints.General.GetInstrumentsInfo(marketType)
            );
        }
        public async Task<BaseCollectionResponse<HtxSpotMarketSymbol>?>  GetInstrumentsSpot()
        {
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSpotMarketSymbol>>(
                HtxEndpoints.General.GetMarketSymbolSpot()
            );
        }
        public async Task<HtxSwapKlineResponse?>
        GetSwapKlines(HtxSwapKlineRequest swapKlineRequest)
        {
            return await this._apiProcessor.ProcessGetRequest<HtxSwapKlineResponse>(
                HtxEndpoints.General.GetKlinesCandlesticks(swapKlineRequest)
            );
        }
        #region FUTURES
        /// <summary>
        /// Sends the instrument symbol as both the contract code and the pair, and fixes both the
        /// contract and business type to swap.
        /// </summary>
        private async Task<double> GetHtxInstrumentLeverage(Instrument instrument)
        {
            var positionLimitRequest = new HtxCrossPositionLimitRequest()
            {
                ContractCode = instrument.Symbol,
                Pair = instrument.Symbol,
                ContractType = ContractTypeEnum.Swap.Value,
                BusinessType = ContractTypeEnum.Swap.Value
            };
            // An exception, a null response, a status other than ok, or no entry for the symbol
            // all end at the account-leverage fallback below, so this method only fails if that
            // fallback does.
            try
            {
                var response = await this.GetFutureLeverage(positionLimitRequest);
                if (response != null)
                {
                    if (response.Status == StatusConst.Ok)
                    {
                        // The reply may list several contracts, so the entry is picked by an exact
                        // match on the symbol.
                        var data = response.Data?.FirstOrDefault(x => x.ContractCode == instrument.Symbol);
                        if (data != null)
                        {
                            return data.LeverRate;
                        }
                    }
                }
            }
            catch
            {

            }
            return await this.GetHtxActiveAccountLeverage(instrument);
        }
        /// <summary>
        /// Returns the wrapper as received, so the caller must check its status and data.
        /// </summary>
        private async Task<BaseApiResponse<HtxSpotOrder>?> GetOrderDetails(string orderId)
        {
            var response = await this._apiProcessor.ProcessGetRequest<BaseApiResponse<HtxSpotOrder>>(
                    HtxEndpoints.Trade.GetOrderDetails(orderId)
            );
            return response;
        }
        public async Task<BaseCollectionResponse<HtxPosition>?> GetPositions()
        {
            // Uses POST even though it only reads positions.
            return await this._apiProcessor.ProcessPostRequest<BaseCollectionResponse<HtxPosition>>(
                HtxEndpoints.Trade.GetPositions()
            );
        }
        /// <summary>
        /// The list holds spot items followed by futures items, two different types stored as
        /// object, so a consumer must check each element's type.
        /// </summary>
        public async Task<IResponse> GetTode()
        {
            var result = new BaseCollectionResponse<object>()
            {
                Data = new List<object>(),
            };

            // If either request fails, or returns null, the exception is passed on to the caller
            // so that a partial list is never returned as if it were complete.
            try
            {
                var response1 = await this.GetTickersSpot();
                foreach (var item in response1.Data)
                {
                    result.Data.Add(item);
                }
                var response2 = await this.GetTickersFutures();
                // The futures reply keeps its items in Ticks, not in Data as the other collection
                // responses do.
                foreach (var item in response2.Ticks)
                {
                    result.Data.Add(item);
                }
            }
            catch (Exception){ throw; }
            return result;
        }
        public async Task<BaseCollectionResponse<HtxFuturesTickerInfo>?> GetTickersFutures()
        {
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxFuturesTickerInfo>>(
                HtxEndpoints.General.GetTickersSwap()
            );
        }
        #endregion
    }
}
