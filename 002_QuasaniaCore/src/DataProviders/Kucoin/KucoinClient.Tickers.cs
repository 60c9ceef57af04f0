/*
 * Part of the Kucoin client that reads account symbols with open orders and market tickers, and
 * checks that the API can be reached. Every request follows the same path: an endpoint is built
 * from KucoinEndpoints and passed to _apiProcessor.ProcessGetRequest, which returns the typed
 * response. The parameterless GetTickers wraps the market-type overload and converts each raw
 * ticker into the common InstrumentTicker model. TestConnection sends three requests in a fixed
 * order, then shows and logs any error instead of throwing it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Documents;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Kucoin
{
    public partial class KucoinClient : CommonClient
    {
        
        public async Task<BaseApiResponse<SymbolsWithOpenOrderResponse>> GetSymbolsWithOpenOrders()
        {
            // The endpoint comes from the Account group, and the reply is deserialized into the
            // BaseApiResponse wrapper.
            EndpointData endpoint = KucoinEndpoints.Account.GetSymbolsWitOpenSpotOrders();

            BaseApiResponse<SymbolsWithOpenOrderResponse> response = await _apiProcessor.ProcessGetRequest<BaseApiResponse<SymbolsWithOpenOrderResponse>>(endpoint);
            
            return response;
        }
        
        public async Task<BaseApiResponse<SymbolsWithOpenOrderResponse>> GetSymbolsWithOpenStopOrders()
        {
            EndpointData endpoint = KucoinEndpoints.Account.GetSymbolsWitOpenSpotOrders();

            BaseApiResponse<SymbolsWithOpenOrderResponse> response = await _apiProcessor.ProcessGetRequest<BaseApiResponse<SymbolsWithOpenOrderResponse>>(endpoint);
            
            return response;
        }

        /// <summary>
        /// Only spot tickers are fetched, the rows the manager sets them on. Any failure, including
        /// a null response or null instrument list, is swallowed, so the caller gets an empty list
        /// instead of an exception, and a failure part-way keeps the tickers already converted.
        /// </summary>
        public async Task<IResponse> GetTickers()
        {
            InstrumentTickersResponse instrumentTickersResponse = new InstrumentTickersResponse();

            // The list is created before the try, so even a failed request returns a non-null,
            // empty list.
            instrumentTickersResponse.InstrumentTickers = new List<InstrumentTicker>();

            try
            {
                // The null-forgiving operator only silences the compiler. A null response throws
                // on the next line, and the empty catch absorbs it.
                TickersResponse response = await GetTickers(KucoinMarketType.Spot)!;

                foreach (var instrumentTicker in response.Instruments.Ticker)
                {
                    // Spot is passed again here so that the converted tickers carry the same
                    // market type that was requested.
                    instrumentTickersResponse.InstrumentTickers.Add(CreateInstrumentTicker(instrumentTicker, KucoinMarketType.Spot));
                }
            }
            catch { }

            return instrumentTickersResponse;
        }

        public async Task<TickersResponse>? GetTickers(KucoinMarketType marketType)
        {
            // The marketType argument selects the tickers endpoint.
            return await _apiProcessor.ProcessGetRequest<TickersResponse>(KucoinEndpoints.General.AllTickers(marketType));
        }
        
        /// <summary>
        /// Метод проводит необходимые тесты для проверки подключения к API
        /// </summary>
        /// <returns></returns>
        public async Task<bool> TestConnection()
        {
            try
            {
                // The calls run in order: spot time, futures time, then API key info. The first
                // one that fails skips the rest.
                await GetTimeSpot();

                await GetTimeFutures();

                await GetApiKeyInfo();

                return true;
            }
            catch (KucoinException e)
            {
                // The API's error details are shown to the user and also logged, and the method
                // returns false.
                MessageBoxWindow.Show($"Возникла ошибка: {e.ErrorDetails}");
                
                LogController.Print($"Ошибка: {e.ErrorDetails}");
                
                return false;
            }
            catch(Exception e)
            {
                // Any other failure gets a generic message that points to proxy or network
                // settings. Only the exception message is logged.
                MessageBoxWindow.Show($"Неизвестная ошибка. Проверьте настройки прокси и интернет соединения.");
                
                LogController.Print("Ошибка: "+e.Message);
                
                return false;
            }
        }
    }
}
