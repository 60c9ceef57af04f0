/*
 * Cancels, amends and replaces exchange orders for the Cryptocom client, and opens the user-data
 * connection. CancelOrder and ReplaceOrder both go through CancelOrderInternal, which picks the
 * plain or advanced endpoint and method name from IsAdvancedOrder, signs the parameters and posts
 * them as JSON. ChangeOrder recomputes the order's quantities, builds a ModifyOrderRequest and,
 * for plain orders, re-keys the order in _orderCollection, putting the old key back if a
 * QuasaniaException ends the amend. ConnectUserData replaces the order, position and asset
 * dictionaries before connecting, so orders held before a reconnect are dropped. Connection status
 * events are passed on only when they carry symbol info.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using WebsocketConnectionStatus = Quasania.Core.DataProviders.Common.Enums.WebsocketConnectionStatus;
using Position = Quasania.Core.Market.Position;
using CommonCancelOrderRequest = Quasania.Core.DataProviders.Common.Request.CancelOrderRequest;
using CancelOrderRequest = Quasania.Core.DataProviders.Cryptocom.Models.Request.CancelOrderRequest;
using CryptocomConnectionStatusResponse = Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response.CryptocomConnectionStatusResponse;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomClient : CommonClient
{
    /// <summary>
    /// Requests that are not the common cancel request return without doing anything. The order is
    /// named to the exchange by its Sid, not by its client Guid.
    /// </summary>
    public override async Task CancelOrder(IRequest request)
    {

        try {
            if (request is not CommonCancelOrderRequest cancelOrderRequest)
                return;
            var nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The nonce is the current Unix time in milliseconds. The method name given here is
            // not the one sent, because CancelOrderInternal rebuilds the request with the method
            // that matches the advanced flag and keeps this nonce and these parameters.
            var response = await CancelOrderInternal(new BaseApiRequest<CancelOrderRequest>(1, CryptocomEndpoints.CancelOrderMethodName, nonce, _apiKey,
                new CancelOrderRequest
                {
                    OrderId = cancelOrderRequest.Order.Sid
                }), IsAdvancedOrder(cancelOrderRequest.Order));

            // A code of 0 is success, and any other code is raised with the exchange's own
            // message.
            if (response.Code != 0) {
                throw new QuasaniaException(Resources.SRTradingError, new QuasaniaError
                {
                    Message = response.Message
                });
            }
        }
        catch (QuasaniaException) {
            throw;
        }
    }

    /// <summary>
    /// The order in the request is changed in place (type, quantities and, for plain orders, Guid),
    /// so the caller's object reflects the amend even if it fails.
    /// </summary>
    public override async Task ChangeOrder(IRequest request)
    {
        // Both are declared outside the try so the catch can tell whether re-keying began;
        // originalGuid stays empty except on the plain-order path.
        Order order = null;
        var originalGuid = "";
        try
        {
            if (request is not ChangeOrderRequest changeOrderRequest)
                return;

            order = changeOrderRequest.Order;
            // A stop order whose stop moves across the last price changes type. With last price
            // 100, an old stop of 105 and a new stop of 95 give StopMarket, and an old stop of 95
            // with a new stop of 105 gives StopLimit. A stop equal to the last price, or a move
            // that stays on one side, leaves the type unchanged.
            if ((order.OrderType == OrderType.StopLimit || order.OrderType == OrderType.StopMarket))
            {
                var lastPrice = GetLastPrice(order.Instrument);
                if (order.StopPrice < lastPrice && changeOrderRequest.OldOrder.StopPrice > lastPrice)
                    order.OrderType = OrderType.StopMarket;
                else if (order.StopPrice > lastPrice && changeOrderRequest.OldOrder.StopPrice < lastPrice)
                    order.OrderType = OrderType.StopLimit;
            }
            var request2 = new ModifyOrderRequest();
            // For base-asset quantities the quote amount is quantity times order price, so 2 at 50
            // gives 100. Otherwise Quantity is first recomputed by GetQuoteValue, and the same
            // product follows.
            if (order.QntType == QntType.BaseAsset) {
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            else {
                order.Quantity = GetQuoteValue(order, order.Instrument.Type);
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            // "F8" under the invariant culture gives eight decimals without group separators, and
            // the dot is then turned into a comma. For example, 1234.5 becomes "1234,50000000".
            request2.NewQuantity = $"{order.Quantity.ToString("F8", CultureInfo.InvariantCulture).Replace('.', ',')}";
            // Tag picks the request shape (IsAdvancedOrder); an order without a Tag, as the order
            // window makes it, is a plain one. A plain order is re-keyed under a new client id
            // before the amend is sent, so the collection holds it under the new Guid while the
            // call is in flight.
            if (!IsAdvancedOrder(changeOrderRequest.Order)) {
                request2.OrigClientOrderId = order.Guid;
                var oldGuid = order.Guid;
                request2.OrderId = order.Sid;
                originalGuid = order.Guid;
                order.PrevGuid = order.Guid;
                order.Guid = GetOrderId(order.Instrument);
                request2.ClientOrderId = order.Guid;
                _orderCollection.Remove(oldGuid);
                _orderCollection.Add(order.Guid, order);
                // ToString() with no culture formats in the current culture, unlike the quantity
                // above; the dot is then turned into a comma.
                request2.NewPrice = changeOrderRequest.Order.LimitPrice.ToString().Replace('.', ',');
            }
            else {
                // Advanced orders keep their Guid, and originalGuid stays empty, so the catch does
                // not re-key them.
                request2.ClientOrderId = order.Guid;
                if (changeOrderRequest.Order.OrderType == OrderType.StopLimit)
                {
                    // On this path a StopLimit sends its stop as the reference price with a price
                    // of "0", while a StopMarket sends its limit price as the price and its stop
                    // as the reference price.
                    request2.NewRefPrice = changeOrderRequest.Order.StopPrice.ToString().Replace('.', ',');
                    request2.NewPrice = "0";
                }

                if (changeOrderRequest.Order.OrderType == OrderType.StopMarket)
                {
                    request2.NewPrice = changeOrderRequest.Order.LimitPrice.ToString().Replace('.', ',');
                    request2.NewRefPrice = changeOrderRequest.Order.StopPrice.ToString().Replace('.', ',');
                }
                // A Limit order sends only a new price, and an order of any other type not handled
                // above sends no price.
                if (changeOrderRequest.Order.OrderType == OrderType.Limit)
                    request2.NewPrice = changeOrderRequest.Order.LimitPrice.ToString().Replace('.', ',');
            }
            var response = await AmendOrder(request2, IsAdvancedOrder(order));

            if (response.Code != 0)
            {
                throw new QuasaniaException(Resources.SRTradingError, new QuasaniaError
                {
                    Message = response.Message
                });
            }
        }
        catch (QuasaniaException e) {
            // Undoes the re-key: the entry under the new Guid is removed and the order goes back
            // under PrevGuid, which is then cleared. Exceptions other than QuasaniaException skip
            // this and leave the order under the new Guid.
            if (order != null && !string.IsNullOrEmpty(originalGuid)) {
                _orderCollection.Remove(order.Guid);
                order.Guid = order.PrevGuid;
                order.PrevGuid = "";
                _orderCollection.Add(order.Guid, order);
            }
            // Every QuasaniaException leaves this method rewrapped with only its message kept,
            // including the one raised for a non-zero response code.
            throw new QuasaniaException(Resources.SRTradingError, new QuasaniaError
            {
                Message = e.ErrorDetails.Message
            });
        }
    }

    /// <summary>
    /// The signature covers the parameters, the numeric CancelOrder request type, the chosen method
    /// name and the nonce, so all four must match what is posted. The endpoint's first argument is
    /// passed as default.
    /// </summary>
    private async Task<BaseApiResponse<CancelOrderResponse>> CancelOrderInternal(BaseApiRequest<CancelOrderRequest> request, bool advanced)
    {
        var endpoint = advanced ? CryptocomEndpoints.CancelOrderAdvanced(default, IsTestMode) : CryptocomEndpoints.CancelOrder(default, IsTestMode);
        var method = advanced ? CryptocomEndpoints.CancelOrderAdvancedMethodName : CryptocomEndpoints.CancelOrderMethodName;
        var newRequest = new BaseApiRequest<CancelOrderRequest>(1, method, request.Nonce, _apiKey, request.Params);
        newRequest.Signature = GetSignature(request.Params, ((int) RequestType.CancelOrder).ToString(), method, request.Nonce.ToString());
        var content = new StringContent(JsonConvert.SerializeObject(newRequest), Encoding.UTF8, Constants.JsonMedia);
        return await _apiProcessor.ProcessPostRequest<BaseApiResponse<CancelOrderResponse>>(endpoint, (int) RequestType.CancelOrder, content);
    }

    /// <summary>
    /// Cancels the order by its client Guid and then submits a copy as a new order. The clone is
    /// taken before the cancel, so the copy holds the order's fields as they were when this was
    /// called.
    /// </summary>
    private async Task ReplaceOrder(IRequest request)
    {
        if (request is not ChangeOrderRequest changeOrderRequest)
            return;
        var nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var clientOrderId = changeOrderRequest.Order.Guid;
        var newOrder = (Order) changeOrderRequest.Order.Clone();
        var advanced = IsAdvancedOrder(changeOrderRequest.Order);
        // A refused cancel is raised with the exchange message, so no removal is reported and no
        // copy is placed.
        var response = await CancelOrderInternal(new BaseApiRequest<CancelOrderRequest>(1, CryptocomEndpoints.CancelOrderMethodName, nonce, _apiKey,
            new CancelOrderRequest
            {
                ClientOrderId = clientOrderId
            }), advanced);
        if (response.Code != 0)
        {
            throw new QuasaniaException(Resources.SRTradingError, new QuasaniaError
            {
                Message = response.Message
            });
        }
        // Listeners learn of the removal under the old Guid before the copy is sent, so a failed
        // submit leaves the order reported removed.
        OrderRemoved?.Invoke(this, changeOrderRequest.Order.Guid);
        // The copy gets a random Guid and the Placed state rather than an id from GetOrderId.
        newOrder.Guid = Guid.NewGuid().ToString();
        newOrder.OrderState = OrderState.Placed;
        await SendSubmitOrderQuasania(newOrder, null);
    }

    /// <summary>
    /// Any exception is caught, its text is stored in Message, and false is returned, so callers
    /// learn of failure only through the result. The socket client is created only once and reused
    /// by later connects.
    /// </summary>
    private async Task<bool> ConnectUserData()
    {
        return await Task.Run(async () => {
            bool result;
            try {
                _orderCollection = new Dictionary<string, Order>();
                _positionCollection = new Dictionary<string, Position>();
                _assetCollection = new Dictionary<string, Asset>();
                if (_webSocketClient == null) {
                    var cryptocomWebSocketClient = new DisposableCryptocomWebSocketClient(this);
                    _webSocketClient = cryptocomWebSocketClient;
                }
                // Without an API key the user-data socket and the sign-in of the user-API socket,
                // which creates the orders, are skipped and the connect still reports success.
                if (!string.IsNullOrEmpty(_apiKey)) {
                    await ConnectToUserDataWebSocket();
                    await InitAccount();
                }
                result = true;
            }
            catch (Exception ex) {
                Message = ex.Message;
                result = false;
            }
            return result;
        });
    }

    /// <summary>
    /// The socket id is kept in _userDataSocketId as well as returned.
    /// </summary>
    private async Task<Guid> ConnectToUserDataWebSocket()
    {
        return await Task.Run(async () => {
            return _userDataSocketId = await _webSocketClient.ConnectToUserDataWebSocket(_privateSupportedWebSocketMessages, IsTestMode);
        });
    }

    /// <summary>
    /// Status events without SymbolInfo are dropped. The exchange's market type is mapped by
    /// GetNativeMarketType before the event is raised.
    /// </summary>
    private async void WebSocketOnConnectionStatusMessageReceived(object sender, CryptocomConnectionStatusResponse e)
    {
        if (e != null && (e.SymbolInfo != null))
        {
            WebSocketConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedResponse
            {
                WebsocketConnectionStatus = e.Status,
                Message = e.Message,
                Symbol = e.SymbolInfo.Symbol,
                MarketType = GetNativeMarketType(e.SymbolInfo.MarketType)
            });
        }
    }
}
