/*
 * Connects a Kucoin client to the user's private data and changes existing orders and leverage.
 * ConnectToUserData resets the order and position collections, maps sub-account ids to keys, loads
 * account state and then opens the private websocket, whose handlers feed order, stop order,
 * position and wallet updates back into the client. AmendLeverage posts through
 * ChangeFutureLeverage, and AmendOrder either edits a futures order in place or cancels it and
 * submits a copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Model.Model;
namespace Quasania.Core.DataProviders.Kucoin {
  public partial class KucoinClient : CommonClient {
    /// <summary>
    /// Returns true without loading accounts or opening a socket when no API key is set. Any
    /// failure is turned into Message and a false result instead of an exception. The websocket
    /// client is created only once and reused on later calls.
    /// </summary>
    public async Task<bool> ConnectToUserData() {
      try { _orderCollection = new Dictionary<string, Order>();
        _positionCollection = new Dictionary<string, Position>();
        _webSocketClient ??= new DisposableKucoinWebSocketClient(this);
        if (!string.IsNullOrEmpty(_apiKey)) { BaseCollectionResponse<AccountsResponse> accounts = await GetAccounts();
          // The map is cleared before refilling, so sub-accounts missing from the new response do
          // not stay behind.
          _subAccountsById.Clear();
          if (accounts?.Data != null) {
            foreach (AccountsResponse account in accounts.Data) { string key = $"{account.Type}{n.gtx(11801)}{account.Currency}";
              if (!string.IsNullOrEmpty(key)) { _subAccountsById[account.Id] = key; } } }
          // Positions, balances and orders are read before the private stream updates them.
          await InitAccount();
          await ConnectToUserDataWebSocket(); } return true; } catch (Common.QuasaniaException e) { Message = e.Message + n.gtx(11807) + e.ErrorDetails.Message + n.gtx(11805); return false; } catch (Exception e) { Message = e.Message; return false; } }
    /// <summary>
    /// Handlers are built on the first call only and kept for reconnects. Separate private tokens
    /// are fetched for futures and spot and both go to one connection, whose Guid is stored and
    /// returned.
    /// </summary>
    private async Task<Guid> ConnectToUserDataWebSocket() {
      if (_userSocketMessages == null) {
        _userSocketMessages = new UserDataWebSocketMessages(); _userSocketMessages.OrdersMessageHandler = new WebSocketMessageHandler<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>>(OnOrderResponse);
        _userSocketMessages.StopOrdersMessageHandler = new WebSocketMessageHandler<KucoinPrivateWebsocketResponse<StopOrderResponse>>(UpdateOrder);
        _userSocketMessages.PositionMessageHandler = new WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinPositionResponse>>(UpdatePosition);
        _userSocketMessages.WalletFutureMessageHandler = new WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>>(KucoinWebSocketWalletFutureHandler);
        _userSocketMessages.WalletSpotMessageHandler = new WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>>(KucoinWebSocketWalletSpotHandler); } BulletPrivateResponse resultFutures = await _apiProcessor.ProcessPostRequest<BulletPrivateResponse>(KucoinEndpoints.WebSocket.GetPrivateToken(KucoinMarketType.Futures), o.gtx(73), null, null); string tokenFutures = resultFutures.Data.Token; BulletPrivateResponse resultSpot = await _apiProcessor.ProcessPostRequest<BulletPrivateResponse>(KucoinEndpoints.WebSocket.GetPrivateToken(KucoinMarketType.Spot), o.gtx(73), null, null); string token = resultSpot.Data.Token; _dataWebSocketConnection = await _webSocketClient.ConnectToUserDataWebSocket(_userSocketMessages, KucoinMarketType.Futures, token, tokenFutures, IsTestMode); return _dataWebSocketConnection; }
    /// <summary>
    /// The request is sent as a UTF-8 JSON body; the raw response is returned unchecked.
    /// </summary>
    public async Task<BaseApiResponse<object>> ChangeFutureLeverage(KucoinChangeLeverageRequest kucoinChangeLeverageRequest) { EndpointData endpoint = KucoinEndpoints.Account.ChangeFutureLeverage(); StringContent content = new StringContent(JsonConvert.SerializeObject(kucoinChangeLeverageRequest), Encoding.UTF8, n.gtx(11845)); BaseApiResponse<object> result = await _apiProcessor.ProcessPostRequest<BaseApiResponse<object>>(endpoint, o.gtx(73), content, null); return result; }
    /// <summary>
    /// The leverage is truncated by the cast, so 7.9 becomes 7. Exceptions are swallowed and, like
    /// any other response code, give false.
    /// </summary>
    public async Task<bool> AmendLeverage(Instrument instrument, double value) { try { KucoinChangeLeverageRequest request = new() { Symbol = instrument.Symbol, Leverage = (int)value, Mode = n.gtx(11860) }; BaseApiResponse<object> result = await ChangeFutureLeverage(request); if (result != null && result.Code == o.gtx(101)) { return true; } } catch { } return false; }
    /// <summary>
    /// Only non-margin futures Limit and StopLimit orders are edited in place. Every other order is
    /// cancelled, then a copy with a new Guid and RealId 0 is requested again with the instrument's
    /// current leverage, after OrderRemoved is raised for the old Guid. Requests that are not
    /// ChangeOrderRequest are ignored. A KucoinException is rethrown as a plain Exception carrying
    /// its details.
    /// </summary>
    public async Task AmendOrder(IRequest orderRequest) { try { CommonTradingOptions options = new CommonTradingOptions(); ChangeOrderRequest request = orderRequest as ChangeOrderRequest; if (request != null) { KucoinMarketType marketType = request.Order.Instrument.Type == n.gtx(11815) ? KucoinMarketType.Futures : KucoinMarketType.Spot; if (!request.Order.IsMargin && marketType == KucoinMarketType.Futures && (request.Order.OrderType == OrderType.Limit || request.Order.OrderType == OrderType.StopLimit)) { ModifyOrderRequest modifyOrder = new ModifyOrderRequest { Symbol = request.Order.Instrument.Symbol, OrderId = request.Order.Sid, }; if (request.Order.QntType == QntType.Quantity) { modifyOrder.NewSize = request.Order.Quantity.ToString(CultureInfo.InvariantCulture);
              // The quote quantity follows the new size and order price, e.g. 3 units at 100 give
              // 300.
              request.Order.QuoteQuantity = request.Order.Quantity * GetOrderPrice(request.Order); } else { modifyOrder.NewSize = GetQuoteValue(request.Order, request.Order.Instrument.Type).ToString(CultureInfo.InvariantCulture);
              // Quantity is parsed back from the same string sent as NewSize, so the stored
              // quantity matches what the exchange receives.
              request.Order.Quantity = double.Parse(modifyOrder.NewSize, CultureInfo.InvariantCulture);
              // Only Limit orders get NewPrice. On success the tracked order takes the new order
              // id and OrderStatusChanged is raised; an order missing from the collection raises
              // nothing.
              request.Order.QuoteQuantity = request.Order.Quantity * GetOrderPrice(request.Order); } if (request.Order.OrderType == OrderType.Limit) { modifyOrder.NewPrice = request.Order.LimitPrice.ToString(CultureInfo.InvariantCulture); } BaseApiResponse<OrderResponse> editOrderResult = await ModifyOrderPrice(modifyOrder); if (editOrderResult.Code == o.gtx(101) && _orderCollection.ContainsKey(request.Order.Guid)) { Order order = _orderCollection[request.Order.Guid]; order.Sid = editOrderResult.Data.NewOrderId; OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order }); } } else { Order myOrder = CloneHelper.CloneTo(request.Order, new Order()); CancelOrder(new Models.CancelOrderRequest { OrderId = myOrder.Sid, Symbol = myOrder.Instrument.Symbol, MarketType = marketType, OrderType = myOrder.OrderType, IsMargin = myOrder.IsMargin }); options.Leverage = (int)await GetLeverage(myOrder.Instrument); options.Margin = request.Order.IsMargin; options.TimeInForce = request.Order.TimeInForce; OrderRemoved?.Invoke(this, request.Order.Guid); myOrder.Guid = GetOrderId(request.Order.Instrument); myOrder.RealId = 0; await RequestOrderAsync(options, myOrder); } }
      } catch (KucoinException e) { throw new Exception(e.Message + Environment.NewLine + e.ErrorDetails?.ToString()); } }
  }
}
