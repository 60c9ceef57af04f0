/*
 * Spot-market calls on the BitGet client, each sent through _apiProcessor as a GET and
 * deserialized into BitGet response wrappers. Signed calls build their endpoint first, then take
 * the current Unix time in milliseconds and pass it to GetSignature with the HTTP method, path and
 * query. They send the signature and that same timestamp as extra values alongside the request. A
 * ticker method merges spot and futures tickers into one market-tagged list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Websocket.Client;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        /// <summary>
        /// Unsigned request for the spot symbol list; the wrapped response is returned as received.
        /// </summary>
        public async Task<BitGetResponseWrapper<List<SpotSymbolResponseItem>>> GetSpotSymbols()
        {
            var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotSymbolResponseItem>>>(BitGetEndpoints.GetSpotSymbols());
            return response;
        }
        /// <summary>
        /// Orders are gathered per currency, in the order of the list passed in; an empty list
        /// yields an empty result.
        /// </summary>
        public async Task<List<SpotMarginOrderResponseItem>> GetSpotMarginOrders(List<string> currencies)
        {
            var orders = new List<SpotMarginOrderResponseItem>();
            var endpoint = BitGetEndpoints.GetSpotMarginCurrencies(null);
            var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotMarginCurrencyResponseItem>>>(endpoint, (int)HttpStatusCode.OK, "get margin currencies");

            foreach (var currency in currencies)
            {
                // Each currency gets its own endpoint and a fresh timestamp, so every request is
                // signed over its own query string rather than reusing an earlier signature.
                endpoint = BitGetEndpoints.GetSpotMarginOrders(null, currency);
                var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query);
                // Any exception for one currency, including a null Data reaching the
                // null-forgiving access, drops only that currency. For example, with three
                // currencies where the second fails, the result holds the orders of the first and
                // third.
                try
                {
                var wrapped = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<SpotMarginOrdersResponseWrapper<SpotMarginOrderResponseItem>>>(endpoint, (int)HttpStatusCode.OK, "get signed spot data", new[] { signature, timestamp.ToString() });
                orders.AddRange(wrapped.Data!.OrderList);
                } catch (Exception)
                {
                    continue;
                }
            }

            return orders;
        }

        /// <summary>
        /// Signed request for spot orders, using the same timestamp-and-signature pattern as the
        /// margin order loop but with a single call.
        /// </summary>
        public async Task<BitGetResponseWrapper<List<GetSpotOrdersResponseItem>>> GetAllSpotOrders()
        {
            var endpoint = BitGetEndpoints.GetSpotOrders(null);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query);
            var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<GetSpotOrdersResponseItem>>>(endpoint, (int)HttpStatusCode.OK, "get signed spot data", new[] { signature, timestamp.ToString() });
            return response;
        }

        /// <summary>
        /// Signed request for spot price-triggered orders; the data arrives as one wrapper object
        /// rather than a list.
        /// </summary>
        public async Task<BitGetResponseWrapper<GetSpotPriceTriggeredOrderResponseWrapper>> GetSpotPriceTriggeredOrders()
        {
            var endpoint = BitGetEndpoints.GetSpotPriceTriggeredOrders(null);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query);
            var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<GetSpotPriceTriggeredOrderResponseWrapper>>(endpoint, (int)HttpStatusCode.OK, "get signed spot data", new[] { signature, timestamp.ToString() });
            return response;
        }

        /// <summary>
        /// Spot tickers are fetched first, then futures, one after the other. Spot entries come
        /// first in the result, tagged Spot, followed by futures entries tagged Futures. For
        /// example, 3 spot and 2 futures tickers give 5 entries.
        /// </summary>
        public async Task<IResponse> GetInstrumentTickersResponse(IRequest request)
        {
            // Spot
            var spotResponse = await GetSpotTickers(request);
            var response = new BitGetInstrumentTickersResponse { InstrumentTickers = new List<BitGetInstrumentTicker>() };
            var futureResponse = await GetFuturesTickers();
            foreach (var ticker in spotResponse.Data)
            {
                var instrument = new BitGetInstrumentTicker
                {
                    Symbol = ticker.Symbol,
                    MarketType = BitGetMarketType.Spot,
                    LastPrice = ticker.LastPrice,
                    Volume = ticker.BaseVolume
                };
                response.InstrumentTickers.Add(instrument);
            }
            // Futures tickers map the same fields as spot, with Volume also taken from BaseVolume.
            foreach (var ticker in futureResponse.Data)
            {
                var instrument = new BitGetInstrumentTicker
                {
                    Symbol = ticker.Symbol,
                    MarketType = BitGetMarketType.Futures,
                    LastPrice = ticker.LastPrice,
                    Volume = ticker.BaseVolume
                };
                response.InstrumentTickers.Add(instrument);
            }
            return response;
        }


        /// <summary>
        /// Unsigned request for all spot tickers.
        /// </summary>
        public async Task<BitGetResponseWrapper<List<SpotTickerResponseItem>>> GetSpotTickers(IRequest request)
        {
            var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotTickerResponseItem>>>(BitGetEndpoints.GetSpotTickers());
            return response;
        }

    }
}
