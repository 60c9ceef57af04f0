/*
 * Checks the OKX connection, collects spot and swap tickers, and copies open orders and positions
 * from the exchange into the client's local collections. Ping logs in, reads the balance and
 * subscribes to account updates, and it reports any failure through a message box and the log.
 * UpdateOrders fetches the regular and algo order lists and passes the spot and swap entries to
 * ProcessOrder, which builds an Order, stores it in _orderCollection and raises
 * OrderStatusChanged. UpdatePositions stores non-zero positions in _positionCollection, raises
 * PositionChanged and subscribes each one to live position data. Both paths look up an existing
 * instrument first, try to create one if none is found, and log and skip it if that also fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;
using MarketType = Quasania.Core.DataProviders.Okx.Enums.MarketType;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.Response.Error;
using Quasania.Core.Market;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Core.Enums;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.UI.Windows;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Okx;

public partial class OkxClient
{
    public async Task<bool> Ping()
    {
        try
        {
            // Login must succeed before the balance and account calls. A failed login throws a
            // plain Exception, so it lands in the generic catch, which shows "Server error" and
            // logs the reason Login left in Message.
            await TryLogIn();
            
            await GetAccountBalance();
            await SubscribeAccount();

            return true;
        }

        catch (OkxException exception)
        {
            MessageBoxWindow.Show($"Okx client error: {exception.ErrorDetails}");
            // OkxException carries the exchange's error details. Their Message is logged with a
            // tab indent under whatever the log printed before.
            LogController.Print("\t" + exception.ErrorDetails.Message);
            return false;
        }

        catch (Exception exception)
        {
            MessageBoxWindow.Show("Server error");
            LogController.Print("\t" + exception.Message);
            return false;
        }
    }
    
    /// <summary>
    /// Logs in; a failed login throws with the reason that Login put in Message.
    /// </summary>
    private async Task TryLogIn()
    {
        if (!await Login())
        {
            throw new Exception(Message);
        }
    }

    public async Task<IResponse> GetTickersAll()
    {
        // The result starts as an empty list, so a failure still returns whatever was gathered:
        // the spot tickers if only the swap call throws, or nothing at all.
        BaseCollectionResponse<InstrumentTickersResponse>? response = new()
        { 
            Data = new List<InstrumentTickersResponse>() 
        };

        // Exceptions are swallowed here, so a caller cannot tell a failed request from a market
        // with no tickers.
        try
        {
            foreach (InstrumentTickersResponse? item in (await GetTickers(MarketType.Spot)).Data)
            {
                response.Data.Add(item);
            }

            foreach (InstrumentTickersResponse? item in (await GetTickers(MarketType.Swap)).Data)
            {
                response.Data.Add(item);
            }
        }
        
        catch (Exception)
        {
        }

        return response;
    }

    public async Task<BaseCollectionResponse<InstrumentTickersResponse>> GetTickers(MarketType marketType)
    {
        // The response is returned without checking its Code. Callers such as GetTickersAll read
        // Data directly.
        BaseCollectionResponse<InstrumentTickersResponse>? response = await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<InstrumentTickersResponse>>
        (
            OkxEndpoints.MarketData.GetTickers(marketType),
            1,
            "GetTickers", null
        );

        return response;
    }

    public async Task UpdateOrders()
    {
        BaseCollectionResponse<OkxRestOrderList>? orderList = await GetOrderList();
        // Both lists are fetched before the check, so a non-zero Code on either one throws before
        // any order is processed.
        BaseCollectionResponse<OkxRestOrderList>? AlgoOrderList = await GetHistoryAlgoOrders();

        if (orderList.Code != 0 || AlgoOrderList.Code != 0)
        {
            throw new OkxException("Okx client: Get orders error",
                                      new OkxError { Code = orderList.Code, Message = orderList.Message });
        }

        foreach (OkxRestOrderList item in orderList.Data)
        {
            // The instrument type is upper-cased so that differently cased values still match. A
            // null type or any type other than spot or swap gets no market type and is skipped.
            string? type = item.InstrumentType?.ToUpperInvariant();
            string? marketType = type switch
            {
                "SPOT" => "SPOT",
                "SWAP" => "SWAP",
                _ => null, 
            };

            if (marketType is null)
            {
                continue;
            }

            await ProcessOrder(item, marketType);
        }

        // Algo orders are processed after regular ones, so an algo order that resolves to the same
        // key replaces the regular entry in the collection.
        foreach (OkxRestOrderList item in AlgoOrderList.Data)
        {
            string? type = item.InstrumentType?.ToUpperInvariant();
            string? marketType = type switch
            {
                "SPOT" => "SPOT",
                "SWAP" => "SWAP",
                _ => null,
            };

            if (marketType is null)
            {
                continue;
            }
            
            await ProcessOrder(item, marketType);
        }
    }

    /// <summary>
    /// Tracks one pending order of the order lists under its client order id (else its exchange
    /// id) and reports it; an algo order (one with an algo id) is tracked by its algo ids and is a stop order, a market
    /// one when its order price is -1. An order whose instrument is not found is logged and
    /// skipped.
    /// </summary>
    private async Task ProcessOrder(OkxRestOrderList item, string marketType)
    {
        // Only "SPOT" maps to the spot type, and every other value passed in is treated as swap.
        string type = marketType == "SPOT" ? InstrumentType.Spot : InstrumentType.Swap;
        Instrument? instrument = await GetNativeInstrument(item.InstrumentId, type) ?? await TryCreateInstrument(item.InstrumentId, type);

        if (instrument is null)
        {
            LogController.Print($"Okx watcher instrument: Instrument {item.InstrumentId} not created.");
            return;
        }

        // An order counts as an algo order only when AlgoId is non-empty. That choice sets the
        // key, the order type and which price field is used. For example, an algo order with
        // OrderPrice -1 becomes StopMarket. One with a null OrderPrice becomes StopLimit, with
        // LimitPrice 0 from GetValueOrDefault. StopPrice takes TriggerPrice first, then
        // StopLossTriggerPrice, and otherwise 0.
        bool isAlgo = !string.IsNullOrEmpty(item.AlgoId);
        var order = new Order
        {
            Guid = isAlgo ? item.AlgoClientOrderId : item.ClientOrderId,
            Sid = isAlgo ? item.AlgoId : item.OrderId,
            Instrument = instrument,
            OrderAction = GetOrderAction(item.Side),
            OrderState = GetOrderState(item.State),
            OrderType = isAlgo
                ? item.OrderPrice == -1 ? OrderType.StopMarket : OrderType.StopLimit
                : item.OrderType == "market" ? OrderType.Market : OrderType.Limit,
            Quantity = item.Size,
            LimitPrice = isAlgo ? item.OrderPrice.GetValueOrDefault() : item.Price,
            StopPrice = item.TriggerPrice ?? item.StopLossTriggerPrice ?? 0
        };

        // An order placed without a client order id is tracked by the exchange's id.
        _orderCollection[string.IsNullOrEmpty(order.Guid) ? order.Sid : order.Guid] = order;

        // The event is raised after the collection is updated, so handlers already see the stored
        // order.
        OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
    }

    public async Task UpdatePositions()
    {
        BaseCollectionResponse<OkxPositionResponse>? positionListResponse = await GetOpenPositions();

        if (positionListResponse.Code != 0)
        {
            const string message = "Okx client: Error updating position";
            var details = new OkxError
            {
                Code = positionListResponse.Code,
                Message = positionListResponse.Message
            };
            
            throw new OkxException(message, details);
        }

        // Positions of size zero are dropped. A null Data list ends the update without touching
        // the collection.
        if (positionListResponse.Data?.Where(x => !x.PositionSize.Equals(0.0)) is not { } positions)
        {
            return;
        }

        foreach (OkxPositionResponse response in positions)
        {
            Position? position = new()
            {
                Quantity = (double)response.PositionSize,
            };

            // The side comes from the sign and the stored quantity is its absolute value. For
            // example, a size of -3 gives SHORT with Quantity 3. Size zero was filtered out above,
            // so every position reaching this line is either LONG or SHORT.
            position.MarketPosition = position.Quantity < 0 ? MarketPosition.SHORT : MarketPosition.LONG;
            position.Quantity = Math.Abs(position.Quantity);

            // Positions are always resolved as swap instruments, never spot.
            position.Instrument = await GetNativeInstrument(response.InstrumentId, InstrumentType.Swap);

            if (position.Instrument is null)
            {
                position.Instrument = await TryCreateInstrument(response.InstrumentId, InstrumentType.Swap);

                if (position.Instrument is null)
                {
                    LogController.Print($"Okx watcher instrument: Instrument {response.InstrumentId} not created.");
                    continue;
                }
            }

            position.AverageEntryPrice = response.AveragePrice;
            position.Unrealized = response.UnrealizedPnl;

            // The entry is keyed by the exchange instrument id, so a later update for the same
            // instrument replaces it.
            _positionCollection[response.InstrumentId] = position;
            
            PositionChanged?.Invoke(this, new PositionChangedResponse { Position = position });
            
            var seriesParams = new DataSeriesParamsEmpty
            {
                DataSeriesType = DataSeriesType.FromCollection,
                DataSeriesValue = (int)CollectionDataSeriesValues.Position,
                Instrument = position.Instrument
            };

            // Each call to UpdatePositions subscribes every open position's instrument to the live
            // Position collection series, and UpdateLive handles the incoming data.
            SubscribeToLive(GetLiveDataRequest(seriesParams), UpdateLive);
        }
    }
}
