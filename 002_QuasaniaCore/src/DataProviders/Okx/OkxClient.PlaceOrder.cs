/*
 * Turns an Order plus trading options into one exchange order request and submits it.
 * CreateOrderAsync first sizes the request by instrument type, the margin flag, the order type and
 * whether the quantity is given in base or quote currency, and in several branches it writes a
 * recomputed Quantity or QuoteQuantity back onto the order. It then maps the order type to an
 * exchange type string, which time-in-force or post-only may replace, and posts to either the
 * regular or the algo endpoint. The order sits in _orderCollection under its Guid from just before
 * the call and is removed on any failure; on success the returned id lands in Sid.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.I18N;

namespace Quasania.Core.DataProviders.Okx;

public partial class OkxClient : CommonClient
{
    #region 下单

    /// <summary>
    /// Null options fall back to the client's TradingOptions, and the options are then read as
    /// CommonTradingOptions for the margin, reduce-only, time-in-force and post-only flags.
    /// </summary>
    private async Task CreateOrderAsync(Order order, ITradingOptions options)
    {
        options ??= TradingOptions;

        // Side is buy for Buy and BuyToCover and sell for every other action. Spot trades in cash
        // mode and everything else in cross, though the margin branch below switches it back to
        // cross. ClientOrderId is the same Guid that keys _orderCollection.
        var request = new OkxOrderOperationRequest
        {
            InstrumentId = order.Instrument.Symbol,
            Side = order.OrderAction is OrderAction.Buy or OrderAction.BuyToCover ? "buy" : "sell",
            TradeMode = order.Instrument.Type == InstrumentType.Spot ? "cash" : "cross",
            ClientOrderId = order.Guid
        };

        var commonTradingOptions = options as CommonTradingOptions;

        if (order.Instrument.Type == InstrumentType.Futures)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(OkxInstrument));
            using StringReader reader = new(order.Instrument.ProviderData);
            // Futures are sized in contracts. The contract value comes from the instrument's
            // ProviderData, which holds an OkxInstrument serialized as XML.
            var ctVal = ((OkxInstrument)serializer.Deserialize(reader)!).CtVal;
            var minLotSize = order.Instrument.MinLotSize ?? 0;

            if (order.QntType == QntType.BaseCurrency)
            {
                // The base quantity is divided by the contract value and floored to a whole
                // multiple of the lot size, and Quantity is then rewritten to what that contract
                // count really covers. Example: Quantity 0.37 with ctVal 0.01 is 37 contracts;
                // with lot 1 it stays 0.37, and with lot 10 it becomes 30 contracts and Quantity
                // 0.3.
                var size = (decimal)order.Quantity / (decimal)ctVal;
                request.Size = (double)(Math.Floor(size / (decimal)minLotSize) * (decimal)minLotSize);
                order.Quantity = request.Size.Value * ctVal;
            }
            else
            {
                // A quote amount is turned into base units at the last price, then into contracts,
                // and floored the same way. Example: 1000 quote at price 50000 with ctVal 0.01
                // gives 2 contracts.
                var size = (order.QuoteQuantity / GetLastPrice(order.Instrument)) / ctVal;
                request.Size = Math.Floor(size / minLotSize) * minLotSize;
                order.Quantity = request.Size.Value * ctVal;
            }

            // The account is in hedge mode (SetPositionModeAsync), so a futures order names its
            // position side: buy and sell trade the long side, sell short and buy to cover the short.
            request.PositionSide = order.OrderAction is OrderAction.SellShort or OrderAction.BuyToCover ? "short" : "long";

            // ReduceOnly is copied only when true, so the request field stays unset otherwise.
            if (commonTradingOptions.ReduceOnly)
            {
                request.ReduceOnly = commonTradingOptions.ReduceOnly;
            }
        }
        else if (commonTradingOptions.Margin)
        {
            // For margin market orders, a buy is sized in quote currency and a sell in base
            // currency. A base-quantity buy of 0.5 at last price 40000 is sent as 20000, and a
            // quote-quantity sell is divided by the last price instead.
            if (order.OrderType == OrderType.Market)
            {
                if (order.OrderAction == OrderAction.Buy)
                {
                    if (order.QntType == QntType.BaseCurrency)
                    {
                        request.Size = order.Quantity * GetLastPrice(order.Instrument);
                    }
                    else // QntType.QuoteCurrency
                    {
                        request.Size = order.QuoteQuantity;
                    }
                }
                else // Sell
                {
                    if (order.QntType == QntType.BaseCurrency)
                    {
                        request.Size = order.Quantity;
                    }
                    else
                    {
                        request.Size = order.QuoteQuantity / GetLastPrice(order.Instrument);
                    }
                }
            }
            else // 限价单:{ Margin: true, OrderType: Limit}
            {
                // Margin limit orders are always sized in base units, and GetQuantityInCoin
                // converts a quote amount.
                if (order.QntType == QntType.BaseCurrency)
                {
                    request.Size = order.Quantity;
                }
                else
                {
                    request.Size = GetQuantityInCoin(order, order.Instrument.Type);
                }
            }
        }
        else if (order.OrderType == OrderType.Market)
        {
            // https://my.okx.com/docs-v5/zh/#order-book-trading-trade-post-place-order
            // targetCcy 仅适用于币币和币币杠杆市价买单，市价卖单和限价单始终算币数量
            // base_ccy：交易货币 ；quote_ccy：计价货币
            if (order.QntType == QntType.BaseCurrency)
            {
                // Non-margin market orders keep the caller's unit and name it through
                // TargetCurrency rather than converting the size.
                request.TargetCurrency = "base_ccy";
                request.Size = order.Quantity;
            }
            else
            {
                request.TargetCurrency = "quote_ccy";
                request.Size = order.QuoteQuantity;
            }
        }
        // 市价买入限价卖出
        else if (order is { OrderType: OrderType.LimitWithMarketBuy, OrderAction: OrderAction.Buy })
        {
            if (order.QntType == QntType.BaseCurrency)
            {
                request.TargetCurrency = "base_ccy"; // 此订单下单基准币为数字币（BTC-USDT 的 BTC）
                request.Size = order.Quantity;
                // 自定义计价 计算中间值记录
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
                order.Quantity = request.Size.GetValueOrDefault();
            }
            else // QntType.QuoteCurrency
            {
                request.TargetCurrency = "quote_ccy"; // 此订单下单基准币为交易计价货币（BTC-USDT 的 USDT）
                request.Size = order.QuoteQuantity;
                // 计算市价买入限价卖出的【限价单】需要卖出的数量
                order.Quantity = Math.Round(GetQuantityInCoin(order, order.Instrument.Type), 4);
            }
        }
        else
        {
            // This branch covers non-futures, non-margin orders that are neither market orders nor
            // LimitWithMarketBuy buys. It always sends a base-currency size.
            if (order.QntType == QntType.BaseCurrency)
            {
                request.Size = order.Quantity;
                // 自定义计价 计算中间值记录
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            else // QntType.QuoteCurrency
            {
                // The request gets the full-precision coin size, and the order stores it rounded
                // to four decimals, so 1.234567 is sent as is and saved as 1.2346.
                var size = GetQuantityInCoin(order, order.Instrument.Type);
                request.Size = size;
                order.Quantity = Math.Round(size, 4);
            }
        }

        // Only Limit, Market, StopMarket and StopLimit map to an exchange type. Any other type
        // throws here, before the order is registered or sent.
        switch (order.OrderType)
        {
            // limit：普通限价单
            case OrderType.Limit:
                request.OrderType = "limit";
                request.Price = order.LimitPrice;
                break;

            // market：市价单
            case OrderType.Market:
                request.OrderType = "market";
                break;

            // 条件单 https://my.okx.com/docs-v5/zh/#order-book-trading-algo-trading-post-place-algo-order
            // conditional：单向止盈止损 oco：双向止盈止损
            case OrderType.StopMarket:
                request.OrderType = "conditional";
                request.TriggerPrice = order.StopPrice;
                // Stop triggers compare against the last traded price.
                request.TriggerPriceType = "last";
                request.OrderPrice = -1; // 市价
                break;

            case OrderType.StopLimit:
                request.OrderType = "conditional";
                request.TriggerPrice = order.StopPrice;
                request.TriggerPriceType = "last";
                request.OrderPrice = order.LimitPrice;
                break;

            default:
                throw new NotSupportedException($"Order type not supported: {order.OrderType}");
        }

        // 无法全部立即成交就撤销（FOK 订单）
        if (request.OrderType != "conditional" && commonTradingOptions.TimeInForce == TimeInForce.FillOrKill)
        {
            // Time-in-force and post-only replace the order type chosen above, but not that of a
            // conditional order, which the algo endpoint needs. FOK takes precedence over IOC, and
            // IOC over PostOnly.
            request.OrderType = "fok";
        }
        // 立即成交并取消剩余（IOC 订单），立即成交的数量按照实际撮合的合约张数或交易币种数量计算
        else if (request.OrderType != "conditional" && commonTradingOptions.TimeInForce == TimeInForce.ImmediateOrCancel)
        {
            request.OrderType = "ioc";
        }
        // 只能以订单簿卖1价格或更低的价格成交，或以订单簿买1价格或更高的价格成交
        else if (request.OrderType != "conditional" && commonTradingOptions.PostOnly)
        {
            request.OrderType = "post_only";
        }

        // Margin orders always use cross mode with USDT as the margin currency, which overrides
        // the cash mode set for spot above.
        if (commonTradingOptions.Margin)
        {
            request.Currency = "USDT";
            request.TradeMode = "cross";
        }

        // The order is added before the request and removed on every failure path, so it stays in
        // the collection only after a successful placement.
        _orderCollection.Add(order.Guid, order);
        try
        {
            // Stop orders go to the algo endpoint, and every other type goes to the regular order
            // endpoint.
            var response = order.OrderType is OrderType.StopMarket or OrderType.StopLimit
                ? await CreateAlgoOrder(request)
                : await CreateOrder(request);

            if (response.Code != 0)
            {
                _orderCollection.Remove(order.Guid);

                // On a nonzero code, the first data item's status message becomes the error
                // message.
                var result = response.Data.FirstOrDefault()!.StatusMessage;
                throw new QuasaniaException(Strings.CreateOrderErroMsg, new QuasaniaError
                {
                    Code = response.Code.ToString(),
                    Message = result
                });
            }

            var item = response.Data.FirstOrDefault();
            // Regular orders return OrderId and algo orders return AlgoOrderId. The first non-null
            // of the two is kept, or an empty string if the data holds neither.
            order.Sid = item?.OrderId ?? item?.AlgoOrderId ?? string.Empty;
        }
        catch (Exception ex)
        {
            // Any failure, including the QuasaniaException thrown above, is rewrapped with an empty
            // code, so the exchange code does not survive.
            _orderCollection.Remove(order.Guid);

            throw new QuasaniaException(Strings.CreateOrderErroMsg, new QuasaniaError
            {
                Code = "",
                Message = ex.Message
            });
        }
    }

    #endregion

    #region 订单提交

    /// <summary>
    /// Any request that is not a SubmitOrderRequest is ignored without an error.
    /// </summary>
    public override async Task SubmitOrder(IRequest request)
    {
        if (request is SubmitOrderRequest submitOrderRequest)
        {
            await CreateOrderAsync(submitOrderRequest.Order, submitOrderRequest.TradingOptions);
        }
    }

    #endregion

    #region 业务相关

    public async Task SetPositionModeAsync()
    {
        var endpoint = OkxEndpoints.Account.SetPositionMode();
        // 假设你的持仓模式设为开平仓模式long_short_mode，对冲模式。在开平仓模式下，需要设置 posSide。
        var jsonBody = $"{{\"posMode\": \"{"long_short_mode"}\"}}";
        // The body always asks for long_short_mode, and the response is read as object and not
        // inspected.
        await _apiProcessor.ProcessPostRequest<object>(endpoint,
            content: new StringContent(jsonBody, System.Text.Encoding.UTF8, "application/json"));
    }

    #endregion
}
