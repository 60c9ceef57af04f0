/*
 * Builds one ticker list from Gate.io spot and USDT futures markets and checks that the client's
 * API access works. GetTickers awaits the spot tickers first and then the futures tickers, mapping
 * each into a shared GateIoInstrumentTicker whose price and volume strings are parsed with
 * invariant culture. TestConnectionAsync first tries the instrument call, then runs three account
 * calls in order, and turns any failure in those account calls into a message box, a log line and
 * a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        #region Market

        /// <summary>
        /// The request argument is not used. Spot tickers always come before futures tickers in the
        /// list. An exception from either fetch propagates, so no partial response is returned.
        /// </summary>
        public override async Task<IResponse> GetTickers(IRequest request)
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

                // If parsing fails, LastPrice keeps its default value. InvariantCulture makes
                // "65000.5" parse as 65000.5 whatever the machine's locale is.
                if (double.TryParse(ticker.Last, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var price))
                {
                    model.LastPrice = price;
                }

                // Spot volume comes from QuoteVolume, while futures volume comes from Volume24h
                // below, so the two market types fill Volume from different source fields.
                if (double.TryParse(ticker.QuoteVolume, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var volume))
                {
                    model.Volume = volume;
                }

                response.InstrumentTickers.Add(model);
            }

            // Every entry from this call is tagged USDT_FUTURES, and the contract name is used as
            // its symbol.
            var future = await GetFuturesTickers("usdt");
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

        /// <summary>
        /// Returns false quietly on a forbidden instrument call. Other instrument errors are
        /// tolerated, and the result then depends on the three account calls.
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            try
            {
                // Try to get instruments to verify API connection
                try
                {
                    // Passes null as the request.
                    await GetInstruments(null);
                }
                catch (GateIoForbiddenException)
                {
                    return false;
                }
                catch (Exception)
                {
                    // Any instrument failure other than forbidden is only written to the console,
                    // and the test goes on to the authenticated calls.
                    Console.WriteLine("Instrument sync failed during connection test.");
                }

                // Try to get account info to verify authentication
                await GetSpotAssetsAsync();
                // The calls run one after another, so the first one that throws skips the rest.
                await GetFuturesBalanceInformation();
                await GetFuturesBtcAccountsAsync();
                
                return true;
            }
            catch (GateIoException ex)
            {
                // Shows the missing-permission message together with the error details from the
                // exception.
                MessageBoxWindow.Show($"{MessageKeys.Error_API_MISSING_PERMISSION}\n{ex.ErrorDetails}", "");
                LogController.Print($"Test Connection (GateIo): {ex.ErrorDetails.Message}", true);
                return false;
            }
            catch (Exception ex)
            {
                // Any non-Gate.io exception is reported as an invalid API key.
                MessageBoxWindow.Show(MessageKeys.Error_API_KEY_INVALID, "");
                LogController.Print($"Test Connection (GateIo): {ex.Message}", true);
                return false;
            }
        }

        #endregion
    }
}
