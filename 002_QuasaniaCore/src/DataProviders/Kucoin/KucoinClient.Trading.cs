/*
 * Keeps KuCoin positions and orders in step with private websocket updates, and turns a platform
 * order into an exchange order request. Position updates resolve the instrument, convert contract
 * counts into quantity and side, and start or stop a last-price live subscription depending on
 * whether an entry price exists. Order updates find the local order through its exchange id (Sid)
 * in the shared order collection and raise OrderStatusChanged. RequestOrderAsync fills that
 * collection: it adds the order under its client id before sending, sets Sid once the exchange
 * accepts it, and removes it again on rejection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using CsvHelper.TypeConversion;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Chart.Interfaces;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.DataProviders.Kucoin;

public partial class KucoinClient : CommonClient {

    #region Process response

    /// <summary>
    ///     Positions info
    /// </summary>
    private async void UpdatePosition(KucoinPrivateWebsocketResponse<KucoinPositionResponse> response) {
        // Any exception in this handler is caught and discarded, so a failed update leaves the
        // position as it was and raises no event.
        try {
            KucoinPositionResponse value = response.Data;
            // A symbol seen for the first time with a zero entry price creates no entry, so flat
            // positions that were never tracked are not added.
            if (!_positionCollection.ContainsKey(value.Symbol)) {
                if (value.AvgEntryPrice == 0)
                    return;
                _positionCollection.Add(value.Symbol, new Position());
            }
            Position position = _positionCollection[value.Symbol];
            // The instrument is looked up again on every update; when the lookup returns null,
            // TryCreateInstrument gets one more chance before the update is dropped with a log
            // message.
            position.Instrument = await GetNativeInstrument(value.Symbol, Constants.FUTURE);
            if (position.Instrument == null) {
                position.Instrument = await TryCreateInstrument(value.Symbol, Constants.FUTURE);
                if (position.Instrument == null) {
                    LogController.Print($"KuCoin: {value.Symbol} received instrument is null", true);
                    return;
                }
            }
            // Contract count times the instrument multiplier gives the quantity, and a null
            // multiplier yields 0. For example, CurrentQty -3 with Multiplier 0.01 gives -0.03;
            // the next steps mark the position Short and store 0.03.
            position.Quantity = value.CurrentQty * position.Instrument.Multiplier ?? 0.0;
            position.MarketPosition = value.CurrentQty > 0
                ? MarketPosition.Long
                : value.CurrentQty < 0
                    ? MarketPosition.Short
                    : MarketPosition.Flat;
            // The sign is already recorded in MarketPosition, so the stored quantity is kept
            // non-negative.
            position.Quantity = Math.Abs(position.Quantity);
            position.AverageEntryPrice = (double)value.AvgEntryPrice;
            if (position.Instrument != null) {
                // A zero entry price means the position is closed. The last-price subscription is
                // released and unrealized PnL is reset to 0. Otherwise the subscription is made,
                // so UpdateLive receives prices for the open position.
                if (position.AverageEntryPrice == 0.0) {
                    DataSeriesParamsEmpty @params = new() {
                        DataSeriesType = DataSeriesType.LastPrice,
                        DataSeriesValue = 1,
                        Instrument = position.Instrument
                    };
                    UnSubscribeFromLive(GetLiveDataRequest(@params),
                        UpdateLive);
                    position.Unrealized = 0;
                } else {
                    DataSeriesParamsEmpty @params = new() {
                        DataSeriesType = DataSeriesType.LastPrice,
                        DataSeriesValue = 1,
                        Instrument = position.Instrument
                    };
                    SubscribeToLive(GetLiveDataRequest(@params), UpdateLive);
                }
            }
            // The event is raised through the WPF application dispatcher, so subscribers run on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(() => PositionChanged?.Invoke(this, new PositionChangedResponse() { Position = position }));
        }
        catch (Exception) {
        }
    }

    /// <summary>
    ///     New order created by api or another connector/desktop/phone
    /// </summary>
    private async void UpdateOrder(KucoinPrivateWebsocketResponse<StopOrderResponse> response) {
        // Exceptions are caught and discarded, so a failed lookup or GetOrder call raises no
        // status change.
        try {
            StopOrderResponse value = response.Data;
            if (value == null) return;
            
            // Orders are matched by Sid, which RequestOrderAsync sets only after CreateOrder
            // returns. An update handled before that assignment finds no order and has no effect,
            // so the handler waits 370 ms before it looks.
            await Task.Delay(370);
            #region status filtering

            Order order = null;
            if (value.OrderId != null)
            {
                // The search is linear over all held orders; an update with no OrderId or no
                // matching Sid is ignored.
                order = _orderCollection.Values.FirstOrDefault(holder => value.OrderId.Equals(holder.Sid));
            }

            if (order != null)
            {
                order.OrderState = ParseOrderState(value.Type, 0, 0);
                order.AccountType = AccountType.Demo;
                if (order.OrderType == OrderType.Limit)
                {
                    order.LimitPrice = value.OrderPrice ?? 0;
                    order.StopPrice = value.StopPrice ?? 0;
                    // For a Change update the order is fetched again from the REST API. A status
                    // of "active" sets Filled and clears StopPrice. Any other status, or no data,
                    // sets Working.
                    if (value.Type == KucoinWebsocketOrderType.Change)
                    {
                        BaseApiResponse<OrderFuture> result = await GetOrder(value.OrderId);
                        if (result.Data != null && result.Data.Status == "active")
                        {
                            order.OrderState = OrderState.Filled;
                            order.StopPrice = 0;
                        }
                        else
                        {
                            order.OrderState = OrderState.Working;
                        }
                    }
                    
                }
                else if (order.OrderType == OrderType.Market)
                {
                    order.StopPrice = value.StopPrice ?? 0;
                    if (value.Type == KucoinWebsocketOrderType.Change)
                    {
                        BaseApiResponse<OrderFuture> result = await GetOrder(value.OrderId);
                        if (result.Data != null && result.Data.Status == "active")
                        {
                            order.OrderState = OrderState.Filled;
                            order.StopPrice = 0;
                        }
                        else
                        {
                            order.OrderState = OrderState.Working;
                        }
                    }
                } else if (order.OrderType == OrderType.Unknown)
                {
                    // Orders of unknown type get no REST check; a Change update marks them Filled
                    // directly.
                    if (value.Type == KucoinWebsocketOrderType.Change)
                    {
                        order.OrderState = OrderState.Filled;
                        order.StopPrice = 0;
                    }
                }

                OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
            }

            #endregion

        }
        catch (Exception)
        {
        }
    }

    #endregion

    /// <summary>
    /// Builds and sends one order request. It mutates the order (Quantity, QuoteQuantity, IsMargin,
    /// Sid) and keeps the order collection and events in step with the exchange's answer.
    /// </summary>
    private async Task RequestOrderAsync(ITradingOptions options, Order order)
    {
        // When no options are passed the client's default TradingOptions are used.
        // commonTradingOptions below is null whenever the options are not a CommonTradingOptions.
        options ??= TradingOptions;

        // Price starts as the stop price. Each order-type branch overwrites it except StopMarket,
        // which sends it as is.
        CreateOrderRequest request = new()
        {
            ClientOid = order.Guid,
            Type = order.Instrument.Type == Constants.FUTURE
                ? KucoinMarketType.Futures
                : KucoinMarketType.Margin,
            Side = GetKucoinSide(order.OrderAction),
            Symbol = order.Instrument.Symbol,
            Price = order.StopPrice
        };
        NumberFormatInfo format = new()
        {
            NumberDecimalSeparator = "."
        };
        string instrumentType = order.Instrument.Type;
        CommonTradingOptions commonTradingOptions = options as CommonTradingOptions;

        switch (order.OrderType)
        {
            case OrderType.Market:
                request.OrderType = KucoinOrderType.Market;
                request.Price = null;
                break;
            case OrderType.Limit:
                request.OrderType = KucoinOrderType.Limit;
                request.Price = order.LimitPrice;
                request.TimeInForce = GetKucoinTimeInForce(commonTradingOptions);
                // FOK and IOC orders always send PostOnly false. Any other time-in-force takes
                // PostOnly from the options, which is null when there are none.
                switch (request.TimeInForce)
                {
                    case KucoinTimeInForce.FOK:
                    case KucoinTimeInForce.IOC:
                        request.PostOnly = false;
                        break;
                    default:
                        request.PostOnly = commonTradingOptions?.PostOnly;
                        break;
                }

                break;
            case OrderType.StopMarket:
                request.OrderType = KucoinOrderType.Market;
                request.StopPrice = order.StopPrice;
                if(request.Type == KucoinMarketType.Futures)
                {
                    request.StopPriceType = "TP";
                    // Stop direction comes from the stop price compared with the last price. With
                    // last 100, a stop at 95 gives "down" and one at 105 gives "up"; a stop
                    // exactly at 100 has no direction and throws.
                    double stopPriceisMoreBAse = GetLastPrice(order.Instrument);
                    if (order.StopPrice < stopPriceisMoreBAse){
                        request.Stop = "down";
                    }
                    else if (order.StopPrice > stopPriceisMoreBAse)
                    {
                        request.Stop = "up";
                    }
                    else
                    {
                        throw new QuasaniaException("Error", new QuasaniaError
                        {
                            Message = "Invalid StopPrice value to create this type of order"
                        });
                    }
                }
                else
                {
                    // Non-futures requests use "loss" below the last price and "entry" above it,
                    // and throw on equality.
                    double stopPriceisMoreBAse = GetLastPrice(order.Instrument);
                    if (order.StopPrice < stopPriceisMoreBAse)
                    {
                        request.Stop = "loss";
                    }
                    else if (order.StopPrice > stopPriceisMoreBAse)
                    {
                        request.Stop = "entry";
                    }
                    else
                    {
                        throw new QuasaniaException("Error", new QuasaniaError
                        {
                            Message = "Invalid StopPrice value to create this type of order"
                        });
                    }
                }

                break;
            case OrderType.StopLimit:
                request.OrderType = KucoinOrderType.Limit;
                request.Price = order.LimitPrice;
                request.StopPrice = order.StopPrice;
                if (request.Type == KucoinMarketType.Futures)
                {
                    request.StopPriceType = "TP";
                    // Same direction rule as for stop-market futures orders, with the limit price
                    // also sent.
                    double stopPriceisMoreBAse = GetLastPrice(order.Instrument);
                    if (order.StopPrice < stopPriceisMoreBAse)
                    {
                        request.Stop = "down";
                    }
                    else if (order.StopPrice > stopPriceisMoreBAse)
                    {
                        request.Stop = "up";
                    }
                    else
                    {
                        throw new QuasaniaException("Error", new QuasaniaError
                        {
                            Message = "Invalid StopPrice value to create this type of order"
                        });
                    }
                }
                else
                {
                    // Same "loss"/"entry" rule as the stop-market margin branch.
                    double stopPriceisMoreBAse = GetLastPrice(order.Instrument);
                    if (order.StopPrice < stopPriceisMoreBAse)
                    {
                        request.Stop = "loss";
                    }
                    else if (order.StopPrice > stopPriceisMoreBAse)
                    {
                        request.Stop = "entry";
                    }
                    else
                    {
                        throw new QuasaniaException("Error", new QuasaniaError
                        {
                            Message = "Invalid StopPrice value to create this type of order"
                        });
                    }
                }

                break;
            default:
                // Thrown before anything is added to the order collection, so an unknown type
                // leaves no trace.
                throw new ArgumentOutOfRangeException(
                    $"Unable to request order with unknown {order.OrderType} type");
        }
        // Futures sizes are rounded down to a whole multiple of the instrument multiplier. The
        // order is rewritten with the rounded value, so the caller sees the quantity actually
        // sent.
        if (request.Type == KucoinMarketType.Futures)
        {
            if (order.QntType == QntType.Quantity)
            {
                // The division and floor run in decimal, so 0.3 / 0.1 gives exactly 3 rather than
                // just under it. With Quantity 0.257 and Multiplier 0.01 the quotient is 25.7,
                // which floors to 25 and gives 0.25.
                double quantity = (double)((Math.Floor((decimal)order.Quantity / (decimal)order.Instrument.Multiplier))* (decimal)order.Instrument.Multiplier);
                request.Qty = quantity;
                order.Quantity = (double)quantity;
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            else
            {
                // With quote-value sizing, GetQuoteValue supplies the amount, which is then
                // floored to the multiplier in the same way.
                double quoteValue = GetQuoteValue(order, instrumentType);
                double quantity = (double)((Math.Floor((decimal)quoteValue / (decimal)order.Instrument.Multiplier)) * (decimal)order.Instrument.Multiplier);
                request.Qty = quantity;
                order.Quantity = quantity;
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            // Futures orders take leverage and reduce-only from the options, and always use cross
            // margin mode.
            request.Leverage = commonTradingOptions.Leverage;
            request.MarginMode = "CROSS";
            request.ReduceOnly = commonTradingOptions.ReduceOnly;
        }
        else
        {
            if (order.QntType == QntType.Quantity)
            {
                request.Size = order.Quantity;
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            else
            {
                // For non-futures quote sizing, the value from GetQuoteValue becomes both the
                // request size and the order's Quantity.
                request.Size = GetQuoteValue(order, instrumentType);
                order.Quantity = request.Size.Value;
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }
            
            // Market sells send Funds (the quote amount) with Size cleared; market buys send Size
            // with Funds cleared.
            if (request.OrderType == KucoinOrderType.Market)
            {
                if (request.Side == KucoinOrderSide.Sell)
                {
                    // The quote increment is read from the instrument's XML ProviderData. Its
                    // digit count after the point sets the rounding: an increment of "0.001"
                    // rounds Funds to 3 decimals, and one without a point rounds to whole units.
                    KucoinInstrument instrument = (KucoinInstrument)new System.Xml.Serialization.XmlSerializer(typeof(KucoinInstrument)).Deserialize(new StringReader(order.Instrument.ProviderData));
                    request.Funds = Math.Round(order.QuoteQuantity,
                        instrument.QuoteIncrement != null && instrument.QuoteIncrement.Contains(".")
                            ? instrument.QuoteIncrement.Split('.')[1].Length
                            : 0);
                    request.Size = null;
                }
                else
                {
                    request.Size = order.Quantity;
                    request.Funds = null;
                }
            }
            else
            {
                request.Size = order.Quantity;
            }
            

            // Margin orders turn on automatic borrow and repay and use the margin trade type. A
            // GTC time-in-force is dropped to null; other values are kept.
            if (commonTradingOptions.Margin)
            {
                order.IsMargin = true;
                request.AutoBorrow = true;
                request.AutoRepay = true;
                request.TradeType = "MARGIN_TRADE";
                switch (request.TimeInForce)
                {
                    case KucoinTimeInForce.GTC:
                        request.TimeInForce = null;
                        break;
                }
            }
        }

        
        
        // The order is stored and announced before the network call, so listeners see it while the
        // request is in flight. The same key is used to remove it on failure.
        _orderCollection.Add(request.ClientOid, order);
        if (OrderStatusChanged is not null)
            OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });

        try
        {
            BaseApiResponse<OrderResponse> response = await CreateOrder(request, order.OrderType, commonTradingOptions.Margin);
            // Only code 200000 is treated as acceptance. The exchange order id is stored as Sid so
            // that stream updates can match the order.
            if (response.Code == 200000)
            {
                order.Sid = response.Data.OrderId;
                // The stored entry is reassigned under the Guid string, and the order now carries
                // the exchange Sid that UpdateOrder matches on.
                _orderCollection[order.Guid.ToString()] = order;
                if (OrderStatusChanged is not null)
                    OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });
            }
            else
            {
                // For a non-200000 response the order is removed and OrderRemoved is raised before
                // the exception carrying the exchange message is thrown.
                _orderCollection.Remove(request.ClientOid);
                if (OrderRemoved is not null)
                    OrderRemoved(this, order.Guid);
                
                throw new QuasaniaException("Error", new QuasaniaError
                {
                    Message = response.Msg,
                });
            }
        }
        catch (KucoinException)
        {
            _orderCollection.Remove(request.ClientOid);
            if (OrderRemoved is not null)
                OrderRemoved(this, order.Guid);
        }
    }
}
