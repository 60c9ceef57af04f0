/*
 * Handles private spot-order push messages. Each push is matched to an order in _orderCollection,
 * first by client order id and then by exchange order id. Its event type is mapped onto the
 * order's state, type, prices, quantity and dates, and OrderStatusChanged is raised with the
 * result. Some margin outcomes call RepayAndWithdraw, which reads the cross margin account and
 * repays part of a loan; a failed repayment update instead cancels the order and submits a
 * replacement through SubmitOrder. The file also switches the position mode and routes generic
 * submit requests.
 */
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Model;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {

        /// <summary>
        /// The method returns void, so callers cannot await it or observe failures. The outer catch
        /// stops every exception here, so a push that fails anywhere raises no event.
        /// </summary>
        private async void ListenPrivateSpotOrderChannel(BaseApiResponse<HtxSpotOrderUpdate>? response)
        {
            if (response?.Data == null)
            {
                return;
            }

            try
            {
                // Waits 100 ms before the lookup, so the match below sees _orderCollection as it
                // is after the pause.
                await Task.Delay(100);

                Order? updatedOrder = null;
                // Tries the client order id as a dictionary key first, then scans the values for a
                // Sid equal to the exchange id as text; for example, OrderId 12345 matches Sid
                // "12345".
                if (!string.IsNullOrEmpty(response.Data.ClientOrderId) && _orderCollection.ContainsKey(response.Data.ClientOrderId))
                {
                    updatedOrder = _orderCollection[response.Data.ClientOrderId];
                }
                else if (response.Data.OrderId.HasValue)
                {
                    updatedOrder = _orderCollection.Values.FirstOrDefault(o => o.Sid == response.Data.OrderId.ToString());
                }

                // For limit-family types, the exchange id is written into Sid, so later pushes
                // that carry only OrderId can still find this order through the Sid scan.
                if (response.Data.Type != null && updatedOrder != null && response.Data.Type.Contains("-limit"))
                {
                    updatedOrder.Sid = response.Data.OrderId.ToString();
                }

                if (updatedOrder == null)
                {
                    return;
                }

                // This lower-cased copy is used only for the TimeInForce mapping after the switch;
                // it is empty when Type is null.
                var orderType = response.Data.Type?.ToLowerInvariant() ?? string.Empty;
                // Event names are compared in lower case. An unrecognised event changes no state,
                // but still reaches the TimeInForce update and the event raise.
                switch (response.Data.EventType?.ToLowerInvariant())
                {
                    case "creation":
                        // When TradeTime is missing, the current time is used.
                        updatedOrder.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(response.Data.TradeTime ?? response.Data.TradeTime ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).DateTime;
                        updatedOrder.Quantity = response.Data.OrderSize;
                        // Type is dereferenced without a null check here and in the deletion case;
                        // a null Type throws and is swallowed, so no event is raised. A
                        // trigger-limit creation goes to its own branches below.
                        if (response.Data.Type.Contains("-limit") && !response.Data.Type.Contains("trigger-limit"))
                        {
                            // Maker and FOK limit creations leave here, before the TimeInForce
                            // update, so they raise no event.
                            if (response.Data.Type.Contains("-maker")||response.Data.Type.Contains("-fok"))
                            {
                                return;
                            }
                            // An order already marked Submitted keeps its state and price; the
                            // break still lets the event fire.
                            if (updatedOrder.OrderState == OrderState.Submitted)
                            {
                                break;
                            }
                            // A stop-limit order becomes a plain limit order with its stop price
                            // cleared.
                            if (updatedOrder.OrderType == OrderType.StopLimit)
                            {
                                updatedOrder.OrderState = OrderState.Filled;
                                updatedOrder.OrderType = OrderType.Limit;
                                updatedOrder.LimitPrice = response.Data.OrderPrice;
                                updatedOrder.StopPrice = 0;
                            }
                            updatedOrder.OrderState = OrderState.Filled;
                            updatedOrder.LimitPrice = response.Data.OrderPrice;
                        }
                        else if(response.Data.Type.Contains("trigger-limit") && updatedOrder.OrderType == OrderType.StopMarket)
                        {
                            // RepayAndWithdraw receives a Market-typed copy, so it picks the
                            // currency by its market rule: base for Buy, quote otherwise. The
                            // tracked order itself only becomes Submitted.
                            var clonedOrder = CloneHelper.CloneTo(updatedOrder, new Order());
                            clonedOrder.OrderType = OrderType.Market;
                            updatedOrder.OrderState = OrderState.Submitted;
                            await Task.Delay(70);
                            await RepayAndWithdraw(clonedOrder);
                            clonedOrder = null;
                        }
                        else if(response.Data.Type.Contains("trigger-limit"))
                        {
                            updatedOrder.OrderState = OrderState.Submitted;
                            updatedOrder.OrderType = OrderType.Market;
                        }
                        break;
                    case "trigger":
                        // A "preactivated" status means the trigger is armed but not executed, so
                        // the order stays Submitted; any other status marks it Filled. FillPrice
                        // falls back to the limit price when no trade price is given.
                        updatedOrder.OrderState = string.Equals(response.Data.OrderStatus, "preactivated", StringComparison.InvariantCultureIgnoreCase) ? OrderState.Submitted : OrderState.Filled;
                        updatedOrder.FillPrice = response.Data.TradePrice ?? updatedOrder.LimitPrice;
                        // A trigger-market order reports the traded volume, and other types report
                        // the ordered size.
                        if (response.Data.Type == "trigger-market")
                        {
                            updatedOrder.Quantity = response.Data.TradeVolume;
                        }
                        else
                        {
                            updatedOrder.Quantity = response.Data.OrderSize;
                        }
                        updatedOrder.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(response.Data.TradeTime ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).DateTime;
                        break;
                    case "deletion":
                        updatedOrder.OrderState = OrderState.Cancelled;
                        updatedOrder.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(response.Data.TradeTime ?? response.Data.TradeTime ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).DateTime;
                        // For maker, FOK and IOC deletions, the repayment runs on the order
                        // itself. Its non-Market type selects the quote currency for Buy and the
                        // base currency otherwise.
                        if (response.Data.Type.Contains("-maker")|| response.Data.Type.Contains("-fok") || response.Data.Type.Contains("-ioc"))
                        {
                            await Task.Delay(150);
                            await RepayAndWithdraw(updatedOrder);
                        }
                        break;
                    case "update":
                        updatedOrder.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(response.Data.LastActTime ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).DateTime;
                        // A margin update whose error text mentions both "repayment" and "amount"
                        // cancels the order and resubmits an equivalent one. Every other update
                        // only cancels it.
                        if (updatedOrder.IsMargin && response.Data.ErrMessage.Contains("repayment") && response.Data.ErrMessage.Contains("amount"))
                        {
                            var clone = CloneHelper.CloneTo(updatedOrder, new Order());
                            // The replacement gets a fresh Guid and the copied instrument,
                            // quantity and action. Its OrderType is set only for the two stop
                            // types handled below.
                            var newOrderData = new Order()
                            {
                                Guid = GetOrderId(),
                                Instrument = clone.Instrument,
                                IsMargin = true,
                                Quantity = clone.Quantity,
                                QntType = clone.QntType,
                                OrderAction = clone.OrderAction,
                                OrderInitDate = DateTimeOffset.UtcNow.UtcDateTime,
                                AccountType = AccountType.Spot
                            };

                            Order newOrder;
                            if (updatedOrder.OrderType == OrderType.StopMarket)
                            {
                                newOrderData.OrderType = OrderType.Market;
                                // A margin stop-market Sell is resubmitted as SellShort, and other
                                // actions are kept.
                                if (updatedOrder.IsMargin && clone.OrderAction == OrderAction.Sell)
                                {
                                    newOrderData.OrderAction = OrderAction.SellShort;
                                }
                                else
                                {
                                    newOrderData.OrderAction = clone.OrderAction;
                                }
                            }
                            else if (updatedOrder.OrderType == OrderType.StopLimit)
                            {
                                newOrderData.OrderType = OrderType.Limit;
                                newOrderData.LimitPrice = clone.LimitPrice;
                            }

                            newOrder = newOrderData;

                            var tradingOptions = new CommonTradingOptions
                            {
                                Margin = true,
                                TimeInForce = TimeInForce.Day
                            };
                            // The original is marked Cancelled before resubmission, and a
                            // submission failure is swallowed. The event therefore still reports
                            // Cancelled.
                            updatedOrder.OrderState = OrderState.Cancelled;

                            try
                            {
                                await SubmitOrder(newOrder, tradingOptions);
                            }
                            catch (Exception)
                            {
                                // ignore
                            }
                        }
                        else
                        {
                            updatedOrder.OrderState = OrderState.Cancelled;
                        }
                        break;
                    case "cancellation":
                        updatedOrder.OrderState = OrderState.Cancelled;
                        updatedOrder.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(response.Data.LastActTime ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).DateTime;
                        break;
                }
                // Maps the type suffix to a TimeInForce numeric value: "ioc" gives 2, "maker"
                // gives 1, and anything else gives 0. For example, "buy-limit-maker" gives 1.
                updatedOrder.TimeInForce = (TimeInForce)(orderType.EndsWith("ioc") ? 2 : orderType.EndsWith("maker") ? 1 : 0);
                updatedOrder.AccountType = AccountType.Spot;

                OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = updatedOrder });
            }
            catch (Exception ex)
            {
                // ignore
            }
        }

        /// <summary>
        /// Returns false without a request when the order is not margin, the account has no
        /// balances, the chosen currency has no balance, or nothing remains borrowed. Otherwise it
        /// returns whether the repay status differs from "error".
        /// </summary>
        private async Task<bool> RepayAndWithdraw(Order order)
        {
            if (!order.IsMargin)
            {
                return false;
            }

            var crossAccountResponse = await GetCrossMarginAccountInfo();
            if (crossAccountResponse?.Data?.Balances == null)
            {
                return false;
            }

            // Picks the currency to repay. For Market orders, Buy gives the base currency and Sell
            // gives the quote; for other types it is the reverse. The value is lower-cased to
            // match CurrencyName.
            string rlCurrency;
            if (order.OrderType == OrderType.Market)
            {
                rlCurrency = (order.OrderAction == OrderAction.Buy) ? order.Instrument.Base.ToLowerInvariant() : order.Instrument.Quote.ToLowerInvariant();
            }
            else
            {
                rlCurrency = (order.OrderAction == OrderAction.Buy) ? order.Instrument.Quote.ToLowerInvariant() : order.Instrument.Base.ToLowerInvariant();
            }

            var availableBalance = crossAccountResponse.Data.Balances.FirstOrDefault(b => b.CurrencyName == rlCurrency);
            // Balances smaller in magnitude than 1e-8 count as zero.
            if (availableBalance == null || Math.Abs(availableBalance.Balance) < 0.00000001)
            {
                return false;
            }

            var lTokenBalance = crossAccountResponse.Data.Balances.FirstOrDefault(b => b.CurrencyName == "l" + rlCurrency);
            // The "db" balance supplies the amount to repay. It is rounded to 8 decimals unless
            // the currency is usdt.
            var dbToken = crossAccountResponse.Data.Balances.FirstOrDefault(b => b.CurrencyName == "db")?.Balance ?? 0;
            var filledNum = string.Equals(rlCurrency, "usdt", StringComparison.OrdinalIgnoreCase)
                            ? dbToken
                            : Math.Round(dbToken, 8);
            // Adds the balance of the "l"-prefixed currency entry to the available balance. For
            // example, 5 and -3 give 2 still borrowed.
            var remainBorrowed = Math.Abs(availableBalance.Balance + (lTokenBalance?.Balance ?? 0));
            if (remainBorrowed < 0.00000001)
            {
                return false;
            }

            // Caps the repayment at what remains borrowed. With remainBorrowed 2: filledNum 3
            // gives 2, filledNum 1 gives 1, and filledNum -1 gives min(2, 1) = 1.
            var doubleFilledNum = Math.Max(0, filledNum - remainBorrowed) > 0
                ? remainBorrowed
                : Math.Min(remainBorrowed, Math.Abs(filledNum)); ;

            var repayReq = new HtxRepayLoanRequest
            {
                AccountId = crossAccountResponse.Data.Id,
                Currency = rlCurrency,
                Amount = doubleFilledNum
            };
            var repayRes = await RepayLoanRequest(repayReq);

            // Any status other than "error" counts as success.
            return repayRes.Status != "error";
        }
        private async Task SetPositionMode()
        {
            var endpoint = HtxEndpoints.Trade.SwitchPositionMode();

            // Sends a fixed body that sets the position mode to dual_side; the response is not
            // inspected.
            var content = new StringContent("{\"position_mode\": \"dual_side\"}", Encoding.UTF8, "application/json");
            await _apiProcessor.ProcessPostRequest<object>(endpoint, content: content);
        }
        public override async Task SubmitOrder(IRequest request)
        {
            // Only SubmitOrderRequest is handled; any other request type completes without doing
            // anything.
            switch (request)
            {
                case SubmitOrderRequest submitOrderRequest:
                    await SubmitOrder(submitOrderRequest.Order, submitOrderRequest.TradingOptions);
                    break;
            }
        }
    }
}
