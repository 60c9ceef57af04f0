/*
 * Applies HTX futures order pushes from the websocket to orders in _orderCollection, and helper
 * methods fetch account and order data over REST. ProcessFutureOrderUpdate finds a plain order by
 * its exchange id (Sid). If no order matches and the push came from the API, it creates and
 * registers one. It then recomputes quantity, time-in-force, type and state from the push.
 * ProcessFutureTriggerOrderUpdate does the same for a batch of trigger orders but only updates
 * orders already tracked. Both handlers raise OrderStatusChanged and log exceptions instead of
 * rethrowing them, while the private helpers send GET or POST requests through _apiProcessor.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Timers;
using AutoMapper;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using OrderAction = Quasania.Core.Enums.OrderAction;
using OrderState = Quasania.Core.Enums.OrderState;
using OrderType = Quasania.Core.Enums.OrderType;
using Response = Quasania.Core.DataProviders.Common.Response;
using TimeInForce = Quasania.Core.DataProviders.Common.Enums.TimeInForce;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
///     HTX Exchange REST API client implementation
/// </summary>
public partial class HtxClient : CommonClient
{
    /// <summary>
    /// Because this is async void, callers cannot await it or see its failures; only exceptions
    /// inside the try block are logged.
    /// </summary>
    private async void ProcessFutureOrderUpdate(HtxFutureOrderUpdate? htsOrderUpdate)
    {
        if (htsOrderUpdate == null) return;
        try
        {
            // This is a linear scan over every tracked order. A null or empty OrderIdStr matches
            // nothing, so such a push falls into the unknown-order branch.
            var order = _orderCollection.Values.FirstOrDefault(x =>
                !string.IsNullOrEmpty(htsOrderUpdate.OrderIdStr) && x.Sid == htsOrderUpdate.OrderIdStr);

            if (order == null)
            {
                // An unknown order is adopted only when OrderSource equals "api", ignoring case;
                // any other unknown order is logged by id and dropped.
                if (!string.IsNullOrEmpty(htsOrderUpdate.OrderSource) &&
                    htsOrderUpdate.OrderSource.Equals("api", StringComparison.OrdinalIgnoreCase))
                {
                    // Quantity here is the raw Volume, but the shared code below overwrites it
                    // with the MinLotSize-scaled value before the final event.
                    order = new Order
                    {
                        Guid = GetOrderId(null!),
                        Sid = htsOrderUpdate.OrderIdStr,
                        Instrument =
                            await GetNativeInstrument(htsOrderUpdate.ContractCode, Constants.FUTURE),
                        Quantity = (double)htsOrderUpdate.Volume,
                        OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CreatedAt).DateTime,
                        OrderAction = htsOrderUpdate.Direction == "buy" ? OrderAction.BUY : OrderAction.SELL
                    };

                    // A type starting with "limit" or containing "fok" or "ioc" becomes LIMIT with
                    // Price as its limit. A type starting with "market" becomes MARKET. Any other
                    // value, for example "post_only", leaves OrderType as it was.
                    if (htsOrderUpdate.OrderPriceType.StartsWith("limit") ||
                        htsOrderUpdate.OrderPriceType.Contains("fok") ||
                        htsOrderUpdate.OrderPriceType.Contains("ioc"))
                    {
                        order.OrderType = OrderType.LIMIT;
                        order.LimitPrice = (double)htsOrderUpdate.Price;
                    }
                    else if (htsOrderUpdate.OrderPriceType.StartsWith("market"))
                    {
                        order.OrderType = OrderType.MARKET;
                    }

                    // The key check keeps Dictionary-style Add from throwing when the generated
                    // Guid is already present.
                    if (!_orderCollection.ContainsKey(order.Guid))
                        _orderCollection.Add(order.Guid, order);
                    // A newly adopted order is announced here once, then announced again at the
                    // end with its state filled in.
                    OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
                }
                else
                {
                    LogController.Print(
                        $"Htx order [{htsOrderUpdate.OrderIdStr}] ClientId [{htsOrderUpdate.ClientOrderId}]");
                    return;
                }
            }

            order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CreatedAt).DateTime;
            // Volume is scaled by the instrument's MinLotSize, so a Volume of 3 with MinLotSize
            // 0.01 gives 0.03. A null MinLotSize yields 0.
            order.Quantity = (double)htsOrderUpdate.Volume * order.Instrument.MinLotSize.GetValueOrDefault();
            order.Sid = htsOrderUpdate.OrderIdStr;
            // The type is lower-cased, and null counts as empty. "fok" or "limit_fok" gives
            // FILL_OR_KILL, "opponent_ioc" gives IMMEDIATE_OR_CANCEL, and "limit" or "" gives
            // GOOD_TILL_CANCEL.
            var type = (htsOrderUpdate.OrderPriceType ?? string.Empty).ToLowerInvariant();
            order.TimeInForce = type == "fok" || type.EndsWith("_fok")
                ? TimeInForce.FILL_OR_KILL
                : type == "ioc" || type.EndsWith("_ioc")
                    ? TimeInForce.IMMEDIATE_OR_CANCEL
                    : TimeInForce.GOOD_TILL_CANCEL;
            // This repeats the classification used for new orders, so already tracked orders also
            // pick up any type change.
            if (htsOrderUpdate.OrderPriceType.StartsWith("limit") ||
                htsOrderUpdate.OrderPriceType.Contains("fok") ||
                htsOrderUpdate.OrderPriceType.Contains("ioc"))
            {
                order.OrderType = OrderType.LIMIT;
                order.LimitPrice = (double)htsOrderUpdate.Price;
            }
            else if (htsOrderUpdate.OrderPriceType.StartsWith("market"))
            {
                order.OrderType = OrderType.MARKET;
            }

            // Statuses 1, 2, 3 and 11 map to PENDING, 4 to PARTIAL, 6 to FILLED, and 5 and 7 to
            // SUBMITTED; any other code maps to UNKNOWN.
            switch (htsOrderUpdate.Status)
            {
                case 1:
                case 2:
                case 3:
                case 11:
                    order.OrderState = OrderState.PENDING;
                    break;
                case 4:
                    order.OrderState = OrderState.PARTIAL;
                    // The fill price is TradeAvgPrice when present; otherwise it falls back to the
                    // order's LimitPrice.
                    order.FillPrice = htsOrderUpdate.TradeAvgPrice ?? order.LimitPrice;
                    order.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CreatedAt).DateTime;
                    break;
                case 6:
                    order.OrderState = OrderState.FILLED;
                    order.FillPrice = htsOrderUpdate.TradeAvgPrice ?? order.LimitPrice;
                    order.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CreatedAt).DateTime;
                    break;
                case 5:
                case 7:
                    order.OrderState = OrderState.SUBMITTED;
                    // CanceledAt is used when the exchange supplies it; otherwise the creation
                    // time is stored as the fill date.
                    order.OrderFillDate =
                        DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CanceledAt ??
                                                                 htsOrderUpdate.CreatedAt).DateTime;
                    break;
                default:
                    order.OrderState = OrderState.UNKNOWN;
                    break;
            }

            // This event fires for every processed push, whether or not the state actually
            // changed.
            OrderStatusChanged?.Invoke(this,
                new OrderStatusChangedResponse { Order = order });
        }
        catch (Exception ex)
        {
            LogController.Print($"Failed to process Main Socket message: {ex.Message}");
        }
    }

    /// <summary>
    /// Items in the batch are handled in order. Items with no id, or whose id matches no tracked
    /// order, are skipped silently. The try block wraps the whole loop, so one exception stops the
    /// remaining items.
    /// </summary>
    private async void ProcessFutureTriggerOrderUpdate(
        BaseCollectionResponse<HtxFutureTriggerOrderUpdate>? futureTriggerOrderUpdate)
    {
        if (futureTriggerOrderUpdate?.Data == null || !futureTriggerOrderUpdate.Data.Any()) return;
        try
        {
            foreach (var htsOrderUpdate in futureTriggerOrderUpdate.Data)
            {
                Order? order = null;

                if (!string.IsNullOrEmpty(htsOrderUpdate.OrderIdStr))
                {
                    // The wait happens once per item that has an id, so a batch of four such items
                    // adds about 300 ms.
                    await Task.Delay(75); // Small delay to ensure order is updated
                    order = _orderCollection.Values.FirstOrDefault(x =>
                        x.Sid == htsOrderUpdate.OrderIdStr);
                }

                if (order != null)
                {
                    order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CreatedAt).DateTime;
                    // TriggerPrice is read with .Value, so a null throws and is caught below,
                    // which ends the batch. A null OrderPrice gives a LimitPrice of 0.
                    order.StopPrice = htsOrderUpdate.TriggerPrice!.Value;
                    order.LimitPrice = htsOrderUpdate.OrderPrice ?? 0;
                    order.Sid = htsOrderUpdate.OrderIdStr;
                    // Only "lightning" gives STOP_MARKET; every other value, including null, gives
                    // STOP_LIMIT.
                    order.OrderType = htsOrderUpdate.OrderPriceType == "lightning"
                        ? OrderType.STOP_MARKET
                        : OrderType.STOP_LIMIT;
                    // Volume is scaled the same way as for plain orders, and a null Volume throws
                    // like a null TriggerPrice.
                    order.Quantity = (double)htsOrderUpdate.Volume!.Value * order.Instrument.MinLotSize.GetValueOrDefault();
                    order.TimeInForce = TimeInForce.GOOD_TILL_CANCEL;
                    // Status 1 maps to PENDING, 3 to PARTIAL, 4 and 5 to SUBMITTED, and 6 to
                    // FILLED; null or any other code maps to UNKNOWN.
                    if (htsOrderUpdate.Status != null)
                        switch (htsOrderUpdate.Status)
                        {
                            case 1:
                                order.OrderState = OrderState.PENDING;
                                break;
                            case 3:
                                order.OrderState = OrderState.PARTIAL;
                                order.OrderFillDate =
                                    DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.TriggeredAt)
                                        .DateTime;
                                break;
                            case 4:
                            case 5:
                                order.OrderState = OrderState.SUBMITTED;
                                order.OrderFillDate =
                                    DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.TriggeredAt)
                                        .DateTime;
                                break;
                            case 6:
                                order.OrderState = OrderState.FILLED;
                                order.OrderFillDate =
                                    DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.CanceledAt ??
                                                                             htsOrderUpdate.CreatedAt).DateTime;
                                break;
                            default:
                                order.OrderState = OrderState.UNKNOWN;
                                break;
                        }
                    else
                        order.OrderState = OrderState.UNKNOWN;

                    // A "trigger" event overrides the status mapping above: the order becomes
                    // FILLED, dated at TriggeredAt, whatever Status said.
                    if (futureTriggerOrderUpdate.Event == "trigger")
                    {
                        order.OrderState = OrderState.FILLED;
                        order.OrderFillDate =
                            DateTimeOffset.FromUnixTimeMilliseconds(htsOrderUpdate.TriggeredAt).DateTime;
                    }

                    OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
                }
            }
        }
        catch (Exception ex)
        {
            LogController.Print($"Failed to process Main Socket message: {ex.Message}");
        }
    }

    #region Private Methods

    /// <summary>
    /// This sends a GET for the given account's balance; the same response type as the spot account
    /// data is reused.
    /// </summary>
    private async Task<BaseApiResponse<HtxSpotAccountData>> GetAccountBalanceTrading(long accountId)
    {
        return await _apiProcessor
            .ProcessGetRequest<BaseApiResponse<HtxSpotAccountData>>(
                HtxEndpoints.Account.GetAccountBalance(accountId));
    }

    /// <summary>
    /// This sends a GET for the account list, whose items can supply the id passed to
    /// GetAccountBalanceTrading.
    /// </summary>
    private async Task<BaseCollectionResponse<HtxSpotAccountData>> GetAccounts()
    {
        return await _apiProcessor
            .ProcessGetRequest<BaseCollectionResponse<HtxSpotAccountData>>(
                HtxEndpoints.Account.GetAccounts());
    }

    private async Task<BaseCollectionResponse<HtxSpotOrder>> GetActiveSpotOrders()
    {
        return await _apiProcessor
            .ProcessGetRequest<BaseCollectionResponse<HtxSpotOrder>>(
                HtxEndpoints.Trade.GetActiveSpotOrders());
    }

    /// <summary>
    /// The paging values travel inside the endpoint built by HtxEndpoints, and the POST is sent
    /// without a body.
    /// </summary>
    private async Task<HtxFutureOpenOrdersResponse> GetActiveFutureOrders(int pageIndex, int pageSize)
    {
        var endpoint = HtxEndpoints.Trade.GetActiveFutureOrders(pageIndex, pageSize);
        return await _apiProcessor.ProcessPostRequest<HtxFutureOpenOrdersResponse>(endpoint);
    }

    /// <summary>
    /// Here the paging values go in a JSON body instead of the endpoint. Newtonsoft writes the
    /// property names as declared, PageIndex and PageSize.
    /// </summary>
    private async Task<HtxFutureStopOrdersResponse> GetActiveFutureStopOrders(int pageIndex, int pageSize)
    {
        var endpoint = HtxEndpoints.Trade.GetActiveFutureStopOrders();
        var request = new { PageIndex = pageIndex, PageSize = pageSize };
        var content = new StringContent(JsonConvert.SerializeObject(request,
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8,
            "application/json");
        return await _apiProcessor.ProcessPostRequest<HtxFutureStopOrdersResponse>(endpoint, content: content);
    }

    #endregion
}
