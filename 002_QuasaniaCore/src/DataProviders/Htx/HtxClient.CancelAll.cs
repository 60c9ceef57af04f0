/*
 * Reads HTX spot tickers and cancels open orders across the spot, spot stop, futures and futures
 * stop books. Cancellation runs strictly in sequence, with each request awaited before the next,
 * so an exception stops every later step. Neither cancel method rethrows. Each shows a message box
 * and logs through LogController, reporting ErrorDetails for an HtxException and only the message
 * for any other exception. Orders flow from the Get* list calls into per-order Cancel* calls, and
 * _instrumentsHandled decides which spot orders get the extra cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.Response.Error;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Core.UI.Windows;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        public async Task<BaseCollectionResponse<HtxSpotTickerInfo>?> GetSpotTickers()
        {
            // The declared result is nullable, so callers must handle a null response.
            return await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<HtxSpotTickerInfo>>(
                HtxEndpoints.General.GetTickersSpot());
        }

        public async Task<bool> CancelOpenOrders()
        {
            // Returns true only when all three bulk cancellations finish without throwing. False
            // means one of them threw: calls before it have already taken effect, and those after
            // it never ran.
            try
            {
                await CancelActiveSpotOrders();
                await CancelActiveSpotStopOrders();
                await CancelAllFutureOrders();

                return true;
            }
            catch (HtxException ex)
            {
                // HtxException is caught first so its ErrorDetails reach both the message box and
                // the log; the general catch below can only log ex.Message.
                MessageBoxWindow.Show($"Ошибка отмены ордера. Error: {ex.ErrorDetails}");
                LogController.Print($"[HtxApiClient] Error. {ex.ErrorDetails.Message}");

                return false;
            }
            catch (Exception ex)
            {
                MessageBoxWindow.Show($"Ошибка отмены ордера.");
                LogController.Print($"[HtxApiClient] Error. {ex.Message}");

                return false;
            }
        }

        /// <summary>
        /// Unlike CancelOpenOrders, this lists each active order and cancels it individually. It
        /// returns no success flag, so failures are only shown to the user and logged.
        /// </summary>
        public async Task CancelActiveOpenOrdersAndPosition(OrderSide openOrderSide)
        {
            try
            {
                #region Spot

                var spotOrders = await GetActiveSpotOrders();
                // A null response or null Data skips this loop, and processing continues with spot
                // stop orders.
                if (spotOrders?.Data is not null)
                {
                    foreach (var order in spotOrders.Data)
                    {
                        // The lookup is keyed by the order's AccountId. When it maps to "btcusdt",
                        // that order is cancelled with the extra flag and the loop moves on to the
                        // next order in the list.
                        if (_instrumentsHandled.TryGetValue(order.AccountId, out var contractCode) &&
                            contractCode.Equals("btcusdt", StringComparison.OrdinalIgnoreCase))
                        {
                            await CancelSpotOrder(order, true);

                            continue;
                        }

                        await CancelSpotOrder(order);
                    }
                }

                var spotStopOrders = await GetActiveSpotStopOrders();
                if (spotStopOrders?.Data is not null)
                {
                    foreach (var order in spotStopOrders.Data)
                    {
                        // Same rule as the spot loop above: a "btcusdt" match cancels that stop
                        // order with the flag and the loop moves on to the next order.
                        if (_instrumentsHandled.TryGetValue(order.AccountId, out var contractCode) &&
                            contractCode.Equals("btcusdt", StringComparison.OrdinalIgnoreCase))
                        {
                            await CancelSpotStopOrder(order, true);

                            continue;
                        }

                        await CancelSpotStopOrder(order);
                    }
                }

                #endregion

                #region Future

                var openOrders = new List<HtxFutureOrder>();

                // Futures orders are read in pages of 50. Page 1 supplies TotalPage, and pages 2
                // through TotalPage are then requested one by one. For example, a TotalPage of 3
                // fetches pages 1, 2 and 3, up to 150 orders, and every page is collected before
                // the first cancel request is sent.
                var activeOrders = await GetActiveFutureOrders(
                    pageIndex: 1, 
                    pageSize: 50);
                openOrders.AddRange(activeOrders.Data.Orders);

                // When TotalPage is 1 or less, only the first page's orders are cancelled.
                if (activeOrders.Data.TotalPage > 1)
                    for (int i = 2; i <= activeOrders.Data.TotalPage; i++)
                    {
                        activeOrders = await GetActiveFutureOrders(
                            pageIndex: i,
                            pageSize: 50);
                        openOrders.AddRange(activeOrders.Data.Orders);
                    }
                
                foreach (var order in openOrders)
                    await CancelFutureOrder(order);

                // Stop orders follow the same paging and collect-then-cancel sequence as the
                // regular futures orders above.
                var stopOrders = new List<HtxFutureStopOrder>();

                var activeStopOrders = await GetActiveFutureStopOrders(
                    pageIndex: 1,
                    pageSize: 50);
                stopOrders.AddRange(activeStopOrders.Data.Orders);

                if (activeStopOrders.Data.TotalPage > 1)
                    for (int i = 2; i <= activeStopOrders.Data.TotalPage; i++)
                    {
                        activeStopOrders = await GetActiveFutureStopOrders(
                            pageIndex: i,
                            pageSize: 50);
                        stopOrders.AddRange(activeStopOrders.Data.Orders);
                    }
                
                foreach (var order in stopOrders)
                    await CancelFutureStopOrder(order);

                #endregion
            }
            catch (HtxException ex)
            {
                // An exception anywhere in the try block skips all remaining cancellations. Orders
                // cancelled before that point stay cancelled.
                MessageBoxWindow.Show($"Ошибка отмены ордеров/позиций. Error: {ex.ErrorDetails}");
                LogController.Print($"[HtxApiClient] Error. {ex.ErrorDetails.Message}");
            }
            catch (Exception ex)
            {
                MessageBoxWindow.Show($"Ошибка отмены ордеров/позиций.");
                LogController.Print($"[HtxApiClient] Error. {ex.Message}");
            }
        }
    }
}
