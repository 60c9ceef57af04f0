using System.Globalization;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response;
using Quasania.Core.DataProviders.Extensions;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;

namespace Quasania.Core.DataProviders.Cryptocom
{
    /// <summary>
    /// The client that is used to connect to the Cryptocom data provider
    /// </summary>
    public partial class CryptocomClient : CommonClient
    {
        /// <summary>
        /// Retrieves the instruments info from the exchange
        /// </summary>
        /// <param name="request">The request holding the instrument filters</param>
        /// <returns>The instruments info response</returns>
        public async Task<GetInstrumentsInfoResponse?> GetTimestampAsync(IRequest? request)
        {
            // Any failure is logged and turned into an empty response, so callers cannot tell a
            // failed request from an exchange that returned no instruments.
            try
            {
                var response = await _apiProcessor
                    .ProcessGetRequest<GetInstrumentsInfoResponse>(CryptocomEndpoints.InstrumentsInfo(request, IsTestMode),
                        (int)CexDataFormat.Json)
                    .ConfigureAwait(false);

                return response;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
                return new GetInstrumentsInfoResponse();
            }
        }

        /// <summary>
        /// Gets candle stick/kline data for a specific symbol
        /// </summary>
        /// <param name="request">Intervals required to request data for</param>
        /// <returns>A kline candle stick response</returns>
        public async Task<KlineCandleStickResponse> KlineCandleStickAsync(GetKlinesCandlesticksRequest request)
        {
            try
            {
                // Both guards run inside the outer try, so a missing symbol or interval comes back
                // as a response carrying an error message instead of an exception.
                Guard.AgainstNull(request.Symbol, null);
                Guard.AgainstNull(request.Interval, null);

                // A limit of zero or anything above 300 is replaced by 300, so callers asking for
                // more than 300 candles silently get at most 300 per call. This mutates the
                // caller's request object.
                if (request.Limit == 0 || request.Limit > 300)
                {
                    request.Limit = 300;
                }

                var requestArgs = CryptocomEndpoints.CandleSticks(request);

                // The inner catch covers only the HTTP call, giving request failures their own
                // message; argument and endpoint-building failures fall through to the outer
                // catch.
                try
                {
                    var response = await _apiProcessor
                        .ProcessGetRequest<KlineCandleStickResponse>(requestArgs,
                        (int)CexDataFormat.Json)
                        .ConfigureAwait(false);

                    return response;
                }
                catch(Exception ex)
                {
                    _logger.Error(ex, "Kraken endpoint candle data error.");
                    return new KlineCandleStickResponse()
                    {
                        ErrorMessage = $"Kraken endpoint candle data error: {ex.Message}",
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
                return new KlineCandleStickResponse()
                {
                    ErrorMessage = $"Exception occured trying to get candle data: {ex.Message}",
                };
            }
        }

        /// <summary>
        /// Get Open Orders
        /// </summary>
        /// <param name="request">parameters that required to request the endpoint</param>
        /// <returns>Return Active Orders, if the request returned it means it executed successfully. If failed, appropriate error will be thrown.</returns>
        public async Task<BaseApiResponse<BaseCollectionResponse<OpenOrder>>> OpenOrdersAsync(BaseApiRequest<OpenOrdersRequest> request)
        {
            var requestArgs = CryptocomEndpoints.OpenOrders(request, IsTestMode);
            // The request object is rebuilt rather than sent as passed in, so the id is fixed at 1
            // and the client's own API key is set regardless of what the caller supplied.
            var requestApi = new BaseApiRequest<OpenOrdersRequest>(
                id: 1,
                method: CryptocomEndpoints.OpenOrdersMethodName,
                nonce: request.Nonce,
                apiKey: _apiKey,
                @params: request.Params
            );

            // The signature must be computed from the same id, method name, nonce and params that
            // go into the body; changing any one of them here without the other makes the
            // signature stop matching the request.
            requestApi.Signature = GetSignature(
                request.Params,
                1.ToString(),
                CryptocomEndpoints.OpenOrdersMethodName,
                request.Nonce.ToString());

            // The body is serialized after the signature is assigned so the signature is included
            // in the posted JSON. Errors from this call are not caught here and reach the caller.
            var response = await _apiProcessor
                .ProcessPostRequest<BaseApiResponse<BaseCollectionResponse<OpenOrder>>>(
                    requestArgs,
                    (int)CexDataFormat.Json,
                    new StringContent(
                        JsonConvert.SerializeObject(requestApi),
                        Encoding.UTF8,
                        "application/json"))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Get Open Orders
        /// </summary>
        /// <param name="request">parameters that required to request the endpoint</param>
        /// <returns>Return Active Orders, if the request returned it means it executed successfully. If failed, appropriate error will be thrown.</returns>
        public async Task<BaseApiResponse<BaseCollectionResponse<OpenOrder>>> OpenOrdersAdvancedAsync(BaseApiRequest<OpenOrdersRequest> request)
        {
            var requestArgs = CryptocomEndpoints.OpenOrdersAdvanced(request, IsTestMode);
            // Same rebuild-and-sign sequence as for plain open orders, but with the advanced
            // endpoint and method name; the method name passed to the signature must match the one
            // in the body.
            var requestApi = new BaseApiRequest<OpenOrdersRequest>(
                id: 1,
                method: CryptocomEndpoints.OpenOrdersAdvancedMethodName,
                nonce: request.Nonce,
                apiKey: _apiKey,
                @params: request.Params
            );

            requestApi.Signature = GetSignature(
                request.Params,
                1.ToString(),
                CryptocomEndpoints.OpenOrdersAdvancedMethodName,
                request.Nonce.ToString());

            var response = await _apiProcessor
                .ProcessPostRequest<BaseApiResponse<BaseCollectionResponse<OpenOrder>>>(
                    requestArgs,
                    (int)CexDataFormat.Json,
                    new StringContent(
                        JsonConvert.SerializeObject(requestApi),
                        Encoding.UTF8,
                        "application/json"))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Get an order history
        /// </summary>
        /// <param name="request">parameters that required to request the endpoint</param>
        /// <returns>Return the order history, if the request returned it means it executed successfully. If failed, appropriate error will be thrown.</returns>
        public async Task<BaseApiResponse<BaseCollectionResponse<HistoricalOrder>>> OrdersHistoryAsync(BaseApiRequest<OrdersHistoryRequest> request)
        {
            var requestArgs = CryptocomEndpoints.OrdersHistory(request, IsTestMode);
            // The history call follows the same sign-then-post sequence; unlike the open order
            // calls it passes no cancellation token.
            var requestApi = new BaseApiRequest<OrdersHistoryRequest>(
                id: 1,
                method: CryptocomEndpoints.OrdersHistoryMethodName,
                nonce: request.Nonce,
                apiKey: _apiKey,
                @params: request.Params
            );

            requestApi.Signature = GetSignature(
                request.Params,
                1.ToString(),
                CryptocomEndpoints.OrdersHistoryMethodName,
                request.Nonce.ToString());

            var response = await _apiProcessor
                .ProcessPostRequest<BaseApiResponse<BaseCollectionResponse<HistoricalOrder>>>(
                    requestArgs,
                    (int)CexDataFormat.Json,
                    new StringContent(
                        JsonConvert.SerializeObject(requestApi),
                        Encoding.UTF8,
                        "application/json"))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Retrieves a list of symbols from exchange
        /// </summary>
        /// <param name="symbol">Optional symbol param to request only the market data for a given symbol</param>
        /// <param name="type">market type: {"spot", "perp"}</param>
        /// <returns>A response holding the available symbols</returns>
        public async Task<IResponse> GetSymbolsAsync(CryptocomMarketType type, string? symbol = null)
        {
            var response = new InstrumentTickersResponse();

            try
            {
                response.InstrumentTickers = new List<Models.InstrumentTicker>();

                // Tickers are fetched for the requested market type, filtered by the symbol when
                // one is given.
                var symbols = await GetTickersAsync(null, type);

                // A failure anywhere in the loop or the fetch is logged by the catch, and the
                // caller gets whatever tickers were added before the failure, possibly an
                // empty list.
                foreach (var s in symbols.Result.Tickers.Where(x => symbol == null || x.Symbol == symbol))
                {
                    var symbolInfo = new Models.InstrumentTicker()
                    {
                        Symbol = s.Symbol
                    };

                    // Prices arrive as strings and are parsed with the invariant culture so a
                    // decimal point parses the same on any machine locale; a value that does not
                    // parse leaves LastPrice at its default.
                    if (double.TryParse(s.LatestPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out var price))
                    {
                        symbolInfo.LastPrice = price;
                    }

                    // As with the price, an unparsable volume leaves Volume at its default instead
                    // of failing the symbol.
                    if (double.TryParse(s.Volume24h, NumberStyles.Any, CultureInfo.InvariantCulture, out var volume24h))
                    {
                        symbolInfo.Volume = volume24h;
                    }

                    response.InstrumentTickers.Add(symbolInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }

            return response;
        }

        private async Task<TickersResponse?> GetTickerAsync(IRequest request)
        {
           
            // No exception handling here; a failed request propagates to the caller.
            var response = await _apiProcessor.ProcessGetRequest<TickersResponse>(
                    CryptocomEndpoints.Tickers(request, IsTestMode),
                    (int)CexDataFormat.Json)
                .ConfigureAwait(false);

            return response;
           
        }
    }
}
