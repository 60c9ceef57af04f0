/*
 * Trading operations for the HTX exchange client: replacing an order, connecting, relaying
 * websocket connection status, posting future and trigger orders, and turning spot order pushes
 * into orders. ChangeOrder replaces an order by cancelling it and then submitting a copy with a
 * new id and freshly read leverage. Connect resets the order and position dictionaries and, when
 * an API key is set, maps account ids to their types. It then subscribes to the user-data
 * websockets, initialises the account and optionally switches position mode. ProcessSpotOrder
 * writes into the order dictionary that Connect creates and raises OrderStatusChanged for each
 * order it stores.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Model.Model;
using AccountType = Quasania.Core.Enums.AccountType;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient : CommonClient
{
    /// <inheritdoc />
    public override async Task ChangeOrder(IRequest request)
    {
        try
        {
            // Requests of any other type fall through and the method finishes without doing
            // anything or throwing.
            if (request is ChangeOrderRequest changeOrderRequest)
            {
                var order = changeOrderRequest.Order;
                // The copy, not the cancelled order, is what gets resubmitted; only the copy
                // receives the new id below, so the original keeps its old Guid.
                var backupOrder = CloneHelper.CloneTo(order, new Order());

                #region cancel

                var cancelRequest = new CancelOrderRequest
                {
                    Order = order
                };
                // CancelOrder is awaited, so the cancel request has finished before the
                // replacement is built and sent.
                await CancelOrder(cancelRequest);
                // The removal event uses the old Guid once CancelOrder returns, before the
                // replacement exists.
                OrderRemoved?.Invoke(this, order.Guid);

                #endregion


                #region set leverage and marginMode

                CommonTradingOptions commonTradingOptions = new();
                // The leverage is cast to int, so a fractional value such as 2.5 becomes 2.
                commonTradingOptions.Leverage = (int)await GetLeverage(order.Instrument);

                if (changeOrderRequest.Order.IsMargin)
                    commonTradingOptions.Margin = true;
                commonTradingOptions.TimeInForce = changeOrderRequest.Order.TimeInForce;
                // A fresh id is needed because the cancelled order's Guid has already been
                // reported as removed.
                backupOrder.Guid = GetOrderId(order.Instrument);
                GetOrderDetails(order.Guid);
                // The wait before resubmitting is 200 ms in total, or 300 ms for margin orders.
                await Task.Delay(200);

                if (order.IsMargin)
                    await Task.Delay(100);
         
                #endregion

                #region create

                await SubmitOrder(backupOrder, commonTradingOptions);

                #endregion
            }
        }
        catch (Exception e)
        {
            // The original exception is kept as the inner exception, and its message is appended
            // after the prefix.
            throw new Exception("Htx ChangeOrder() error: " + e.Message, e);
        }
    }

    /// <inheritdoc />
    public override async Task<bool> Connect(IRequest request)
    {
        try
        {
            // New dictionaries on every connect drop orders and positions tracked in an earlier
            // session.
            _orderCollection = new Dictionary<string, Order>();
            _positionCollection = new Dictionary<string, Position>();

            // The websocket client is created once and reused by later connects.
            if (_webSocketClient == null)
                _webSocketClient = new DisposableHtxWebSocketClient(this);

            // Without an API key, only the collections and the websocket client are set up, and
            // the method still returns true.
            if (!string.IsNullOrEmpty(_apiKey))
            {
                var accounts = await GetAccounts();
                _accountMappings.Clear();

                if (accounts?.Data != null)
                {
                    foreach (var account in accounts.Data)
                    {
                        // Types are trimmed and lower-cased; accounts with no type are skipped,
                        // and a repeated id keeps the last type seen.
                        var accountType = account.Type?.Trim().ToLowerInvariant();
                        if (!string.IsNullOrEmpty(accountType))
                            _accountMappings[account.Id] = accountType;
                    }
                }

                // The user-data subscription is made before InitAccount runs, and the position
                // mode is switched last.
                await SubscribeToUserData();
                await InitAccount();

                if (_switchPositionMode)
                    await SetPositionMode();
            }

            return true;
        }
        catch (Exception e)
        {
            // Failures are reported through Message and a false result rather than thrown to the
            // caller.
            Message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// The handler set is built only on the first call and is reused, so a reconnect subscribes
    /// with the same handlers; the returned Guid comes from the websocket client.
    /// </summary>
    private async Task<Guid> SubscribeToUserData()
    {
        if (_userDataMessages == null)
        {
            _userDataMessages = new UserDataWebSocketMessages();
            _userDataMessages.PositionMessageHandler = new WebSocketMessageHandler<BaseCollectionResponse<HtxPositionUpdate>>(BindPosition);
            _userDataMessages.FutureAccountMessageHandler = new WebSocketMessageHandler<BaseCollectionResponse<HtxFutureAccountUpdate>>(_htxMessages_FutureAccountMessageHandler);
            _userDataMessages.FutureOrderMessageHandler = new WebSocketMessageHandler<HtxFutureOrderUpdate>(ProcessFutureOrderUpdate);
            _userDataMessages.FutureTriggerOrderMessageHandler = new WebSocketMessageHandler<BaseCollectionResponse<HtxFutureTriggerOrderUpdate>>(ProcessFutureTriggerOrderUpdate);
            _userDataMessages.SpotOrderMessageHandler = new WebSocketMessageHandler<BaseApiResponse<HtxSpotOrderUpdate>>(ListenPrivateSpotOrderChannel);
            _userDataMessages.SpotAccountMessageHandler = new WebSocketMessageHandler<HtxSpotAccountUpdate>(_htxMessages_SpotAccountMessageHandler);
            _userDataMessages.ConnectionStatusHandler = new WebSocketMessageHandler<HtxConnectionStatusResponse>(ConnectionStatusMessageHandler);
        }

        // The flag is set before the connection attempt, so it is already true even if that call
        // throws.
        _subscribedToBalanceAndPositionWebsocket = true;
        return _webSocketClient.ConnectToUserDataWebSockets(_userDataMessages);
    }

    /// <summary>
    /// This handler is async void, so callers cannot await it. It raises the event only when both
    /// the response and its symbol information are present.
    /// </summary>
    public async void ConnectionStatusMessageHandler(HtxConnectionStatusResponse connectionStatus)
    {
        if (connectionStatus != null && connectionStatus.SymbolInfo != null)
        {
            WebSocketConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedResponse
            {
                WebsocketConnectionStatus = connectionStatus.Status,
                Message = connectionStatus.Message,
                Symbol = connectionStatus.SymbolInfo.Symbol,
                MarketType = GetNativeMarketType(connectionStatus.SymbolInfo.MarketType)
            });
        }
    }

    #region temp

   
    /// <summary>
    /// The request is serialised with Newtonsoft.Json and posted as UTF-8 JSON, and the parsed
    /// response is returned without any status check.
    /// </summary>
    private async Task<HtxOrderResponse> CreateFutureOrder(HtxCreateOrderRequest request)
    {
        var endpoint = HtxEndpoints.Trade.CreateFutureOrder();
        string payload = JsonConvert.SerializeObject(request);
        var response = await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(endpoint,
            content: new StringContent(payload, Encoding.UTF8, Constants.JsonMedia));

        return response;
    }

    /// <summary>
    /// Create Future trigger order
    /// </summary>
    /// <param name="request"></param>
    /// <returns>Order. Which doesn't mean that the order is successfully placed, it simply means the request endpoint have no error.</returns>
    /// <exception cref="Exception"></exception>
    private async Task<HtxOrderResponse> CreateFutureTriggerOrder(HtxCreateOrderRequest request)
    {
        // This builds the same JSON POST as CreateFutureOrder but sends it to the trigger-order
        // endpoint.
        var endpoint = HtxEndpoints.Trade.CreateFutureTriggerOrder();
        string payload = JsonConvert.SerializeObject(request);
        var response = await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(endpoint,
            content: new StringContent(payload, Encoding.UTF8, "application/json"));

        return response;
    }

    private async Task ProcessSpotOrder(HtxSpotOrder spotOrder, bool isMargin)
    {
        // Updates whose source is the REST API are ignored, so only websocket pushes produce
        // orders here.
        if (spotOrder.Source == Api) // Rest Api response
            return;

        Order futureOrder = new Order();
        futureOrder.AccountType = AccountType.Spot;
        futureOrder.OrderState = GetOrderState(spotOrder);
        futureOrder.OrderAction = ConvertSide(spotOrder.Type);
        futureOrder.Guid = spotOrder.ClientOrderId;
        futureOrder.IsMargin = isMargin;

        // The client order id is the dictionary key and the order Guid, so updates without one are
        // dropped.
        if (string.IsNullOrEmpty(spotOrder.ClientOrderId))
            return;

        var instrument =
            await GetNativeInstrument(spotOrder.Symbol, Constants.SPOT);

        // An unknown symbol is looked up first and then created; if both steps return null, the
        // update is logged and discarded.
        if (instrument == null)
            instrument =
                await TryCreateInstrument(spotOrder.Symbol, Constants.SPOT);

        futureOrder.Instrument = instrument;

        if (futureOrder.Instrument == null)
        {
            // CommonClient not know about this instrument till now
            LogController.Print("Htx: cannot create instrument for " + spotOrder.Symbol, true);
            return;
        }

        futureOrder.Sid = spotOrder.OrderId.ToString();
        // CreatedAt is in Unix milliseconds; DateTimeOffset.DateTime gives the UTC clock time with
        // Kind set to Unspecified.
        futureOrder.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(spotOrder.CreatedAt).DateTime;

        var timeInForce = GetTimeInForce(spotOrder.Type);
        futureOrder.TimeInForce = timeInForce;

        // The order type is chosen from the prefix of the side/type string. Market orders get no
        // price or quantity here, and any other prefix leaves the type at its default.
        if (spotOrder.Type.StartsWith(BuyMarket) || spotOrder.Type.StartsWith(SellMarket))
            futureOrder.OrderType = Quasania.Core.Enums.OrderType.Market;
        else if (spotOrder.Type.StartsWith(BuyLimit) || spotOrder.Type.StartsWith(SellLimit))
        {
            futureOrder.OrderType = Quasania.Core.Enums.OrderType.Limit;
            futureOrder.LimitPrice = (double)spotOrder.Price;
            futureOrder.Quantity = (double)spotOrder.Amount;
            // The quote quantity is computed in decimal before the cast; for example, an amount of
            // 0.5 at a price of 40000 gives 20000.
            futureOrder.QuoteQuantity = (double)(spotOrder.Amount * spotOrder.Price);
        }

        // A second update for the same client order id replaces the existing entry.
        _orderCollection[futureOrder.Guid] = futureOrder;

        OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse
        {
            Order = futureOrder
        });
    }

    #endregion
}
