/*
 * Loads the account's existing futures positions and its spot and futures balances, and sends
 * signed PATCH requests that amend orders. GetExistingPositions stores each non-flat contract in
 * _positionCollection, raises PositionChanged, then subscribes to one-unit candles for its
 * instrument. GetAccountBalance copies balances into the Spot and Futures entries of SubAccounts,
 * raising AssetChanged only when an asset is seen for the first time. Both amend methods compute
 * one Unix-seconds timestamp and sign it together with the method, path, query and body, then send
 * that timestamp and signature with the JSON body.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Models.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        private async Task GetExistingPositions()
        {
            var response = await GetPositionsResponse();
            if (response != null)
            {
                // A contract passes if it holds a long or short size, or if it has positive
                // HistoryPnl even while flat.
                foreach (var pos in response.Where(x => x.HistoryPnl > 0 || x.Size > 0 || x.Size < 0))
                {
                    var position = new Position();
                    // The position goes into the collection, keyed by contract, before its
                    // instrument is resolved, so a contract skipped further down still stays in
                    // the collection without an instrument.
                    _positionCollection.Add(pos.Contract, position);
                    position.Quantity = pos.Size;
                    // A size of zero is not greater than zero, so it falls to Short here.
                    position.MarketPosition = pos.Size > 0 ? MarketPosition.Long : MarketPosition.Short;

                    // Size is signed and direction lives in MarketPosition, as the position updates
                    // of the socket read it, so only the magnitude is stored; a size of -3 becomes
                    // a short quantity of 3.
                    position.Quantity = Math.Abs(position.Quantity);

                    // A cached or known instrument is tried first; TryCreateInstrument is only the
                    // fallback when that lookup returns null.
                    position.Instrument = await GetNativeInstrument(pos.Contract, Constants.FUTURE);
                    if (position.Instrument == null)
                    {
                        position.Instrument = await TryCreateInstrument(pos.Contract, Constants.FUTURE);
                    }
                    if (position.Instrument == null)
                    {
                        LogController.Print("Unable to retrieve instrument information for " + pos.Contract, true);
                        continue;
                    }
                    position.AverageEntryPrice = pos.MarkPrice;
                    position.Unrealized = pos.UnrealisedPnl;
                    // Listeners receive the position before its live candle subscription starts.
                    PositionChanged?.Invoke(this, new PositionChangedResponse
                    {
                        Position = position
                    });

                    // One-unit candles on the position's instrument feed UpdateLive through the
                    // live subscription.
                    var dataReq = new DataSeriesParamsEmpty
                    {
                        DataSeriesType = DataSeriesType.Candle,
                        DataSeriesValue = 1,
                        Instrument = position.Instrument
                    };

                    SubscribeToLive(GetLiveDataRequest(dataReq), UpdateLive);
                }
            }
        }

        private async Task GetAccountBalance()
        {
            // The three fetches run one after another; the margin result is awaited but thrown
            // away.
            var spot = await GetSpotAssets();
            var futures = await GetFuturesAssets();
            _ = await GetMarginAssets();
            if (spot != null && spot.Count > 0)
            {
                // Both totals stay zero, so AccountChanged always reports zero unrealized and
                // realized PnL here.
                double totalUnrealizedPnl = 0;
                double totalRealizedPnl = 0;
                AccountChanged?.Invoke(this, new AccountChangedResponse
                {
                    Unrealized = totalUnrealizedPnl,
                    Realized = totalRealizedPnl
                });

                if (spot.Any())
                {
                    foreach (var balance in spot)
                    {
                        // An unseen currency becomes a new Spot asset and raises AssetChanged; a
                        // known one only has its Balance overwritten with Available, with no
                        // event.
                        if (!SubAccounts[AccountTypes.Spot].ContainsAsset(balance.Currency))
                        {
                            var asset = new Asset
                            {
                                AssetName = balance.Currency,
                                Balance = balance.Available,
                                SubAccount = AccountTypes.Spot
                            };
                            SubAccounts[AccountTypes.Spot].AddAsset(asset);
                            AssetChanged?.Invoke(this, new AssetChangedResponse
                            {
                                Asset = asset
                            });
                        }
                        else
                        {
                            SubAccounts[AccountTypes.Spot].GetAsset(balance.Currency).Balance = balance.Available;
                        }
                    }
                }
            }
            // The futures response is a single record carrying one currency, not a list, so at
            // most one Futures asset is added or updated per call.
            if (futures != null)
            {
                const double totalUnrealizedPnl = 0;
                const double totalRealizedPnl = 0;
                AccountChanged?.Invoke(this, new AccountChangedResponse
                {
                    Unrealized = totalUnrealizedPnl,
                    Realized = totalRealizedPnl
                });

                // This follows the same add-or-update rule as the spot loop: an event fires only
                // for a newly added asset.
                if (!SubAccounts[AccountTypes.Futures].ContainsAsset(futures.currency))
                {
                    var asset = new Asset
                    {
                        AssetName = futures.currency,
                        Balance = futures.available,
                        SubAccount = AccountTypes.Futures
                    };
                    SubAccounts[AccountTypes.Futures].AddAsset(asset);
                    AssetChanged?.Invoke(this, new AssetChangedResponse
                    {
                        Asset = asset
                    });
                }
                else
                {
                    SubAccounts[AccountTypes.Futures].GetAsset(futures.currency).Balance = futures.available;
                }
            }
        }

        public async Task<FutureOrder> AmendTriggerFuturesOrder(AmendFutureOrderRequest amendruPrice)
        {
            // Size and Price are checked before anything is signed or sent.
            Guard.AgainstNull(amendruPrice.Size, null);
            Guard.AgainstNull(amendruPrice.Price, null);
            var e = Gateio.GateIoEndpoints.GetSpotOrders(IsTestMode);
            // The same seconds value goes into the signature and the request, so the two must not
            // be taken from separate clock reads.
            var unixTimestampInSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The signature covers the HTTP method, the path, the timestamp, the query and the
            // request object as the body.
            var sign = GetSignedStringValue<object>(e.HttpMethod.Method,
                e.Uri.AbsolutePath,
                unixTimestampInSeconds,
                e.Uri.Query,
                body: amendruPrice);

            var content = new StringContent(JsonConvert.SerializeObject(amendruPrice), Encoding.UTF8, "application/json");

            // The result is read from the response under Constants.ResultKey and deserialized as a
            // FutureOrder.
            var res = await _apiProcessor.ProcessPatchRequest<FutureOrder>(e,
                Constants.ResultKey,
                content: content,
                unixTimestampInSeconds.ToString(), sign)
            ;

            return res;
        }

        public async Task<SpotOrder?> AmendSpotOrder(string orderId, AmendSpotOrderRequest amendruLimit)
        {
            Guard.AgainstNull(amendruLimit.Amount, null);
            // The order id is part of the endpoint, so it ends up in the signed path.
            var e = Gateio.GateIoEndpoints.AmendSpotOrder(orderId, IsTestMode);
            var unixTimestampInSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sign = GetSignedStringValue(e.HttpMethod.Method,
                e.Uri.AbsolutePath,
                unixTimestampInSeconds,
                e.Uri.Query,
                body: amendruLimit);

            var content = new StringContent(JsonConvert.SerializeObject(amendruLimit), Encoding.UTF8, "application/json");

            var res = await _apiProcessor.ProcessPatchRequest<SpotOrder>(e,
                Constants.ResultKey,
                content: content,
                unixTimestampInSeconds.ToString(), sign)
            ;

            return res;
        }

        /// <summary>
        /// Requests that are not a SubmitOrderRequest return without doing anything. If
        /// TradingOptions is not CommonTradingOptions, the as cast passes null to the typed
        /// overload.
        /// </summary>
        public override async Task SubmitOrder(IRequest requestt)
        {
            if (requestt is SubmitOrderRequest soReq)
            {
                var tradingOptions = soReq.TradingOptions as CommonTradingOptions;
                await SubmitOrder(soReq.Order, tradingOptions);
            }
        }
    }
}
