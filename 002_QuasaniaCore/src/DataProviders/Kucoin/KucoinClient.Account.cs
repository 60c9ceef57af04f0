/*
 * Reads open futures positions and the balances of the futures, spot and margin accounts, and
 * turns private websocket order and position messages into updates of shared Order and Position
 * objects. Positions are kept in _positionCollection keyed by symbol, and orders in
 * _orderCollection keyed by client order id. Each change is announced through PositionChanged,
 * AssetChanged, AccountChanged or OrderStatusChanged. A position seen for the first time also
 * subscribes the client to one-unit candle live data for its instrument, handled by UpdateLive.
 * Both websocket handlers are async void, so their senders do not wait for them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Mime;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Chart.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Model.Model;
using AccountType = Quasania.Core.Enums.AccountType;

namespace Quasania.Core.DataProviders.Kucoin;

public partial class KucoinClient : CommonClient {
    /// <summary>
    /// Get a list of open futures positions.
    /// </summary>
    private async Task LoadCurrentPositions() {
        var positions = await GetCurrentPositions();
        if (positions.Data.Any()) {
            // Only positions reporting IsOpen are registered; each one is added to
            // _positionCollection under its symbol before its instrument is resolved.
            foreach (var item in positions.Data.Where(p => p.IsOpen)) {
                var position = new Position();
                _positionCollection.Add(item.Symbol, position);

                position.Instrument = await GetNativeInstrument(item.Symbol, Constants.FUTURE);
                // If the native lookup finds nothing, the connection registered in Session under
                // ConnectionId is asked to create the futures instrument.
                if (position.Instrument == null && Session.Instance.GetConnection(ConnectionId) is ConnectionBase client) {
                    position.Instrument = await client.CreateInstrument(item.Symbol, Constants.FUTURE);
                }

                // Contracts are converted to base units with the instrument multiplier, for
                // example -5 contracts times 0.01 gives -0.05, which becomes Short with quantity
                // 0.05. A null multiplier gives a quantity of 0 here, unlike the websocket
                // handler, which uses 1.
                position.Quantity = item.CurrentQty * (position.Instrument.Multiplier ?? 0);
                position.MarketPosition = position.Quantity < 0 ? MarketPosition.Short : MarketPosition.Long;
                position.Quantity = Math.Abs(position.Quantity);
                position.AverageEntryPrice = item.AvgEntryPrice;

                PositionChanged(this,
                    new PositionChangedResponse {
                        Position = position
                    });

                // Subscribes to one-unit candle live data for the position's instrument, so
                // UpdateLive receives its prices.
                var dataSeriesPar = new DataSeriesParamsEmpty {
                    DataSeriesType = DataSeriesType.Candle,
                    DataSeriesValue = 1,
                    Instrument = position.Instrument
                };

                var request = GetLiveDataRequest(dataSeriesPar);
                SubscribeToLive(request, UpdateLive);
            }
        }
    }

    /// <summary>
    /// Get a list of accounts.
    /// </summary>
    private async Task GetCurrentAccountBalance() {
        var balance = await GetFuturesAccountOverview();
        if (balance.Data != null) {
            var asset = new Asset {
                Balance = balance.Data.AvailableBalance,
                AssetName = balance.Data.Currency,
                SubAccount = EnumHelper.Description(KucoinMarketType.Futures),
            };

            // SubAccounts is indexed by the description text of the market type, so an entry for
            // the futures description must already exist.
            SubAccounts[EnumHelper.Description(KucoinMarketType.Futures)].AddAsset(asset);

            AssetChanged?.Invoke(
                this,
                new AssetChangedResponse {
                    Asset = asset
                }
            );

            // Realized is filled from the account equity figure of the overview, not from a
            // realized PnL field.
            AccountChanged?.Invoke(this,
                new AccountChangedResponse {
                    Unrealized = balance.Data.UnrealisedPNL,
                    Realized = balance.Data.AccountEquity
                });
        }

        #region spot

        // Only the trade (spot) accounts are read, as the spot balance handler sorts them. Each one
        // makes a separate request.
        foreach (var item in _subAccountsById.Where(p => p.Value.Contains(Constants.Kucoin.AccountTypes.Trade))) {
            var asset = await GetSpotAccountBalance(item.Key);
            var a = new Asset {
                Balance = asset.Data.Available.Value,
                AssetName = asset.Data.Currency,
                SubAccount = EnumHelper.Description(KucoinMarketType.Spot),
            };

            // Each trade sub-account adds one asset to the spot sub-account and raises one
            // AssetChanged.
            SubAccounts[EnumHelper.Description(KucoinMarketType.Spot)].AddAsset(a);

            AssetChanged?.Invoke(
                this,
                new AssetChangedResponse {
                    Asset = a
                }
            );
        }

        #endregion

        #region margin

        var margin = await GetMarginAccountsAsync();

        if (margin.Data != null) {
            // Margin accounts whose total balance is 0 are skipped, but the asset reports the
            // Available amount, which can be lower than the total balance.
            foreach (var item in margin.Data.Accounts.Where(p => p.Balance != 0)) {
                var asset = new Asset {
                    Balance = item.Available.Value,
                    AssetName = item.Currency,
                    SubAccount = EnumHelper.Description(KucoinMarketType.Margin),
                };

                SubAccounts[EnumHelper.Description(KucoinMarketType.Margin)].AddAsset(asset);

                AssetChanged?.Invoke(
                    this,
                    new AssetChangedResponse {
                        Asset = asset
                    }
                );
            }
        }

        #endregion
    }

    private async Task<BaseApiResponse<OrderResponse>> ModifyOrderPrice(ModifyOrderRequest parameters) {
        // Only the symbol is checked before the parameters are serialized as the JSON body of a
        // POST to the modify endpoint.
        Guard.AgainstNull(parameters.Symbol);

        var endPoint = KucoinEndpoints.Account.ModifySpotOrder();
        HttpContent content = new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, MediaTypeNames.Application.Json);

        return await _apiProcessor.ProcessPostRequest<BaseApiResponse<OrderResponse>>(endPoint, content: content);
    }

    private async void OnOrderResponse(KucoinPrivateWebsocketResponse<OrderWebsocketResponse> data) {
        try {
            // Waits 300 ms before the lookup, so the order is looked up in _orderCollection as it
            // stands after that pause, not as it was when the message arrived.
            await Task.Delay(300);
            Order order = null;
            // Without a client order id, the order is matched by symbol and exchange order id
            // (Sid); a client id that isn't a key in _orderCollection leaves order null and
            // nothing is updated.
            if (data.Data.ClientOid == null) {
                order = _orderCollection.Values.FirstOrDefault(
                    t => t.Instrument.Symbol == data.Data.Symbol
                         && t.Sid == data.Data.OrderId);
            } else if (_orderCollection.ContainsKey(data.Data.ClientOid)) {
                order = _orderCollection[data.Data.ClientOid];
            }

            if (order != null) {
                if (data.Data.Type == KucoinWebsocketOrderType.Canceled) {
                    // After a second pause, a cancel whose OrderId differs from the order's
                    // current Sid is dropped, so a cancel for an exchange id the order no longer
                    // carries does not change it.
                    await Task.Delay(300);
                    if (order.Sid != data.Data.OrderId) {
                        return;
                    }
                }

                // Futures margin orders take their quantity from the field that fits the event:
                // the filled size for cancel, match and update, the matched size and price for a
                // fill, and the full size and price otherwise. Other futures orders take the size
                // as is, while non-futures sizes are scaled by the multiplier.
                if (order.Instrument.Type == Constants.FUTURE) {
                    if (order.IsMargin) {
                        switch (data.Data.Type) {
                            case KucoinWebsocketOrderType.Canceled:
                                order.Quantity = data.Data.FilledSize ?? 0;
                                break;
                            case KucoinWebsocketOrderType.Filled:
                                order.Quantity = data.Data.MatchSize ?? 0;
                                order.FillPrice = data.Data.MatchPrice ?? 0;
                                break;
                            case KucoinWebsocketOrderType.Match:
                            case KucoinWebsocketOrderType.Update:
                                order.Quantity = data.Data.FilledSize ?? 0;
                                break;
                            default:
                                order.Quantity = data.Data.Size ?? +0;
                                order.FillPrice = data.Data.Price ?? 0;
                                break;
                        }
                    } else {
                        order.Quantity = data.Data.Size ?? +0;
                    }
                } else {
                    order.Quantity = (data.Data.Size ?? +0) * (order.Instrument.Multiplier ?? 0);
                }

                // An order already in Execute state is not overwritten by a later message that
                // maps to Cancelled; every other message updates the state from the filled and
                // remaining sizes.
                if (order.OrderState != OrderState.Execute || ParseOrderState(data.Data.Type, 0, 0) != OrderState.Cancelled) {
                    order.AccountType = AccountType.FUTURES;
                    order.OrderState = ParseOrderState(data.Data.Type, data.Data.FilledSize ?? 0, data.Data.RemainSize ?? 0);
                    if (order.OrderState == OrderState.Execute) {
                        var timestamp = data.Data.OrderTime;
                        // OrderTime is divided by 1000 at most twice to reach milliseconds, for
                        // example 1,700,000,000,000,000,000 becomes 1,700,000,000,000,000 and then
                        // 1,700,000,000,000.
                        if (timestamp > 1000000000000) {
                            timestamp /= 1000;
                        }

                        if (timestamp > 1000000000000) {
                            timestamp /= 1000;
                        }

                        order.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).DateTime;
                        order.FillPrice = data.Data.Price ?? 0;
                        if (!order.IsMargin) {
                            order.FillPrice = data.Data.Price ?? 0;
                        }
                    } else if (order.OrderType == OrderType.Limit) {
                        order.LimitPrice = data.Data.Price ?? 0;
                    } else if (data.Data.OrderType == KucoinOrderType.Stop) {
                        order.StopPrice = 0;
                    }

                    // The Kucoin order type is mapped onto the local one, with Stop becoming
                    // StopMarket; other types leave OrderType unchanged.
                    if (data.Data.OrderType == KucoinOrderType.Limit) {
                        order.OrderType = OrderType.Limit;
                    } else if (data.Data.OrderType == KucoinOrderType.Market) {
                        order.OrderType = OrderType.Market;
                    } else if (data.Data.OrderType == KucoinOrderType.Stop) {
                        order.OrderType = OrderType.StopMarket;
                    }

                    // Raised for each message that passes the state check, with the shared order
                    // object that was just changed.
                    OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });
                }
            }
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Also async void. Any failure is swallowed by the catch below; an unknown instrument
    /// registers no position.
    /// </summary>
    private async void OnPositionResponse(KucoinPrivateWebsocketResponse<KucoinPositionResponse> data) {
        var response = data.Data;
        try {
            // The first message for a symbol creates, registers and subscribes a position; later
            // messages only update the stored position in place.
            if (!_positionCollection.ContainsKey(response.Symbol)) {
                var position = new Position();
                _positionCollection.Add(response.Symbol, position);

                position.Instrument = await GetNativeInstrument(response.Symbol, Constants.FUTURE);
                // An unknown instrument leaves no position behind, so a later update creates it.
                if (position.Instrument == null) {
                    _positionCollection.Remove(response.Symbol);
                    return;
                }
                // Here a null multiplier counts as 1, so CurrentQty is used unchanged, for example
                // 3 contracts give quantity 3, Long.
                position.Quantity = response.CurrentQty * (position.Instrument.Multiplier ?? 1);
                position.MarketPosition = position.Quantity < 0 ? MarketPosition.Short : MarketPosition.Long;
                position.Quantity = Math.Abs(position.Quantity);
                position.AverageEntryPrice = (double)response.AvgEntryPrice;
                PositionChanged(this,
                    new PositionChangedResponse {
                        Position = position
                    });

                var dataSeriesPar = new DataSeriesParamsEmpty {
                    DataSeriesType = DataSeriesType.Candle,
                    DataSeriesValue = 1,
                    Instrument = position.Instrument
                };

                // Only a newly created position subscribes to live candles, so repeated updates
                // don't add subscriptions.
                var request = GetLiveDataRequest(dataSeriesPar);
                SubscribeToLive(request, UpdateLive);
            } else {
                // The stored object is changed in place, so holders of it from earlier
                // PositionChanged events see the new values too.
                var position = _positionCollection[response.Symbol];
                position.Quantity = response.CurrentQty * (position.Instrument.Multiplier ?? 1);
                position.MarketPosition = position.Quantity < 0 ? MarketPosition.Short : MarketPosition.Long;

                position.Quantity = Math.Abs(position.Quantity);
                // The average entry price is converted to double before it is stored, the same as
                // in the creation branch.
                position.AverageEntryPrice = (double)response.AvgEntryPrice;

                PositionChanged(this,
                    new PositionChangedResponse {
                        Position = position
                    });
            }
        } catch (Exception) {
        }
    }
}
