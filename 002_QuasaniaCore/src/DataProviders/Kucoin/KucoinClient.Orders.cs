/*
 * Turns order payloads from the exchange (spot, margin open orders and futures) into the common
 * Order model, and wraps the REST calls that create orders and fetch accounts and futures orders.
 * Each Update method first resolves the instrument with GetNativeInstrument, falling back to
 * TryCreateInstrument. It then parses the string prices with the invariant culture and derives
 * quantity and quote quantity from the order type and side. Last, it stores the order in
 * _orderCollection under its client order id and then raises OrderStatusChanged. The REST methods
 * hand requests to _apiProcessor and return its response unchanged.
 */
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Kucoin
{
    public partial class KucoinClient : CommonClient
    {
        #region Private Method

        /// <summary>
        /// Maps an OrderSpot to an Order; state and action come from the payload before any check.
        /// The method stops without storing or raising anything when the client order id is empty
        /// or no instrument can be resolved.
        /// </summary>
        private async Task UpdateOrderAsyncSpot(OrderSpot kuOrder)
        {
            Order newOrder = new Order();
            newOrder.OrderState = GetOrderState(kuOrder);
            newOrder.OrderAction = GetOrderAction(kuOrder.Side);
            newOrder.AccountType = AccountType.CommodityFutures;

            newOrder.Guid = kuOrder.ClientOrderId;
            // The client order id becomes the collection key, so orders without one are dropped
            // before any instrument lookup.
            if (string.IsNullOrEmpty(newOrder.Guid))
            {
                return;
            }

            // A known instrument is preferred; TryCreateInstrument is tried only when the lookup
            // returns null, and both use the spot market.
            newOrder.Instrument = await GetNativeInstrument(kuOrder.Symbol, Constants.SPOT);

            if (newOrder.Instrument == null)
            {
                newOrder.Instrument = await TryCreateInstrument(kuOrder.Symbol, Constants.SPOT);
            }

            if (newOrder.Instrument == null)
            {
                // Logging is the only trace of this case; the order is neither stored nor
                // announced.
                LogController.Print($"UpdateOrderAsyncSpot()-related CreateOrder instrument of {kuOrder.Symbol} is not found", true);
                return;
            }

            newOrder.Sid = kuOrder.Id;
            // CreatedAt is Unix milliseconds; DateTimeOffset gives offset zero, so the DateTime
            // holds UTC clock time with an unspecified Kind.
            newOrder.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(kuOrder.CreatedAt).DateTime;
            newOrder.Quantity = kuOrder.Size;
            double price = 0d;
            double stopPrice = 0d;
            // Prices arrive as strings and are parsed with the invariant culture, so a dot is the
            // decimal separator. A missing or unparsable value leaves 0, because TryParse writes 0
            // on failure.
            if (!string.IsNullOrEmpty(kuOrder.Price))
            {
                double.TryParse(kuOrder.Price, NumberStyles.Any, CultureInfo.InvariantCulture, out price);
            }

            if (!string.IsNullOrEmpty(kuOrder.StopPrice))
            {
                double.TryParse(kuOrder.StopPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out stopPrice);
            }

            // For a limit order the quote quantity is size times limit price; for example, size 2
            // at price 1.5 gives 3.
            if (kuOrder.Type == KucoinOrderType.Limit)
            {
                newOrder.OrderType = OrderType.Limit;
                newOrder.LimitPrice = price;
                newOrder.StopPrice = stopPrice;
                newOrder.QuoteQuantity = newOrder.Quantity * price;
            }

            if (kuOrder.Type == KucoinOrderType.Market)
            {
                newOrder.OrderType = OrderType.Market;
                newOrder.StopPrice = stopPrice;
                // This first quote quantity is a default; both side branches below overwrite it.
                newOrder.QuoteQuantity = newOrder.Quantity * stopPrice;

                if (kuOrder.Side == KucoinOrderSide.Buy)
                {
                    newOrder.QuoteQuantity = kuOrder.Funds;

                    // The scale is the number of decimal places of MinLotSize: in decimal.GetBits,
                    // element 3 holds the flags, and byte 2 of those flags is the scale. For
                    // example, lot 0.001 gives scale 3, so funds 10 at stop price 3 give
                    // 3.333…×1000 = 3333.33, floored to 3333, then divided back to 3.333.
                    int scale = BitConverter.GetBytes(decimal.GetBits((decimal)newOrder.Instrument.MinLotSize.Value)[3])[2];
                    // Market buys report spent funds rather than size, so quantity is derived from
                    // funds over stop price and floored to the lot precision so it never rounds up
                    // past what the funds cover. A zero stop price keeps the reported size.
                    newOrder.Quantity = stopPrice > 0 ? Math.Floor((kuOrder.Funds / stopPrice) * Math.Pow(10, scale)) / Math.Pow(10, scale) : kuOrder.Size;
                }
                else
                {
                    // Sells keep the reported size; with no stop price the quote quantity is 0.
                    newOrder.Quantity = kuOrder.Size;
                    newOrder.QuoteQuantity = newOrder.Quantity * stopPrice;
                }
            }

            // Only the exact string "MARGIN_TRADE" marks the order as margin.
            if (kuOrder.TradeType == "MARGIN_TRADE")
            {
                newOrder.IsMargin = true;
            }

            // Storing comes before the event, so the order is already in the collection when
            // handlers run.
            _orderCollection.Add(newOrder.Guid, newOrder);

            var eventArgs = new OrderStatusChangedResponse()
            {
                Order = newOrder
            };
            OrderStatusChanged(this, eventArgs);
        }

        /// <summary>
        /// Same flow as the spot variant, but built from OpenOrderResponseSpot. Here size is also a
        /// string, and the instrument is still looked up in the spot market.
        /// </summary>
        private async Task UpdateOrderAsyncMargin(OpenOrderResponseSpot kuOrder)
        {
            Order newOrder = new Order();
            newOrder.AccountType = AccountType.CommodityFutures;
            newOrder.OrderState = GetOrderState(kuOrder);
            newOrder.OrderAction = GetOrderAction(kuOrder.Side);

            newOrder.Guid = kuOrder.ClientOrderId;
            if (string.IsNullOrEmpty(newOrder.Guid))
            {
                return;
            }

            newOrder.Instrument = await GetNativeInstrument(kuOrder.Symbol, Constants.SPOT);

            if (newOrder.Instrument == null)
            {
                newOrder.Instrument = await TryCreateInstrument(kuOrder.Symbol, Constants.SPOT);
            }

            if (newOrder.Instrument == null)
            {
                LogController.Print($"UpdateOrderAsyncMargin()-related CreateOrder instrument of {kuOrder.Symbol} is not found", true);
                return;
            }

            double size = 0;
            if (!string.IsNullOrEmpty(kuOrder.Size))
            {
                // An empty, missing or unparsable size gives quantity 0.
                double.TryParse(kuOrder.Size, NumberStyles.Any, CultureInfo.InvariantCulture, out size);
            }
            newOrder.Sid = kuOrder.Id;
            newOrder.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(kuOrder.CreatedAt).DateTime;
            double price = 0d;
            // Quantity is taken from the parsed size; orders without a price keep a zero quote
            // quantity.
            newOrder.Quantity = size;

            // There is no emptiness check here; TryParse returns false for null, which leaves
            // price at 0.
            double.TryParse(kuOrder.Price, NumberStyles.Any, CultureInfo.InvariantCulture, out price);

            if (kuOrder.Type == KucoinOrderType.Limit)
            {
                newOrder.OrderType = OrderType.Limit;
                // LimitPrice and QuoteQuantity are set only when a price string is present;
                // otherwise they keep their defaults.
                if (kuOrder.Price != null)
                {
                    newOrder.OrderType = OrderType.Limit;
                    newOrder.LimitPrice = price;
                    newOrder.QuoteQuantity = newOrder.Quantity * price;
                }
            }

            if (kuOrder.Type == KucoinOrderType.Market)
            {
                newOrder.OrderType = OrderType.Market;

                // For market orders the payload price is stored as StopPrice, and the quote
                // quantity is quantity times that price.
                if (kuOrder.Price != null)
                {
                    newOrder.OrderType = OrderType.Market;
                    newOrder.StopPrice = price;
                    newOrder.QuoteQuantity = newOrder.Quantity * price;
                }
            }

            if (kuOrder.TradeType == "MARGIN_TRADE")
            {
                newOrder.IsMargin = true;
            }

            _orderCollection.Add(newOrder.Guid, newOrder);

            var eventArgs = new OrderStatusChangedResponse()
            {
                Order = newOrder
            };
            OrderStatusChanged(this, eventArgs);
        }

        /// <summary>
        /// Maps a futures order to an Order, with instruments taken from the futures market.
        /// isMargin decides whether every order type scales contract size by the instrument
        /// multiplier.
        /// </summary>
        private async Task UpdateOrderAsyncFuture(OrderFuture kuOrder, bool isMargin)
        {
            Order newOrder = new Order();
            newOrder.OrderState = GetOrderState(kuOrder);
            newOrder.OrderAction = GetOrderAction(kuOrder.Side);
            newOrder.AccountType = AccountType.CommodityFutures;

            // Unlike the spot and margin variants, the client order id is not checked for
            // emptiness before being used as the key.
            newOrder.Guid = kuOrder.ClientOrderId;

            newOrder.Instrument = await GetNativeInstrument(kuOrder.Symbol, Constants.FUTURE);
            if (newOrder.Instrument == null)
            {
                newOrder.Instrument = await TryCreateInstrument(kuOrder.Symbol, Constants.FUTURE);
            }

            if (newOrder.Instrument == null)
            {
                LogController.Print($"UpdateOrderAsyncFuture()-related CreateOrder instrument of {kuOrder.Symbol} is not found", true);
                return;
            }

            newOrder.Sid = kuOrder.Id;
            newOrder.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(kuOrder.CreatedAt).DateTime;

            double price = 0d;
            double stopPrice = 0d;
            if (!string.IsNullOrEmpty(kuOrder.Price))
            {
                double.TryParse(kuOrder.Price, NumberStyles.Any, CultureInfo.InvariantCulture, out price);
            }
            if (!string.IsNullOrEmpty(kuOrder.StopPrice))
            {
                double.TryParse(kuOrder.StopPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out stopPrice);
            }

            if (isMargin)
            {
                // Margin futures quantity is contracts times multiplier; for example, 5 contracts
                // with multiplier 0.01 give 0.05. A missing multiplier turns the quantity into 0.
                newOrder.Quantity = (double)kuOrder.Size * newOrder.Instrument.Multiplier.GetValueOrDefault();

                if (kuOrder.Type == KucoinOrderType.Limit)
                {
                    newOrder.OrderType = OrderType.Limit;
                    newOrder.LimitPrice = price;
                    newOrder.StopPrice = stopPrice;
                }

                if (kuOrder.Type == KucoinOrderType.Market)
                {
                    newOrder.OrderType = OrderType.Market;
                    newOrder.StopPrice = stopPrice;
                }
            }
            else
            {
                // Without margin the raw contract count is kept; only the limit branch below
                // scales it by the multiplier.
                newOrder.Quantity = (double)kuOrder.Size;

                if (kuOrder.Type == KucoinOrderType.Market)
                {
                    newOrder.OrderType = OrderType.Market;
                    // A present but empty price string was skipped by the parse above, so
                    // StopPrice becomes 0 in that case.
                    if (kuOrder.Price != null)
                    {
                        newOrder.OrderType = OrderType.Market;
                        newOrder.StopPrice = price;
                    }
                }

                if (kuOrder.Type == KucoinOrderType.Limit)
                {
                    newOrder.OrderType = OrderType.Limit;
                    // Limit quantity is contracts times multiplier, and a missing multiplier gives
                    // 0.
                    newOrder.Quantity = newOrder.Quantity * newOrder.Instrument.Multiplier.GetValueOrDefault();
                    if (kuOrder.Price != null)
                    {
                        newOrder.OrderType = OrderType.Limit;
                        newOrder.LimitPrice = price;
                    }
                }
            }

            // Stored before the event is raised, as in the other Update methods.
            _orderCollection.Add(newOrder.Guid, newOrder);

            var eventArgs = new OrderStatusChangedResponse()
            {
                Order = newOrder
            };
            OrderStatusChanged(this, eventArgs);
        }

        #endregion

        #region Rest methods

        /// <summary>
        /// Serializes the request to UTF-8 JSON and posts it. The endpoint is chosen from the
        /// request's own type, the common order type, test mode and the margin flag.
        /// </summary>
        private async Task<BaseApiResponse<OrderResponse>> CreateOrder(CreateOrderRequest orderRequest, OrderType orderType, bool isMargin)
        {
            BaseApiResponse<OrderResponse> response =
                await _apiProcessor.ProcessPostRequest<BaseApiResponse<OrderResponse>>(
                    KucoinEndpoints.Account.CreateOrder(orderRequest.Type, orderType, IsTestMode, isMargin),
                    1,
                    new StringContent(
                        JsonConvert.SerializeObject(orderRequest),
                        System.Text.Encoding.UTF8,
                        Constants.JsonMedia),
                    null
                    );

            // The response is returned as received; checking for success is left to the caller.
            return response;
        }

        //Other rest methods
        public async Task<BaseCollectionResponse<AccountsResponse>?> GetAccounts()
        {
            // An empty currency leaves the filter out, so the accounts of every currency and type
            // come back.
            BaseCollectionResponse<AccountsResponse>? response =
                await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<AccountsResponse>?>(
                    KucoinEndpoints.Account.GetAccounts(""),
                    1,
                    "type:main,trade,margin",
                    null
                    );

            // The declared type is nullable, so callers should expect a null response.
            return response;
        }

        public async Task<BaseApiResponse<OrderListData<OrderFuture>>?> GetFutureOrders(int pageSize)
        {
            // Requests the given page (GetPrimaryDataSharedAsync passes page numbers) of the active
            // futures orders, with the endpoint's page size.
            BaseApiResponse<OrderListData<OrderFuture>>? response =
                await _apiProcessor.ProcessGetRequest<BaseApiResponse<OrderListData<OrderFuture>>?>(
                    KucoinEndpoints.Account.GetFutureOrders(pageSize),
                    1,
                    "/api/v1/orders",
                    null
                );

            // Returned without inspection; the nullable type means callers must handle a null
            // result.
            return response;
        }

        #endregion
    }
}
