/*
 * Prepares the OKX client's private session and amends orders already placed on the exchange.
 * Login clears the cached order and position dictionaries and creates the websocket client once.
 * When an API key is set, it opens the orders, account and algo-order user-data sockets and then
 * sets the position mode. SendOrderAsync turns a ChangeOrderRequest into an OKX amend request,
 * converts futures quantities to whole multiples of the minimum lot, and sends stop-type orders to
 * the algo amend call and all other orders to the regular one. SetLeverage posts a cross-margin
 * leverage change and reports success as a bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.Response.Error;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;
using Quasania.Core.DataProviders.Okx.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;
using OrderType = Quasania.Core.Enums.OrderType;
using StringContent = System.Net.Http.StringContent;

namespace Quasania.Core.DataProviders.Okx
{
    public partial class OkxClient : CommonClient
    {
        #region Account Management

        public async Task<bool> Login()
        {
            try
            {
                // Each login starts with empty caches, so orders and positions tracked before are
                // dropped.
                _orderCollection = new Dictionary<string, Order>();
                _positionCollection = new Dictionary<string, Position>();

                // The websocket client is created only on the first login and reused after that.
                _webSocketClient ??= new DisposableOkxWebSocketClient(this);

                // Without an API key no private sockets are opened and the position mode is not
                // set, yet Login still returns true.
                if (!string.IsNullOrEmpty(_apiKey))
                {
                    // The orders socket's id is kept for Disconnect.
                    _connectionId = (await ConnectToUserDataWebsockets())[0];
                    // This runs after the sockets are open, so if it throws, Login returns false
                    // while those sockets stay connected.
                    await SetPositionModeAsync();
                }

                return true;
            }
            catch (QuasaniaException e)
            {
                // A QuasaniaException's text becomes "message(details)" so the exchange's detail
                // text is kept.
                Message = string.Concat(e.Message, "(", e.ErrorDetails.Message, ")");

                return false;
            }
            catch (Exception e)
            {
                // Any other exception keeps only its own message.
                Message = e.Message;

                return false;
            }
        }

        #endregion

        #region Websockets

        private async Task<List<Guid>> ConnectToUserDataWebsockets()
        {
            var resultList = new List<Guid>();
            // The instrument type the private channels are subscribed for: all of them.
            var requestUriString = "ANY";

            var wm = new UserDataWebSocketMessages()
            {
                OrdersMessageHandler = new WebSocketMessageHandler<OkxOrderResponse>(OkxMessage_OrderProcess),
                AccountMessageHandler = new WebSocketMessageHandler<OkxAccountResponse>(AccountMessageHandler),
                PositionMessageHandler = new WebSocketMessageHandler<OkxPositionWebsocketResponse>(OkxMessage_PositionProcess)
            };

            // The orders and account sockets share the same handler set.
            var wsGuid = _webSocketClient.ConnectToOrdersDataWebSocket(wm, requestUriString);

            resultList.Add(wsGuid);

            wsGuid = _webSocketClient.ConnectToAccountDataWebSocket(wm, requestUriString);

            resultList.Add(wsGuid);

            // The algo stream only needs the order handler, so algo order updates go through the
            // same OkxMessage_OrderProcess path as regular orders.
            var wmAlgo = new UserDataWebSocketMessages()
            {
                OrdersMessageHandler = new WebSocketMessageHandler<OkxOrderResponse>(OkxMessage_OrderProcess)
            };

            wsGuid = _webSocketClient.ConnectToAlgoOrderWebSocket(wmAlgo, requestUriString);
            resultList.Add(wsGuid);

            // The returned list is ordered orders, account, algo, which is why Login takes index
            // 0. The algo socket's id is also stored on its own.
            _algoOrderGuid = wsGuid;

            return resultList;
        }

        #endregion

        #region Order

        public async Task SendOrderAsync(IRequest request)
        {
            try
            {
                // Any request that is not a ChangeOrderRequest is ignored without error.
                var changeOrderRequest = request as ChangeOrderRequest;

                if (changeOrderRequest != null)
                {
                    Order order = changeOrderRequest.Order;

                    var okxRequest = new OkxOrderOperationRequest();
                    okxRequest.InstrumentId = order.Instrument.Symbol;
                    okxRequest.Side = order.OrderAction.ToString().ToLower();
                    // COIN_M_FUTURES accounts trade in cross margin, and every other account type
                    // is sent as cash.
                    okxRequest.TradeMode = order.AccountType == AccountType.COIN_M_FUTURES ? "cross" : "cash";
                    okxRequest.PositionSide = order.HistoricalOrderDirection.ToString().ToLower();
                    okxRequest.NewSize = order.Quantity;

                    if (order.Instrument.Type == InstrumentType.Futures)
                    {
                        // The instrument's ProviderData holds an XML-serialized OkxInstrument, and
                        // its CtVal is the value of one contract.
                        var serializer = new XmlSerializer(typeof(OkxInstrument));
                        using var stringReader = new StringReader(order.Instrument.ProviderData);
                        var instr = (OkxInstrument)serializer.Deserialize(stringReader);
                        var fctSize = instr.CtVal;

                        var min = order.Instrument.MinLotSize.GetValueOrDefault();
                        var size = (decimal)order.Quantity / (decimal)fctSize;
                        // The quantity becomes a contract count rounded down to a multiple of the
                        // minimum lot. For example, quantity 0.0257 with CtVal 0.01 gives 2.57
                        // contracts, and with a minimum lot of 1 the size sent is 2.
                        okxRequest.NewSize = (double)(Math.Floor(size / (decimal)min) * (decimal)min);
                    }

                    // Stop market, stop limit and trailing stop orders are amended through the algo
                    // endpoint and identified by algo ids, as they are submitted and cancelled.
                    // Every other type uses the regular order ids and order type.
                    var bIsAlgoOrder = order.OrderType == OrderType.StopMarket || order.OrderType == OrderType.StopLimit || order.OrderType == OrderType.TrailingStopMarket;

                    if (bIsAlgoOrder)
                    {
                        okxRequest.AlgoId = order.Sid;
                        okxRequest.AlgoClientOrderId = order.Guid;
                    }
                    else
                    {
                        okxRequest.OrderId = order.Sid;
                        okxRequest.ClientOrderId = order.Guid;
                        // Only regular orders carry an order type, because the algo amend
                        // identifies the order by its algo ids alone.
                        okxRequest.OrderType = GetOkxOrderType(order.OrderType);
                    }

                    switch (order.OrderType)
                    {
                        case OrderType.Limit:
                            // Commas are replaced so that cultures with a comma decimal separator
                            // still send a dot, as in "1,5" becoming "1.5".
                            okxRequest.NewPrice = order.LimitPrice.ToString().Replace(',', '.');
                            break;
                        case OrderType.StopMarket:
                            okxRequest.NewTriggerPrice = order.StopPrice.ToString().Replace(',', '.');
                            // A stop market order has no limit price, so "-1" is sent as the order
                            // price.
                            okxRequest.NewOrderPrice = "-1";

                            // For a SWAP sell, the size becomes quantity times stop price and
                            // overrides any size set above. For example, 2 at a stop of 30000
                            // sends 60000.
                            if (order.Instrument.Type == "SWAP" && order.OrderAction == OrderAction.SELL)
                            {
                                okxRequest.NewSize = order.Quantity * order.StopPrice;
                            }

                            break;
                        case OrderType.StopLimit:
                            okxRequest.NewTriggerPrice = order.StopPrice.ToString().Replace(',', '.');
                            okxRequest.NewOrderPrice = order.LimitPrice.ToString().Replace(',', '.');
                            break;
                    }

                    // The amend is routed with the same flag that chose the algo or regular ids
                    // above.
                    if (bIsAlgoOrder)
                    {
                        await AmendAlgoOrder(okxRequest);
                    }
                    else
                    {
                        await AmendOrder(okxRequest);
                    }
                }
            }
            catch (OkxException e)
            {
                // An OkxException is rethrown as a plain Exception with its details on a new line,
                // while other exceptions pass up unchanged.
                throw new Exception(e.Message + Environment.NewLine + e.ErrorDetails);
            }
        }

        /// <summary>
        /// Returns true only when a response arrives with code 0. Every exception, including a
        /// failed request, yields false.
        /// </summary>
        public async Task<bool> SetLeverage(Instrument instr, double lev)
        {
            var request = new OkxChangeLeverageRequest()
            {
                InstId = instr.Symbol,
                Lever = lev.ToString(),
                MarginMode = "cross"
            };

            try
            {
                var result = await ChangeFutureLeverage(request);
                return result != null && result.Code == 0;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        #endregion

        #region Boiler Plate

        private async Task<BaseCollectionResponse<OkxRestOrderList>> GetHistoryAlgoOrders()
        {
            // Only live orders of the conditional type, the type stop orders are created as, are
            // requested.
            var result = await _apiProcessor
                .ProcessGetRequest<BaseCollectionResponse<OkxRestOrderList>>(new(new Uri(OkxEndpoints.Account.GetAlgoOrderList().Uri + "?ordType=conditional&state=live"),
                    EndpointSecurityType.Private, false));

            return result;
        }


        private async Task<BaseCollectionResponse<OkxLeverageInfo>> ChangeFutureLeverage(OkxChangeLeverageRequest request)
        {
            // Null properties are left out of the JSON, so request fields that were never set are
            // not sent.
            var jsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore };
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request, jsonSerializerSettings), Encoding.UTF8, "application/json");

            // The response is returned unchecked, and SetLeverage is the one that tests its code.
            var result = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxLeverageInfo>>(OkxEndpoints.Account.SetLeverage(), content: content);
            return result;
        }

        #endregion
    }
}
