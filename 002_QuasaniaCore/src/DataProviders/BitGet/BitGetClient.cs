/*
 * Part of a BitGet exchange client that turns user-data websocket messages into updates of the
 * terminal's orders, positions and sub-account balances. The constructor attaches a handler to
 * each message kind of a UserDataWebSocketMessages dispatcher, then builds the sub-accounts that
 * the balance handlers write into. The order handlers look up orders already held in
 * _orderCollection by client order id, update only those, and raise OrderStatusChanged. The
 * balance handlers create or update assets in the Spot, Futures or Cross sub-account and raise
 * AssetChanged for each, then AccountChanged once. The positions handler maintains
 * _positionCollection, starts or stops a live candle feed per instrument, and zeroes positions the
 * exchange no longer reports.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quasania.Chart.Interfaces;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.WebSockets;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.ViewModels;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.DataProviders.BitGet
{
    // The sub-account names below come from the terminal's AccountType.
    using CoreEnums = Quasania.Core.Enums;

    public partial class BitGetClient : CommonClient
    {

        /// <summary>
        /// Public string constants that give the spot instrument type, plus a default futures
        /// product and margin coin; the margin coin is in lower case.
        /// </summary>
        public const string SPOT_INSTRUMENT_TYPE = "SPOT";
        public const string DEFAULT_FUTURES_PRODUCT = "USDT-FUTURES";
        public const string DEFAULT_MARGIN_COIN = "usdt";

        /// <summary>
        /// Dispatcher that raises one event per user-data message kind; the constructor creates it
        /// and attaches this class's handlers, so it lives as long as the client.
        /// </summary>
        private readonly UserDataWebSocketMessages _UserDataMessagesHandler;
        /// <summary>
        /// Maps each order-book callback to the request it was subscribed with, so a callback can
        /// be matched to its request; a concurrent dictionary lets websocket and caller threads
        /// touch it at once.
        /// </summary>
        private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _lastInstrumentOrderBookSubscriptions = new();
        private DisposableBitGetWebSocketClient _UserDataClient;
        private string _ListenKey;
        private double _AccountBalance;
        private Guid _AccountProviderId;
        /// <summary>
        /// Handlers are attached before the optional configuration runs, so messages that arrive
        /// during configuration are not lost. SubAccounts is then replaced with the Swap, Futures,
        /// Options, Spot and Cross entries (the balance handlers write to Spot, Futures and Cross),
        /// which drops anything configuration may have put there.
        /// </summary>
        public BitGetClient(ClientConfiguration configuration = null)
        {
            // Order quantities on this exchange can be stated either in the base currency or in
            // the quote currency, so both kinds are offered.
            QntTypes = new List<Quasania.Core.Market.QntType> { Quasania.Core.Market.QntType.BaseCurrency, Quasania.Core.Market.QntType.QuoteCurrency };
            // Created before Configure runs, because the handler attachments below must exist
            // before any message is read.
            _UserDataMessagesHandler = new UserDataWebSocketMessages();
            _UserDataMessagesHandler.SnapshotMessageHandler += OnDepthIncreasedFutures;
            _UserDataMessagesHandler.UpdateMessageHandler += OnDepthUpdatedFutures;
            _UserDataMessagesHandler.SpotOrdersMessageHandler += OnSpotOrderChange;
            _UserDataMessagesHandler.SpotPriceTriggeredOrdersMessageHandler += OnSpotPriceTriggeredOrdersMessage;
            _UserDataMessagesHandler.FuturesOrdersMessageHandler += OnFuturesOrderChange;
            _UserDataMessagesHandler.FuturesPriceTriggeredOrdersMessageHandler += OnFuturesPriceTriggeredOrdersMessage;
            _UserDataMessagesHandler.PositionsMessageHandler += OnPositionsMessage;
            _UserDataMessagesHandler.MarginCrossOrdersMessageHandler += OnMarginCrossOrdersMessage;
            _UserDataMessagesHandler.SpotBalanceMessageHandler += OnSpotBalanceMessage;
            _UserDataMessagesHandler.MarginCrossBalanceMessageHandler += OnMarginCrossBalanceMessage;
            _UserDataMessagesHandler.FuturesBalanceMessageHandler += OnFuturesBalanceMessage;
            // A null configuration skips Configure, leaving the client unconfigured until it is
            // set up later.
            if (configuration != null)
            {
                Configure(configuration);
            }
            // Keys are the Description() strings of AccountType, and the balance handlers index
            // this dictionary with the same strings, so the key text must match on both sides or
            // the lookup throws.
            SubAccounts = new Dictionary<string, Market.SubAccount>(){
                { CoreEnums.AccountType.Swap.Description(), new Market.SubAccount(){Name = CoreEnums.AccountType.Swap.Description()}},
                { CoreEnums.AccountType.Futures.Description(), new Market.SubAccount(){Name = CoreEnums.AccountType.Futures.Description()}},
                { CoreEnums.AccountType.Options.Description(), new Market.SubAccount(){Name = CoreEnums.AccountType.Options.Description()}},
                { CoreEnums.AccountType.Spot.Description(), new Market.SubAccount(){Name = CoreEnums.AccountType.Spot.Description()}},
                { CoreEnums.AccountType.Cross.Description(), new Market.SubAccount(){Name = CoreEnums.AccountType.Cross.Description()}}
            };
        }

        /// <summary>
        /// Copies each coin's available amount from a cross-margin balance message into the Cross
        /// sub-account.
        /// </summary>
        private void OnMarginCrossBalanceMessage(BitGetResponse<MarginCrossBalanceResponseItem> obj)
        {
            // Null or empty messages change nothing and raise no events.
            if (obj != null && obj.Data.Any())
            {
                foreach (var item in obj.Data)
                {
                    try
                    {
                        Market.Asset asset;
                        // A coin not yet known is created only when its available amount is
                        // non-zero; a known coin is always updated, even to zero. Example: BTC
                        // first arrives with 0, so nothing is added and no event fires; then 0.5
                        // arrives, so an asset is created; a later 0 sets that asset's balance to
                        // 0 and still raises AssetChanged.
                        if (!SubAccounts[CoreEnums.AccountType.Cross.Description()].ContainsAsset(item.Coin))
                        {
                            if (item.Available == 0)
                            {
                                continue;
                            }
                            asset = new Market.Asset();
                            asset.AssetName = item.Coin;
                            asset.Balance = item.Available;
                            asset.SubAccount = CoreEnums.AccountType.Cross.Description();
                            SubAccounts[CoreEnums.AccountType.Cross.Description()].AddAsset(asset);
                        }
                        else
                        {
                            asset = SubAccounts[CoreEnums.AccountType.Cross.Description()].GetAsset(item.Coin);
                            asset.Balance = item.Available;
                        }
                        // Raised per coin, after the asset has been stored, so listeners can read
                        // it back from SubAccounts.
                        AssetChanged?.Invoke(this, new AssetChangedResponse()
                        {
                            Asset = asset
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // AccountChanged is raised once per non-empty message, after all coins, with both
                // figures set to zero.
                double realized = 0;
                double unrealized = 0;
                AccountChanged?.Invoke(this, new AccountChangedResponse()
                {
                    Realized = realized,
                    Unrealized = unrealized
                });
            }
        }
        /// <summary>
        /// Returns two entries, the Spot and Swap descriptions, out of the five sub-accounts built
        /// in the constructor.
        /// </summary>
        public override string[] GetSupportedTypes()
        {
            return new string[] { AccountType.Spot.Description(), AccountType.Swap.Description() };
        }

        /// <summary>
        /// Updates orders the terminal already tracks from cross-margin order messages; items whose
        /// ClientOid is not in _orderCollection are ignored and raise nothing.
        /// </summary>
        private void OnMarginCrossOrdersMessage(BitGetResponse<MarginCrossOrderResponseItem> response)
        {
            if (response != null && response.Data.Any())
            {
                foreach (var item in response.Data)
                {
                    try
                    {
                        Market.Order order = null;
                        if (_orderCollection.ContainsKey(item.ClientOid))
                        {
                            order = _orderCollection[item.ClientOid];
                        }
                        if (order != null)
                        {
                            var fillPrice = item.FillPrice;
                            var orderPrice = 0.0;
                            // The side is taken from the message before the quantity branch below
                            // reads OrderAction, so a Limit order's quantity follows the side the
                            // exchange reports.
                            order.OrderAction = item.Side == BitGetOrderSide.buy ? OrderAction.Buy : OrderAction.Sell;
                            if (order.OrderType == OrderType.Limit)
                            {
                                // For Limit orders a buy is sized in QuoteSize and a sell in
                                // BaseSize, matching the two quantity kinds in QntTypes.
                                if (order.OrderAction == OrderAction.Buy)
                                {
                                    order.Quantity = item.QuoteSize;
                                }
                                else
                                {
                                    order.Quantity = item.BaseSize;
                                }
                            }
                            else
                            {
                                order.Quantity = item.BaseSize > 0 ? item.BaseSize : item.BaseSize * 16;
                            }
                            // GetStatus maps the exchange status string to an OrderState, and the
                            // state chooses below between fill data and price data.
                            order.OrderState = GetStatus(item.Status);
                            order.AccountType = AccountType.Cross;
                            // OrderId arrives as text; if it does not parse as a long, the
                            // exception skips this item through the catch, and no
                            // OrderStatusChanged is raised for it.
                            order.RealId = long.Parse(item.OrderId);
                            order.IsMargin = true;
                            if (order.OrderState == OrderState.Filled)
                            {
                                // UpdateTime is read as Unix seconds. Example: 1700000000 becomes
                                // a DateTime in November 2023, taken as UTC.
                                order.OrderFillDate = DateTimeOffset.FromUnixTimeSeconds(item.UpdateTime).DateTime;
                                order.FillPrice = fillPrice;
                            }
                            else
                            {
                                // Unfilled orders only refresh prices; which fields are set
                                // depends on the order type, and other types keep their prices.
                                if (order.OrderType == OrderType.Limit)
                                {
                                    order.LimitPrice = item.Price;
                                }

                                if (order.OrderType == OrderType.TakeProfitLimit)
                                {
                                    // For a cross take-profit limit order, the limit price and the
                                    // stop price are both taken from the same Price field.
                                    order.LimitPrice = item.Price;
                                    order.StopPrice = item.Price;
                                }

                                if (order.OrderType == OrderType.TakeProfitMarket)
                                {
                                    order.StopPrice = orderPrice;
                                }
                            }
                            // Raised once per matched order, after all fields have been set.
                            OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse()
                            {
                                Order = order
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Keeps _positionCollection in step with a positions message, keyed by instrument id; a
        /// message with an empty array closes every tracked position.
        /// </summary>
        private void OnPositionsMessage(BitGetResponse<PositionsResponseItem> response)
        {
            if (response != null)
            {
                if (response.Data.Any())
                {
                    foreach (var item in response.Data)
                    {
                        try
                        {
                            Market.Position position = null;
                            // An unknown instrument whose average open price is 0 is skipped, so
                            // only positions with an entry price are added; known instruments are
                            // always updated.
                            if (!_positionCollection.ContainsKey(item.InstId))
                            {
                                if (item.OpenPriceAvg == 0)
                                {
                                    continue;
                                }
                                position = new Market.Position();
                                _positionCollection.Add(item.InstId, position);
                            }
                            else
                            {
                                position = _positionCollection[item.InstId];
                            }
                            // Quantity is taken from Total and made positive after the side is
                            // read, so the sign is carried by MarketPosition alone. Example: Total
                            // -2 with a short hold side gives Short and Quantity 2.
                            position.Quantity = (double)item.Total;
                            position.MarketPosition = item.HoldSide == PositionHoldSide.Long ? MarketPosition.Long : MarketPosition.Short;
                            position.Quantity = Math.Abs(position.Quantity);
                            // The instrument lookup blocks on its task; when it returns null,
                            // TryCreateInstrument is tried once, and if that is null too the item
                            // is logged and left.
                            position.Instrument = GetNativeInstrument(item.InstId, BitGetConst.FUTURE).Result;
                            // Price holds the liquidation price from the message, while
                            // AverageEntryPrice holds the average open price.
                            position.Price = item.LiquidationPrice;
                            position.AverageEntryPrice = item.OpenPriceAvg;
                            if (position.Instrument == null)
                            {
                                position.Instrument = TryCreateInstrument(item.InstId, BitGetConst.FUTURE).Result;
                                if (position.Instrument == null)
                                {
                                    LogController.Print("[PositionsMessage] can not create instrument " + item.InstId + "", true);
                                    continue;
                                }
                            }
                            if (position.Instrument != null)
                            {
                                // With no entry price the one-period candlestick live feed is
                                // dropped and Unrealized is zeroed; otherwise the feed is
                                // subscribed with UpdateLive as its callback. Both build the same
                                // request from the instrument, so a subscribe and a later
                                // unsubscribe refer to the same feed.
                                if (position.AverageEntryPrice == 0)
                                {
                                    var dataSeriesParams = new DataSeriesParamsEmpty()
                                    {
                                        DataSeriesType = DataSeriesType.Candlestick,
                                        DataSeriesValue = 1,
                                        Instrument = position.Instrument
                                    };
                                    UnSubscribeFromLive(GetLiveDataRequest(dataSeriesParams), UpdateLive);
                                    position.Unrealized = 0;
                                }
                                else
                                {
                                    var dataSeriesParams = new DataSeriesParamsEmpty()
                                    {
                                        DataSeriesType = DataSeriesType.Candlestick,
                                        DataSeriesValue = 1,
                                        Instrument = position.Instrument
                                    };
                                    SubscribeToLive(GetLiveDataRequest(dataSeriesParams), UpdateLive);
                                }
                            }
                            // Runs synchronously on the WPF dispatcher thread, so the reset is
                            // seen by bound views. If Application.Current is null, the exception
                            // is caught and this item is skipped.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // A zero quantity clears every price field and the value, so a
                                // closed position shows no stale prices.
                                if (position.Quantity == 0)
                                {
                                    position.AverageEntryPrice = 0;
                                    position.Price = 0;
                                    position.AveragePrice = 0;
                                    position.LiquidationPrice = 0;
                                    position.BreakEvenPrice = 0;
                                    position.SetValue(0);
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    //check if exchange isnt returning open positions that are in _positionCollection
                    foreach (var position in _positionCollection.Where(p => !response.Data.Any(f => f.InstId == p.Key)))
                    {
                        // Entries stay in _positionCollection with quantity 0, so they are
                        // reported again on every later message that leaves them out. Example:
                        // tracked BTCUSDT and ETHUSDT, message has only BTCUSDT, so ETHUSDT is
                        // zeroed and PositionChanged fires for it.
                        position.Value.Quantity = 0;
                        PositionChanged?.Invoke(this, new PositionChangedResponse()
                        {
                            Position = position.Value
                        });
                    }
                }
                else
                {
                    //exchange send en empty array so all positions are closed
                    foreach (var position in _positionCollection)
                    {
                        // As above, entries are zeroed but not removed, and each one raises
                        // PositionChanged.
                        position.Value.Quantity = 0;
                        PositionChanged?.Invoke(this, new PositionChangedResponse()
                        {
                            Position = position.Value
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Copies the available amount for each margin coin into the Futures sub-account, keyed by
        /// MarginCoin rather than Coin.
        /// </summary>
        private void OnFuturesBalanceMessage(BitGetResponse<FuturesBalanceResponseItem> obj)
        {
            if (obj != null && obj.Data.Any())
            {
                foreach (var item in obj.Data)
                {
                    try
                    {
                        Market.Asset asset;
                        // Unlike the Spot and Cross handlers, a new margin coin is added even when
                        // its available amount is 0, so a zero balance still creates an asset and
                        // raises AssetChanged.
                        if (!SubAccounts[CoreEnums.AccountType.Futures.Description()].ContainsAsset(item.MarginCoin))
                        {
                            asset = new Market.Asset();
                            asset.AssetName = item.MarginCoin;
                            asset.Balance = item.Available;
                            asset.SubAccount = CoreEnums.AccountType.Futures.Description();
                            SubAccounts[CoreEnums.AccountType.Futures.Description()].AddAsset(asset);
                        }
                        else
                        {
                            asset = SubAccounts[CoreEnums.AccountType.Futures.Description()].GetAsset(item.MarginCoin);
                            asset.Balance = item.Available;
                        }
                        AssetChanged?.Invoke(this, new AssetChangedResponse()
                        {
                            Asset = asset
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // As in the other balance handlers, AccountChanged follows the per-coin events
                // with both figures set to zero.
                double realized = 0;
                double unrealized = 0;
                AccountChanged?.Invoke(this, new AccountChangedResponse()
                {
                    Realized = realized,
                    Unrealized = unrealized
                });
            }
        }

        /// <summary>
        /// Same flow as the Cross handler, but writes to the Spot sub-account: a new coin needs a
        /// non-zero available amount, and a known coin is updated to any value.
        /// </summary>
        private void OnSpotBalanceMessage(BitGetResponse<SpotBalanceResponseItem> obj)
        {
            if (obj != null && obj.Data.Any())
            {
                foreach (var item in obj.Data)
                {
                    try
                    {
                        Market.Asset asset;
                        if (!SubAccounts[CoreEnums.AccountType.Spot.Description()].ContainsAsset(item.Coin))
                        {
                            if (item.Available == 0)
                            {
                                continue;
                            }
                            asset = new Market.Asset();
                            asset.AssetName = item.Coin;
                            asset.Balance = item.Available;
                            asset.SubAccount = CoreEnums.AccountType.Spot.Description();
                            SubAccounts[CoreEnums.AccountType.Spot.Description()].AddAsset(asset);
                        }
                        else
                        {
                            asset = SubAccounts[CoreEnums.AccountType.Spot.Description()].GetAsset(item.Coin);
                            asset.Balance = item.Available;
                        }
                        AssetChanged?.Invoke(this, new AssetChangedResponse()
                        {
                            Asset = asset
                        });
                    }
                    catch (Exception ex)
                    {
                    }
                }
                double realized = 0;
                double unrealized = 0;
                AccountChanged?.Invoke(this, new AccountChangedResponse()
                {
                    Realized = realized,
                    Unrealized = unrealized
                });
            }
        }

        /// <summary>
        /// Updates tracked futures trigger (plan) orders by ClientOid; unknown client ids are
        /// ignored.
        /// </summary>
        private void OnFuturesPriceTriggeredOrdersMessage(BitGetResponse<FuturesPriceTriggeredOrderResponseItem> response)
        {
            if (response != null && response.Data.Any())
            {
                foreach (var item in response.Data)
                {
                    try
                    {
                        Market.Order order = null;
                        if (_orderCollection.ContainsKey(item.ClientOid))
                        {
                            order = _orderCollection[item.ClientOid];
                        }
                        if (order != null)
                        {
                            var fillPrice = 0.0;
                            // Every branch sets Quantity from Size, so futures trigger quantities
                            // are in the same unit whatever the order type or side.
                            if (order.OrderType == OrderType.Limit)
                            {
                                if (order.OrderAction == OrderAction.Buy)
                                {
                                    order.Quantity = item.Size;
                                }
                                else
                                {
                                    order.Quantity = item.Size;
                                }
                            }
                            else if (order.OrderType == OrderType.TakeProfitMarket || order.OrderType == OrderType.TakeProfitLimit)
                            {
                                if (order.OrderAction == OrderAction.Buy)
                                {
                                    order.Quantity = item.Size;
                                }
                                else if (order.OrderAction == OrderAction.Sell)
                                {
                                    order.Quantity = item.Size;
                                }
                            }
                            else
                            {
                                order.Quantity = item.Size;
                            }
                            // Unlike the cross handler, OrderAction is not read from the message
                            // here, so the side stored on the order is kept.
                            order.OrderState = GetStatus(item.Status);
                            order.AccountType = AccountType.Futures;
                            order.RealId = long.Parse(item.OrderId);
                            if (order.OrderState == OrderState.Filled)
                            {
                                // UpdateTime is assigned directly as the fill date, with no
                                // Unix-seconds conversion here.
                                order.OrderFillDate = item.UpdateTime;
                                order.FillPrice = fillPrice;
                            }
                            else
                            {
                                if (order.OrderType == OrderType.Limit)
                                {
                                    order.LimitPrice = item.Price;
                                }
                                // For a futures take-profit limit order, ExecutePrice becomes the
                                // limit price and Price the trigger (stop) price; a take-profit
                                // market order gets only the stop price.
                                if (order.OrderType == OrderType.TakeProfitLimit)
                                {
                                    order.LimitPrice = item.ExecutePrice;
                                    order.StopPrice = item.Price;
                                }
                                if (order.OrderType == OrderType.TakeProfitMarket)
                                {
                                    order.StopPrice = item.Price;
                                }
                            }
                            OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse()
                            {
                                Order = order
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Updates tracked spot trigger orders; unlike the other order handlers it also checks Data
        /// for null before Any(), so a message without data does nothing.
        /// </summary>
        private void OnSpotPriceTriggeredOrdersMessage(BitGetResponse<SpotPriceTriggeredOrderResponseItem> response)
        {
            if (response != null)
            {
                if (response.Data != null && response.Data.Any())
                {
                    foreach (var item in response.Data)
                    {
                        try
                        {
                            Market.Order order = null;
                            if (_orderCollection.ContainsKey(item.ClientOid))
                            {
                                order = _orderCollection[item.ClientOid];
                            }
                            if (order != null)
                            {
                                var fillPrice = 0.0;
                                // Sells and take-profit-limit buys are sized directly from Size.
                                // Other buys treat Size as a quote amount and convert it to base
                                // units at the trigger price, rounded to 8 decimals. Example: Size
                                // 100 at TriggerPrice 25000 gives 0.004.
                                if (order.OrderAction == OrderAction.Sell)
                                {
                                    order.Quantity = item.Size;
                                }
                                else
                                {
                                    if (order.OrderType == OrderType.TakeProfitLimit)
                                    {
                                        order.Quantity = item.Size;
                                    }
                                    else
                                    {
                                        order.Quantity = Math.Round(item.Size / item.TriggerPrice, 8);
                                    }
                                }
                                // As in the other order handlers, a non-numeric OrderId makes
                                // long.Parse throw, and the item is skipped by the catch.
                                order.OrderState = GetStatus(item.Status);
                                order.AccountType = AccountType.Spot;
                                order.RealId = long.Parse(item.OrderId);
                                if (order.OrderState == OrderState.Filled)
                                {
                                    order.OrderFillDate = item.UpdateTime;
                                    order.FillPrice = fillPrice;
                                }
                                else
                                {
                                    if (order.OrderType == OrderType.Limit)
                                    {
                                        order.LimitPrice = item.Price;
                                    }
                                    // For spot trigger orders the stop price comes from
                                    // TriggerPrice, while a take-profit limit's limit price comes
                                    // from Price.
                                    if (order.OrderType == OrderType.TakeProfitLimit)
                                    {
                                        order.LimitPrice = item.Price;
                                        order.StopPrice = item.TriggerPrice;
                                    }
                                    if (order.OrderType == OrderType.TakeProfitMarket)
                                    {
                                        order.StopPrice = item.TriggerPrice;
                                    }
                                }
                                // Raised once per matched spot trigger order, after all fields
                                // have been updated.
                                OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse()
                                {
                                    Order = order
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
        }
    }
}
