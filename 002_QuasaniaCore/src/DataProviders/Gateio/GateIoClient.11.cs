using Org.BouncyCastle.Ocsp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.Gateio.Authentication;
using Quasania.Core.DataProviders.GateIo.Authorize;
using Quasania.Core.DataProviders.GateIo.Authorize.Requests;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using Quasania.Core.DataProviders.GateIo.Models.Response.Instruments;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders.Requests;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders.Requests.Requests;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Websockets;
using Quasania.Core.DataProviders.Websockets.Models;
using Quasania.Core.DataProviders;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        #region Spot

        public async Task<List<SpotTickerResponse>> GetSpotTickersAsync()
        {
            return await _apiProcessor.ProcessGetRequest<List<SpotTickerResponse>>(
                uri: GateIoEndpoints.GetSpotTickers(IsTestMode),
                authMethod: AssetType.GateIo,
                translationID: MessageKeys.GateIo_0005);
        }

        #endregion

        #region Market

        /// <summary>
        /// Collects spot and USDT futures tickers into one response. If either request throws,
        /// nothing is returned.
        /// </summary>
        public async Task<IResponse> SyncInstrumentsTickers()
        {
            GateIoInstrumentTickersResponse response = new GateIoInstrumentTickersResponse();
            response.InstrumentTickers = new List<GateIoInstrumentTicker>();

            var spot = await GetSpotTickersAsync();
            foreach (var ticker in spot)
            {
                var model = new GateIoInstrumentTicker()
                {
                    Symbol = ticker.CurrencyPair,
                    MarketType = GateIoMarketType.SPOT,
                };

                // Parsing uses the invariant culture so a "." decimal separator reads the same on
                // any user locale. If Last does not parse, LastPrice keeps its default value and
                // the ticker is still added.
                if (double.TryParse(ticker.Last, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var price))
                {
                    model.LastPrice = price;
                }

                if (double.TryParse(ticker.QuoteVolume, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var volume))
                {
                    model.Volume = volume;
                }

                response.InstrumentTickers.Add(model);
            }

            // Only USDT-settled futures are collected here; spot and futures tickers share one
            // list, told apart by MarketType.
            var future = await GetFuturesTickersAsync("usdt");
            foreach (var ticker in future)
            {
                var model = new GateIoInstrumentTicker()
                {
                    Symbol = ticker.Contract,
                    MarketType = GateIoMarketType.USDT_FUTURES,
                };

                if (double.TryParse(ticker.Last, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var price))
                {
                    model.LastPrice = price;
                }

                // Futures tickers report volume in Volume24h, while spot uses QuoteVolume, so the
                // Volume of the two market types comes from different fields.
                if (double.TryParse(ticker.Volume24h, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var volume))
                {
                    model.Volume = volume;
                }

                response.InstrumentTickers.Add(model);
            }

            return response;
        }

        #endregion

        #region Authentication

        public async Task<bool> TestConnectionAsync()
        {
            // A forbidden response from instrument sync means the keys cannot reach instruments,
            // so the test fails at once. Any other sync failure is only logged to the console and
            // the account checks still run.
            try
            {
                // Try to get instruments to verify API connection
                try
                {
                    await SyncInstrumentsAsync();
                }
                catch (GateIoForbiddenException)
                {
                    return false;
                }
                catch (Exception)
                {
                    Console.WriteLine("Instrument sync failed during connection test.");
                }

                // Try to get account info to verify authentication
                await GetSpotAccountsAsync();
                // Spot, USDT futures and BTC futures accounts are checked in turn; the first one
                // that throws ends the test with a warning to the user.
                await GetFuturesUsdtAccountsAsync();
                await GetFuturesBtcAccountsAsync();
                
                return true;
            }
            catch (GateIoException ex)
            {
                // A GateIoException is treated as a permission problem and its details are shown
                // to the user; any other exception is reported as an invalid key.
                MessageBoxWindow.Show($"{MessageKeys.Error_API_MISSING_PERMISSION}\n{ex.ErrorDetails}", "");
                LogController.Print($"Test Connection (GateIo): {ex.ErrorDetails.Message}", true);
                return false;
            }
            catch (Exception ex)
            {
                MessageBoxWindow.Show(MessageKeys.Error_API_KEY_INVALID, "");
                LogController.Print($"Test Connection (GateIo): {ex.Message}", true);
                return false;
            }
        }

        #endregion

        #region Order Management

        /// <summary>
        /// Re-applies every open spot order, spot triggered order, futures order and qualifying
        /// futures triggered order, in that order. Each amend is awaited before the next starts, so
        /// one failing amend stops the orders after it.
        /// </summary>
        public async Task SyncCurrentOrdersAsync()
        {
            var response1 = await GetCurrentSpotOrdersAsync();
            var response2 = await GetOpenPriceTriggeredOrdersAsync();
            // Spot orders come back grouped, so the groups are flattened into one list before
            // amending.
            var spotOrderList = response1.SelectMany(x => x.Orders).ToList();
            var spotTriggeredOrderList = response2;

            var response3 = await GetCurrentFuturesOrdersAsync();
            var response4 = await GetCurrentFuturesPriceTriggeredOrdersAsync();
            var futureOrderList = response3;
            // Only triggers with Strategy_type 0 are re-applied; futures triggered orders with any
            // other strategy type are left untouched here.
            var futureTriggeredOrderList = response4.Where(x => x.Trigger.Strategy_type == 0);

            foreach (var order in spotOrderList)
            {
                await SubmitAmendSpotOrderAsync(order, "The order was modified.");
            }

            foreach (var triggeredOrder in spotTriggeredOrderList)
            {
                await SubmitAmendSpotTriggeredOrderAsync(triggeredOrder, "The order was modified.");
            }

            foreach (var order in futureOrderList)
            {
                await SubmitAmendFutureOrderAsync(order, "The order was modified.");
            }

            foreach (var triggeredOrder in futureTriggeredOrderList)
            {
                await SubmitAmendFuturePriceTriggeredOrderAsync(triggeredOrder, "The order was modified.");
            }
        }

        #endregion
    }
}
