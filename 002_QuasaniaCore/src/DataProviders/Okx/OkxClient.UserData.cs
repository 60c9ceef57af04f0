/*
 * Keeps the client's account, order and position state in step with OKX account data.
 * SubscribeAccount reads one balance snapshot into the "GLOBAL" sub-account's assets and raises
 * asset and account events. The order handler matches each pushed order update to a tracked order
 * in _orderCollection, rescales swap and futures sizes by contract value, sets state and prices by
 * order type and raises OrderStatusChanged. The position handler keeps _positionCollection keyed
 * by instrument id, subscribes or unsubscribes live candle data as positions open or close, and
 * raises PositionChanged on the WPF dispatcher thread.
 */
namespace Quasania.Core.DataProviders.Okx;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Xml.Serialization;
using Quasania.Core.Enums;
using Chart.Interfaces;
using Common;
using Common.Interfaces;
using Common.Models;
using Common.Response;
using Controllers;
using Converters;
using Extensions;
using Interfaces;
using Market;
using Main;
using Models;
using Models.Request;
using Models.Response;
using Models.WebSockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ViewModels.DataSeries;

public partial class OkxClient : CommonClient
{
	/// <summary>
	/// Decimals that order quantities are rounded to.
	/// </summary>
	private const int ROUND_PRCISION = 8;

	/// <summary>
	/// Only the first account entry of the balance response is used, and nothing happens if the
	/// response, its data or that entry is null.
	/// </summary>
	private async Task SubscribeAccount()
	{
		var balanceResponse = await GetAccountBalance();
		var account = balanceResponse?.Data?.FirstOrDefault();
		if (account != null)
		{
			foreach (var detail in account.Details)
			{
				Asset asset;
				double? availableBalance;
				// A currency that is not yet tracked is skipped when its available balance is
				// exactly zero. A tracked currency is always updated, so a balance that drops to
				// zero is still reported. A null balance does not equal 0.0, so an untracked
				// currency with no balance is still added, with Balance 0.
				if (!SubAccounts["GLOBAL"].ContainsAsset(detail.Currency) && ((availableBalance = detail.AvailableBalance) == 0.0))
				{
					continue;
				}
				else if (!SubAccounts["GLOBAL"].ContainsAsset(detail.Currency))
				{
					asset = new Asset
					{
						AssetName = detail.Currency,
						SubAccount = "GLOBAL"
					};
					SubAccounts["GLOBAL"].AddAsset(asset);
				}
				else
				{
					asset = SubAccounts["GLOBAL"].GetAsset(detail.Currency);
				}

				asset.AssetName = detail.Currency;
				availableBalance = detail.AvailableBalance;
				// A missing available balance is stored as 0.
				asset.Balance = availableBalance.GetValueOrDefault();

				AssetChanged?.Invoke(this, new AssetChangedResponse() { Asset = asset });
			}

			// Raised once per snapshot, after every asset event has been raised.
			AccountChanged?.Invoke(this, new AccountChangedResponse() { Unrealized = account.UnrealizedPnl, Realized = account.TotalEquity });

		}
	}

    #region WebSocket

    #region Order

    /// <summary>
    /// Each entry is handled on its own, and any exception it throws is swallowed so the remaining
    /// entries are still processed.
    /// </summary>
    async void OkxMessage_OrderProcess(OkxOrderResponse orderResponse)
    {
        if (orderResponse?.Data == null || orderResponse.Data.Count == 0) return;

        foreach (var orderData in orderResponse.Data)
        {
            try
            {
                // Filled conditional updates for margin instruments are ignored.
                if (orderData.InstrumentType == "MARGIN" && orderData.State == "filled" && orderData.OrderType == "conditional") continue;

                // Looks up by client order id first and falls back to the exchange order id. Both
                // lookups are linear scans. Updates for orders that are not tracked are dropped.
                var order =
                    _orderCollection.Values.FirstOrDefault(c => c.Guid == orderData.ClientOrderId) ??
                    _orderCollection.Values.FirstOrDefault(c => c.Sid == orderData.OrderId);
                if (order == null) continue;

                if (order.Instrument.Type == InstrumentType.Spot)
                {
                    // For a market order that has filled less than its size, the full size is
                    // used. Otherwise the accumulated fill is used. Example: a market order with 0
                    // filled and size 2 gets Quantity 2. For spot orders AccumulatedFillQuantity
                    // itself is not changed.
                    order.Quantity = order.OrderType == OrderType.Market && order.AccumulatedFillQuantity < orderData.Size.GetValueOrDefault() ? orderData.Size.GetValueOrDefault() : orderData.AccumulatedFillSize;
                    order.Quantity = Math.Round(order.Quantity, ROUND_PRCISION);
                }
                else if (order.Instrument.Type == InstrumentType.Swap || order.Instrument.Type == InstrumentType.Futures)
                {
                    // Swap and futures sizes arrive in contracts. ProviderData holds the
                    // instrument as XML, and its CtVal converts contracts to units. Example: 3
                    // contracts with CtVal 0.01 gives Quantity 0.03.
                    var serializer = new XmlSerializer(typeof(OkxInstrument));

                    using (var sr = new StringReader(order.Instrument.ProviderData))
                    {
                        var okxInstrument = (OkxInstrument)serializer.Deserialize(sr);
                        var contractValue = okxInstrument.CtVal;
                        order.Quantity = orderData.Size.GetValueOrDefault() * contractValue;
                        order.AccumulatedFillQuantity = orderData.AccumulatedFillSize * contractValue;
                        order.AccumulatedFillQuantity = Math.Round(order.AccumulatedFillQuantity, ROUND_PRCISION);
                        order.Quantity = Math.Round(order.Quantity, ROUND_PRCISION);
                    }
                }

                // Quantities above are refreshed even for filled orders, but a filled order's
                // state, prices and event are frozen from here on.
                if (order.OrderState == OrderState.Filled) continue;

                order.OrderState = GetOrderState(orderData.State);
                if (order.OrderState == OrderState.Filled)
                {
                    order.OrderFillDate = orderData.UpdateTime;
                    order.FillPrice = orderData.AveragePrice;
                }

                // Set to Spot for every order, whatever the instrument type.
                order.AccountType = AccountType.Spot;

                switch (order.OrderType)
                {
                    case OrderType.Limit:

                        order.LimitPrice = orderData.Price.GetValueOrDefault();
                        order.QuoteQuantity = order.Quantity*order.LimitPrice;
                        break;

                    case OrderType.StopLimit:

                        // Prefers the stop-loss trigger price, then the trigger price, then 0.
                        order.StopPrice = orderData.StopLossTriggerPrice ?? orderData.TriggerPrice.GetValueOrDefault();
                        // Falls back from the stop-loss price to the order price to the trigger
                        // price, then 0.
                        order.LimitPrice = orderData.StopLossPrice ?? orderData.Price ?? orderData.TriggerPrice.GetValueOrDefault();
                        order.QuoteQuantity = order.Quantity * order.LimitPrice;

                        // A "trigger" update means the stop has fired. The stop order is marked
                        // filled, and a Limit clone in state New is stored at the ClientOrderId
                        // key, replacing any entry already there, and reported first. The original
                        // is reported afterwards by the final event.
                        if (orderData.OrderType == "trigger")
                        {
                            order.OrderState = OrderState.Filled;
                            var newOrder = (Order)order.Clone();
                            newOrder.Guid = orderData.ClientOrderId;
                            newOrder.OrderType = OrderType.Limit;
                            newOrder.LimitPrice =  orderData.Price.GetValueOrDefault();
                            newOrder.OrderState = OrderState.New;
                            newOrder.Sid = orderData.OrderId;
                            _orderCollection[newOrder.Guid] = newOrder;
                            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse() { Order = newOrder });
                        }

                        break;

                    case OrderType.StopMarket:

                        order.StopPrice = orderData.StopLossTriggerPrice ?? orderData.TriggerPrice.GetValueOrDefault();

                        // market price depend on stop price
                        if (order.Instrument.Type == InstrumentType.Spot && order.OrderAction == OrderAction.Buy)
                        {
                            // For a spot buy, the stored quantity is treated as a quote amount and
                            // converted to base units at the stop price. Example: 100 / 25000
                            // gives 0.004.
                            order.QuoteQuantity = order.Quantity;
                            order.Quantity = order.Quantity / order.StopPrice;
                            order.Quantity = Math.Round(order.Quantity, ROUND_PRCISION);
                        }
                        else if (order.Instrument.Type == InstrumentType.Futures)
                        {
                            // Applies only to futures. Swap stop-market orders keep QuoteQuantity
                            // unchanged.
                            order.QuoteQuantity = order.Quantity * order.StopPrice;
                        }

                        if (orderData.OrderType == "trigger") order.OrderState = OrderState.Filled;

                        break;

                    default:
                        break;
                }

                // Raised for every matched, non-filled order, even if nothing in it changed.
                OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse() { Order = order });
            }
            catch (Exception)
            {
            }
        }
    }

    #endregion


    #region Position

    /// <summary>
    /// Each position entry is handled on its own, and an exception in one is logged without
    /// stopping the rest.
    /// </summary>
    async void OkxMessage_PositionProcess(OkxPositionWebsocketResponse positionResponse)
    {
        if (positionResponse.Data == null || positionResponse.Data.Count == 0) return;

        foreach (OkxPosition okxPosition in positionResponse.Data)
        {
            try
            {
                Position instrumentPosition;

                if (!_positionCollection.ContainsKey(okxPosition.InstId))
                {
                    // An unknown instrument id with a zero average price is not tracked, so
                    // updates for positions that are already closed create nothing.
                    if (okxPosition.AvgPx == 0.0) continue;

                    instrumentPosition = new Position();
                    _positionCollection.Add(okxPosition.InstId, instrumentPosition);
                }
                else instrumentPosition = _positionCollection[okxPosition.InstId];

                var previousMarketPosition = instrumentPosition.MarketPosition;
                var previousQuantity = instrumentPosition.Quantity;
                var previousPrice = instrumentPosition.AverageEntryPrice;
                var previousUnrealized = instrumentPosition.Unrealized;

                var changed = false;
                if (okxPosition.Pos > 0.0) instrumentPosition.MarketPosition = MarketPosition.Long;
                else if (okxPosition.Pos < 0.0) instrumentPosition.MarketPosition = MarketPosition.Short;
                else instrumentPosition.MarketPosition = MarketPosition.Flat;

                // Every position is resolved as a Swap instrument, first by lookup and then by
                // creation. If both fail, the entry is logged and skipped, but its MarketPosition
                // has already been overwritten above.
                instrumentPosition.Instrument = (await GetNativeInstrument(okxPosition.InstId, InstrumentType.Swap)) ??
                                                await TryCreateInstrument(okxPosition.InstId, InstrumentType.Swap);
                if (instrumentPosition.Instrument == null)
                {
                    if (instrumentPosition.Instrument == null)
                    {
                        LogController.Print($"Instrument {okxPosition.InstId} not found", false);
                        continue;
                    }
                }

                var serializer = new XmlSerializer(typeof(OkxInstrument));

                instrumentPosition.AverageEntryPrice = okxPosition.AvgPx;
                instrumentPosition.Price = okxPosition.Last;
                instrumentPosition.Unrealized = okxPosition.Upl;
                instrumentPosition.EntryDate = okxPosition.CTime;
                if (instrumentPosition.Instrument != null)
                {
                    using (var sr = new StringReader(instrumentPosition.Instrument.ProviderData))
                    {
                        var contractValue = ((OkxInstrument)serializer.Deserialize(sr))?.CtVal;
                        // Quantity is the absolute contract count times CtVal. Example: Pos -5
                        // with CtVal 0.1 gives Short with Quantity 0.5. A missing CtVal gives 0.
                        instrumentPosition.Quantity = Math.Abs(okxPosition.Pos * contractValue.GetValueOrDefault());
                        // Only changes in direction, quantity, entry price or unrealized PnL
                        // count. A new last price alone raises no event.
                        changed = previousMarketPosition != instrumentPosition.MarketPosition || previousQuantity != instrumentPosition.Quantity || previousPrice != instrumentPosition.AverageEntryPrice || (previousUnrealized != instrumentPosition.Unrealized);
                    }
                }

                if (changed)
                {
                    // A zero entry price is treated as a closed position: live candle data is
                    // unsubscribed and unrealized PnL is cleared before the event. Otherwise the
                    // subscription is requested on each change.
                    if (instrumentPosition.AverageEntryPrice == 0.0)
                    {
                        var dataSeriesTemplate = new DataSeriesParamsEmpty
                        {
                            DataSeriesType = DataSeriesType.Candle,
                            DataSeriesValue = 1,
                            Instrument = instrumentPosition.Instrument
                        };
                        UnSubscribeFromLive(GetLiveDataRequest(dataSeriesTemplate), UpdateLive);
                        instrumentPosition.Unrealized = 0.0;
                    }
                    else
                    {
                        var dataSeriesTemplate = new DataSeriesParamsEmpty
                        {
                            DataSeriesType = DataSeriesType.Candle,
                            DataSeriesValue = 1,
                            Instrument = instrumentPosition.Instrument
                        };
                        SubscribeToLive(GetLiveDataRequest(dataSeriesTemplate), UpdateLive);
                    }
                }

                if (changed)
                {
                    // Dispatcher.Invoke blocks until PositionHandler has run on the UI thread, so
                    // handlers see the position before it is removed.
                    Application.Current.Dispatcher.Invoke(() => PositionHandler(instrumentPosition));
                    if (instrumentPosition.Quantity == 0.0)
                    {
                        // After removal, the next update for this id goes through the new-position
                        // path again and needs a non-zero average price.
                        _positionCollection.Remove(okxPosition.InstId);
                    }
                }
            }
            catch (Exception ex)
            {
                LogController.Print($"Error Position update {ex.Message}", false);
            }

        }
    }

    /// <summary>
    /// Reports a changed position.
    /// </summary>
    private void PositionHandler(Position position)
    {
        PositionChanged?.Invoke(this, new PositionChangedResponse() { Position = position });
    }

    #endregion

    #endregion
}
