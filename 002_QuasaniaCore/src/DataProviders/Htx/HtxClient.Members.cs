using System.Collections.Concurrent;
using System.Globalization;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;
using OrderType = Quasania.Core.Enums.OrderType;
using TimeInForce = Quasania.Core.DataProviders.Common.Enums.TimeInForce;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// The fields and methods that the other pieces call and that none of them declares.
/// </summary>
public partial class HtxClient
{
    #region Fields

    /// <summary>Levels kept per side of a depth book: the channel streams 20 (mbp.refresh.20).</summary>
    private const int DefaultDepth = 20;

    /// <summary>The source of spot orders placed through the API.</summary>
    private const string Api = "spot-api";

    private const string BuyMarket = "buy-market";
    private const string SellMarket = "sell-market";
    private const string BuyLimit = "buy-limit";
    private const string SellLimit = "sell-limit";

    /// <summary>Whether the spot-margin account is connected (the configuration's ConnectSpotMargin).</summary>
    private bool _connectSpotMargin;

    /// <summary>Whether Connect switches the futures positions to dual-side mode; nothing sets it.</summary>
    private bool _switchPositionMode;

    /// <summary>How many pushed positions were bound.</summary>
    private int _boundPositionCount;

    private UserDataWebSocketMessages _userDataMessages;

    /// <summary>Contract codes by account id; nothing fills it.</summary>
    private readonly ConcurrentDictionary<long, string> _instrumentsHandled = new();

    /// <summary>The client's socket manager: market data and user data sockets alike.</summary>
    private DisposableHtxWebSocketClient _webSocketClient
    {
        get => _htxPrivateSocketClient;
        set => _htxPrivateSocketClient = value;
    }

    public bool IsMarginTradingEnabled => _connectSpotMargin;

    #endregion

    #region Orders

    /// <summary>
    /// Places an order: a futures order as a USDT-margined cross order (a stop order as a trigger
    /// order), a spot stop order as a conditional order, a margin order through the margin order
    /// endpoint when spot margin is connected, and any other spot order as a plain spot order. The
    /// order's Guid goes to the exchange as its client order id; the order is kept under it and
    /// reported as submitted, or as rejected when the exchange answers with an error.
    /// </summary>
    private async Task SubmitOrder(Order order, ITradingOptions tradingOptions)
    {
        var options = tradingOptions as CommonTradingOptions;
        var isBuy = order.OrderAction is OrderAction.Buy or OrderAction.BuyToCover;
        var side = isBuy ? "buy" : "sell";
        var isStop = order.OrderType is OrderType.Stop or OrderType.StopLimit or OrderType.StopMarket;
        var isMarket = order.OrderType is OrderType.Market or OrderType.Stop or OrderType.StopMarket;
        order.Guid ??= GetOrderId(order.Instrument);

        string orderId;
        string error;
        if (order.Instrument.Type.ToUpper() == Constants.FUTURE)
        {
            var opening = order.OrderAction is OrderAction.Buy or OrderAction.SellShort;
            var request = new HtxCreateOrderRequest
            {
                ContractCode = order.Instrument.Symbol,
                FutureClientOrderId = long.TryParse(order.Guid, out var clientOrderId) ? clientOrderId : null,
                Volume = (long)Math.Round(order.Quantity / order.Instrument.MinLotSize.GetValueOrDefault(1)),
                Direction = side,
                Offset = _switchPositionMode ? (opening ? "open" : "close") : "both",
                LeverRate = options?.Leverage,
                OrderPriceType = isMarket ? "optimal_5" : "limit"
            };
            if (isStop)
            {
                request.TriggerType = isBuy ? "ge" : "le";
                request.TriggerPrice = (decimal)order.StopPrice;
                request.OrderPrice = isMarket ? null : (decimal)order.LimitPrice;
            }
            else
            {
                request.Price = isMarket ? null : (decimal)order.LimitPrice;
            }
            var response = isStop ? await CreateFutureTriggerOrder(request) : await CreateFutureOrder(request);
            (orderId, error) = (response?.Data?.OrderId, response?.Status == "error" ? response.ErrorMessage : null);
        }
        else if (isStop)
        {
            var response = await PlaceStopOrder(new HtxCreateSpotStopOrderRequest
            {
                AccountId = GetAccountId(Constants.SubAccountSpot),
                Symbol = order.Instrument.Symbol.ToLowerInvariant(),
                ClientOrderId = order.Guid,
                OrderSide = side,
                OrderType = isMarket ? "market" : "limit",
                OrderPrice = isMarket ? null : (decimal)order.LimitPrice,
                OrderSize = isMarket && isBuy ? null : (decimal)order.Quantity,
                OrderValue = isMarket && isBuy ? (decimal)(order.Quantity * order.StopPrice) : null,
                StopPrice = (decimal)order.StopPrice
            });
            (orderId, error) = (response?.Data?.OrderId ?? response?.Data?.ClientOrderId, response?.Status == "error" ? response.ErrorMessage : null);
        }
        else if ((order.IsMargin || options?.Margin == true) && _connectSpotMargin)
        {
            var response = await PlaceMarginOrder(new HtxCreateMarginOrderRequest
            {
                Symbol = order.Instrument.Symbol.ToLowerInvariant(),
                AccountId = GetAccountId(Constants.SubAccountCrossMargin).ToString(CultureInfo.InvariantCulture),
                Type = $"{side}-{(isMarket ? "market" : "limit")}",
                Price = isMarket ? null : order.LimitPrice,
                Amount = isMarket && isBuy ? null : order.Quantity,
                MarketAmount = isMarket && isBuy ? order.QuoteQuantity : null,
                ClientOrderId = order.Guid
            });
            (orderId, error) = (response?.Data?.OrderId.ToString(CultureInfo.InvariantCulture), response?.Success == false ? response.Message : null);
        }
        else
        {
            var response = await PlaceOrder(new HtxCreateOrderRequest
            {
                AccountId = GetAccountId(Constants.SubAccountSpot).ToString(CultureInfo.InvariantCulture),
                Symbol = order.Instrument.Symbol.ToLowerInvariant(),
                Type = $"{side}-{(isMarket ? "market" : "limit")}",
                Amount = (decimal)(isMarket && isBuy ? order.QuoteQuantity : order.Quantity),
                Price = isMarket ? null : (decimal)order.LimitPrice,
                ClientOrderId = order.Guid
            });
            (orderId, error) = (response?.Data?.OrderId, response?.Status == "error" ? response.ErrorMessage : null);
        }

        order.Sid = orderId;
        order.OrderInitDate = DateTime.UtcNow;
        order.OrderState = error == null ? OrderState.Submitted : OrderState.Rejected;
        order.Comment = error ?? order.Comment;
        _orderCollection[order.Guid] = order;
        OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
    }

    /// <summary>The id of the user's account of the given type in the account map; 0 when none.</summary>
    private long GetAccountId(string accountType)
    {
        return _accountMappings.FirstOrDefault(a => a.Value == accountType).Key;
    }

    /// <summary>
    /// Records the orders open on the exchange: spot, conditional spot, futures and futures
    /// trigger orders (the first page of each).
    /// </summary>
    private async Task LoadOpenOrders()
    {
        foreach (var order in (await GetActiveSpotOrders())?.Data ?? new List<HtxSpotOrder>())
        {
            await ProcessSpotOrder(order, false);
        }
        foreach (var order in (await GetActiveSpotStopOrders())?.Data ?? new List<HtxSpotStopOrder>())
        {
            await AddOrderAsync(order);
        }
        foreach (var order in (await GetActiveFutureOrders(1, 50))?.Data?.Orders ?? new List<HtxFutureOrder>())
        {
            await AddOrderAsync(order);
        }
        foreach (var order in (await GetActiveFutureStopOrders(1, 50))?.Data?.Orders ?? new List<HtxFutureStopOrder>())
        {
            await AddOrderAsync(order);
        }
    }

    /// <summary>
    /// A spot order's state: created or submitted orders are pending, then partially filled,
    /// filled or cancelled.
    /// </summary>
    private OrderState GetOrderState(HtxSpotOrder order)
    {
        switch (order.State)
        {
            case "created":
            case "submitted":
                return OrderState.PendingNew;
            case "partial-filled":
                return OrderState.PartiallyFilled;
            case "filled":
                return OrderState.Filled;
            case "partial-canceled":
            case "canceling":
            case "canceled":
                return OrderState.Cancelled;
            default:
                return OrderState.Unknown;
        }
    }

    /// <summary>
    /// A conditional order's state: created ones wait for their trigger, triggered ones became an
    /// order.
    /// </summary>
    private OrderState GetOrderState(HtxSpotStopOrder order)
    {
        switch (order.OrderStatus)
        {
            case "created":
                return OrderState.PendingNew;
            case "triggered":
                return OrderState.Filled;
            case "canceled":
                return OrderState.Cancelled;
            case "rejected":
                return OrderState.Rejected;
            default:
                return OrderState.Unknown;
        }
    }

    /// <summary>
    /// Buy for a side or order type that starts with "buy" ("buy", "buy-limit", ...), else sell.
    /// </summary>
    private OrderAction ConvertSide(string side)
    {
        return side?.StartsWith("buy", StringComparison.OrdinalIgnoreCase) == true ? OrderAction.Buy : OrderAction.Sell;
    }

    private OrderAction ConvertSide(HtxOrderSide side)
    {
        return side == HtxOrderSide.Buy ? OrderAction.Buy : OrderAction.Sell;
    }

    /// <summary>
    /// The time in force that a time-in-force text or an order type ends with: "ioc" or "fok";
    /// any other is good till cancelled.
    /// </summary>
    private TimeInForce GetTimeInForce(string type)
    {
        if (type?.EndsWith("ioc", StringComparison.OrdinalIgnoreCase) == true)
        {
            return TimeInForce.ImmediateOrCancel;
        }
        if (type?.EndsWith("fok", StringComparison.OrdinalIgnoreCase) == true)
        {
            return TimeInForce.FillOrKill;
        }
        return TimeInForce.GoodTillCancel;
    }

    #endregion

    #region Cancel all

    private async Task CancelActiveSpotOrders()
    {
        foreach (var order in (await GetActiveSpotOrders())?.Data ?? new List<HtxSpotOrder>())
        {
            await CancelSpotOrder(order);
        }
    }

    private async Task CancelActiveSpotStopOrders()
    {
        foreach (var order in (await GetActiveSpotStopOrders())?.Data ?? new List<HtxSpotStopOrder>())
        {
            await CancelSpotStopOrder(order);
        }
    }

    /// <summary>Cancels the open futures orders and futures trigger orders, page by page.</summary>
    private async Task CancelAllFutureOrders()
    {
        for (var page = 1; ; page++)
        {
            var orders = (await GetActiveFutureOrders(page, 50))?.Data;
            foreach (var order in orders?.Orders ?? new List<HtxFutureOrder>())
            {
                await CancelFutureOrder(order);
            }
            if (orders == null || page >= orders.TotalPage)
            {
                break;
            }
        }
        for (var page = 1; ; page++)
        {
            var orders = (await GetActiveFutureStopOrders(page, 50))?.Data;
            foreach (var order in orders?.Orders ?? new List<HtxFutureStopOrder>())
            {
                await CancelFutureStopOrder(order);
            }
            if (orders == null || page >= orders.TotalPage)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Cancels a listed spot order by its id. The flag marks the order of a handled instrument; the
    /// cancel request is the same.
    /// </summary>
    private Task<HtxOrderResponse> CancelSpotOrder(HtxSpotOrder order, bool handledInstrument = false)
    {
        return CancelSpotOrder(new HtxCancelSpotOrderRequest
        {
            OrderId = order.OrderId.ToString(CultureInfo.InvariantCulture),
            Symbol = order.Symbol
        });
    }

    /// <summary>
    /// Cancels a listed conditional order by its client order id. The flag marks the order of a
    /// handled instrument; the cancel request is the same.
    /// </summary>
    private Task<HtxOrderResponse> CancelSpotStopOrder(HtxSpotStopOrder order, bool handledInstrument = false)
    {
        return CancelSpotStopOrder(new HtxCancelSpotStopOrderRequest { ClientOrderIds = new List<string> { order.ClientOrderId } });
    }

    private Task<HtxOrderResponse> CancelFutureOrder(HtxFutureOrder order)
    {
        return CancelFutureOrder(new HtxCancelFutureOrderRequest { OrderId = order.OrderIdStr, ContractCode = order.ContractCode });
    }

    private Task<HtxOrderResponse> CancelFutureStopOrder(HtxFutureStopOrder order)
    {
        return CancelFutureStopOrder(new HtxCancelFutureStopOrderRequest { OrderId = order.OrderId, ContractCode = order.ContractCode });
    }

    #endregion

    #region Market data

    /// <summary>
    /// A date as HTX counts time: UTC, to the millisecond.
    /// </summary>
    private static DateTime GetHtxMilisecondDateTime(DateTime date)
    {
        var utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
        return utc.AddTicks(-(utc.Ticks % TimeSpan.TicksPerMillisecond));
    }

    /// <summary>
    /// The leverage of the futures account that holds the instrument's contract; 1 when no account
    /// does.
    /// </summary>
    private async Task<double> GetHtxActiveAccountLeverage(Instrument instrument)
    {
        var accounts = await GetAccountInfo();
        return accounts?.Data?.FirstOrDefault(a => a.ContractCode == instrument.Symbol)?.LeverRate ?? 1;
    }

    /// <summary>The trade handler that a TradeSubscription calls.</summary>
    private void HandleTradeUpdate(HtxTradeUpdate ws, List<Action<string, IEnumerable<ICandle>>> subscribers, string channelKey, Instrument instrument)
    {
        ProcessTickWebsocket(ws, subscribers, channelKey, instrument);
    }

    /// <summary>
    /// A trades subscription: the client, the live callbacks, the channel key and the instrument
    /// whose trades OnTradeUpdate hands on.
    /// </summary>
    private sealed partial class TradeSubscription
    {
        internal HtxClient client;
        internal List<Action<string, IEnumerable<ICandle>>> subscribers;
        internal string channelKey;
        internal Instrument instrument;
    }

    #endregion
}
