/// <summary>
/// Client for interacting with the Kucoin exchange API, implementing authentication,
/// market data access, and trading functionality.
/// </summary>
using System.Net.Http;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.Enums;

namespace Quasania.Core.DataProviders.Kucoin
{
    public partial class KucoinClient : CommonClient
    {
        public async Task<BaseApiResponse<OrderListData<OrderFuture>>> GetFutureStopOrders(int page)
        {
            // The page size is fixed at Constants.DefaultPageSize, so callers choose only the page
            // number and must call again with the next page to read further results.
            var endpoint = KucoinEndpoints.Account.GetFutureStopOrders(page, Constants.DefaultPageSize);
            // Every request here goes through the shared _apiProcessor and is charged to the
            // Others REST rate-limit bucket, cast to int because ProcessGetRequest takes the
            // bucket as a number; the reply is deserialized into the generic response type given.
            return await this._apiProcessor.ProcessGetRequest<BaseApiResponse<OrderListData<OrderFuture>>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        /// <summary>
        /// Takes a symbol and returns an unpaged collection typed as spot open orders, unlike the
        /// page-based order queries in this class.
        /// </summary>
        public async Task<BaseCollectionResponse<OpenOrderResponseSpot>> GetActiveSpotOrders(string symbol)
        {
            var endpoint = KucoinEndpoints.Account.GetMarginOrders(symbol);
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<OpenOrderResponseSpot>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        public async Task<BaseApiResponse<OrderListData<OrderSpot>>> GetSpotOrders(int page)
        {
            // Same paging scheme as the futures stop-order query: caller page number, fixed page
            // size, items typed as OrderSpot.
            var endpoint = KucoinEndpoints.Account.GetSpotOrders(page, Constants.DefaultPageSize);
            return await this._apiProcessor.ProcessGetRequest<BaseApiResponse<OrderListData<OrderSpot>>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        public async Task<BaseCollectionResponse<OpenOrderResponseSpot>> GetOpenSpotOrders(string symbol)
        {
            // Unlike GetSpotOrders, this is filtered by symbol instead of paged and comes back as
            // a collection response.
            var endpoint = KucoinEndpoints.Account.GetOpenSpotOrders(symbol);
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<OpenOrderResponseSpot>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        public async Task<BaseApiResponse<OrderListData<OrderSpot>>> GetSpotStopOrders(int page)
        {
            // Spot stop orders reuse the OrderSpot item type and the same fixed page size, so
            // page-walking code written for GetSpotOrders fits here too.
            var endpoint = KucoinEndpoints.Account.GetSpotStopOrders(page, Constants.DefaultPageSize);
            return await this._apiProcessor.ProcessGetRequest<BaseApiResponse<OrderListData<OrderSpot>>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        public async Task<BaseCollectionResponse<PositionResponse>> GetPositionsList()
        {
            // Takes no filter, so the whole positions list arrives in one collection response.
            var endpoint = KucoinEndpoints.Account.GetPositionsList();
            return await this._apiProcessor.ProcessGetRequest<BaseCollectionResponse<PositionResponse>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

        #region Market
        /// <summary>
        /// Retrieves information about all available trading pairs for the specified market type.
        /// Returns symbol configurations including precision, minimum order sizes, and trading status.
        /// </summary>
        /// <param name="marketType">The market type (Spot or Futures) for which to retrieve symbols</param>
        /// <returns>An instruments response containing trading pair information</returns>
        public async Task<InstrumentsResponse> GetSymbolsAsync(KucoinMarketType marketType)
        {
            return await this._apiProcessor.ProcessGetRequest<InstrumentsResponse>(KucoinEndpoints.General.AllSymbol(marketType), (int)RateLimiteTypeRest.Others);
        }
        /// <summary>
        /// Single-symbol counterpart of GetSymbolsAsync; the endpoint is built from both the market
        /// type and the symbol code, so the same code must be valid for that market.
        /// </summary>
        public async Task<InstrumentResponse> GetSymbolDetailsAsync(KucoinMarketType marketType, string symbolCode)
        {
            return await this._apiProcessor.ProcessGetRequest<InstrumentResponse>(KucoinEndpoints.General.SymbolInfo(marketType, symbolCode), (int)RateLimiteTypeRest.Others);
        }
        #endregion Market


        public async Task<BaseApiResponse<FutureAccountOverviewResponse>> GetFuturesAccountOverview()
        {
            // The account-overview endpoint is built here without a caller-supplied value, so the
            // returned overview covers whatever the endpoint gives by default.
            var ep = KucoinEndpoints.Account.GetAccountOverview("");
            return await this._apiProcessor.ProcessGetRequest<BaseApiResponse<FutureAccountOverviewResponse>>(ep, (int)RateLimiteTypeRest.Others);
        }

        public async Task<BaseApiResponse<KucoinLeverageData>> GetFutureLeverage(string symbol)
        {
            // Leverage is requested for one futures symbol at a time; checking several symbols
            // means one rate-limited call each.
            var endpoint = KucoinEndpoints.Account.GetFutureLeverage(symbol);
            return await this._apiProcessor.ProcessGetRequest<BaseApiResponse<KucoinLeverageData>>(endpoint, (int)RateLimiteTypeRest.Others);
        }

    }
}
