/*
 * Synchronizes local account state with the exchange over REST and pushes the results out through
 * the PositionChanged, AccountChanged and AssetChanged events. Positions are kept in
 * _positionCollection keyed by contract code, so the REST refresh and pushed updates reuse and
 * mutate the same Position objects instead of creating duplicates. Each position is given an
 * instrument, which is looked up natively and created if needed, and is then subscribed to a
 * one-unit Range live series. Balances are rebuilt from scratch on every refresh: futures totals
 * first, then cross-margin assets, then spot assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Model.Model;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// Pulls all futures positions and publishes each open one, skipping rows with a zero or
        /// negative PositionSize.
        /// </summary>
        public async Task UpdateAccountSoteData()
        {
            var positions = await this.GetPositions();
            if (positions?.Data != null &&
                positions.Data.Any())
            {
                foreach (var x in positions.Data.Where(c => c.PositionSize > 0))
                {
                    // An existing entry is reused so event consumers keep the same Position
                    // instance across refreshes. A new entry is registered before its instrument
                    // is resolved, so it stays in the collection even when the lookup fails.
                    Position p = new Position();
                    if (this._positionCollection.ContainsKey(x.ContractCode))
                        p = this._positionCollection[x.ContractCode];
                    else
                        this._positionCollection.Add(x.ContractCode, p);
                    // Attach Instrument
                    p.Instrument = await GetNativeInstrument(x.ContractCode, Constants.FUTURE);
                    if (p.Instrument == null)
                    {
                        // This is the fallback when the native lookup finds nothing. If creation
                        // also fails, the position is logged and skipped, and no event or
                        // subscription is made for it.
                        p.Instrument = await TryCreateInstrument(x.ContractCode, Constants.FUTURE);
                        
                        if (p.Instrument == null)
                        {
                            LogController.Print($"Instrument {x.ContractCode} not found!", true);
                            continue;
                        }
                    }

                    // PositionSize counts contracts and is converted to units through MinLotSize.
                    // For example, 5 contracts with a MinLotSize of 0.01 give 0.05. A null
                    // MinLotSize yields 0.
                    p.Quantity = (double)x.PositionSize * p.Instrument.MinLotSize.GetValueOrDefault();
                    // Only the exact string "buy" maps to Long. Any other value, including a
                    // different casing, becomes Short.
                    p.MarketPosition = x.Direction == "buy" ? MarketPosition.Long : MarketPosition.Short;
                    // Direction already carries the sign, so the quantity is stored as a
                    // magnitude.
                    p.Quantity = Math.Abs(p.Quantity);
                    p.AverageEntryPrice = (double)x.AveragePrice;
                    p.Unrealized = (double)x.UnrealizedPnl;

                    this.PositionChanged(this, new PositionChangedResponse()
                    {
                        Position = p,
                    });

                    // Auto subscribe to live candles if the trader has a position
                    var param = new DataSeriesParamsEmpty()
                    {
                        DataSeriesType = DataSeriesType.Range,
                        DataSeriesValue = 1,
                        Instrument = p.Instrument,
                    };

                    // The subscription is requested on every refresh for every open position, not
                    // only for newly seen ones.
                    this.SubscribeToLive(this.GetLiveDataRequest(param), this.UpdateLive);
                }
            }
        }

        /// <summary>
        /// Rebuilds every sub-account's assets and raises AccountChanged and AssetChanged. The
        /// steps run in a fixed order: clear, futures overview, cross margin, then spot.
        /// </summary>
        public async Task UpdateAccountBalance()
        {
            // Clearing first means an asset missing from the responses below disappears rather
            // than keeping a stale balance.
            foreach (var x in SubAccounts)
            {
                x.Value.Clear();
            }

            var info = await this.GetFutureAccountOverviewInformation();
            if (info?.Data != null &&
                info.Data.Any())
            {
                // Only the first USDT-margined entry is reported. Other margin currencies are
                // ignored, and if no USDT entry exists, AccountChanged is not raised.
                HtxFutureAccountInfo data = info.Data.FirstOrDefault(x => x.MarginCurrency == "USDT");
                if (data != null)
                {
                    // MarginBalance is passed as the Realized value.
                    this.AccountChanged?.Invoke(this, new AccountChangedResponse()
                    {
                        Unrealized = data.UnrealisedPNL,
                        Realized = data.MarginBalance
                    });
                }
            }

            // Cross-margin balances are fetched only when margin trading is enabled, so that
            // sub-account stays empty otherwise.
            if (this.IsMarginTradingEnabled)
            {
                BaseApiResponse<CrossMarginAccountData> response = await this.GetCrossMarginAccountInfo();
                CrossMarginAccountData data = response?.Data;
                if (data?.Balances != null)
                {
                    // Only the "free" balance rows are turned into assets, tagged with the
                    // cross-margin sub-account.
                    foreach (CrossMarginBalanceItem item in data.Balances.Where(x => x.Type == "free"))
                    {
                        Asset asset = new Asset()
                        {
                            Balance = item.Balance,
                            AssetName = item.Currency,
                            SubAccount = HtxConstants.CrossMargin
                        };

                        this.SubAccounts[HtxConstants.CrossMargin].AddAsset(asset);
                        this.AssetChanged?.Invoke(this, new AssetChangedResponse() { Asset = asset });
                    }
                }
            }

            var spotAccount = await this.GetAccounts();
            if (spotAccount?.Data != null &&
                spotAccount.Data.Any())
            {
                // The spot account's Id is required for the balance request that follows. The
                // first account whose type matches "spot", ignoring case, is used.
                HtxSpotAccountData htxSpotAccount = spotAccount.Data.FirstOrDefault(x => x.Type.Equals("spot", StringComparison.OrdinalIgnoreCase));
                if (htxSpotAccount != null)
                {
                    BaseApiResponse<HtxSpotAccountData> assets = await this.GetAccountBalance(htxSpotAccount.Id);
                    if (assets?.Data?.Balances != null)
                    {
                        // Only "trade" rows are kept, and each becomes an asset in the spot
                        // sub-account.
                        foreach (HtxSpotBalance item in assets.Data.Balances.Where(x => x.Type == "trade"))
                        {
                            Asset asset = new Asset()
                            {
                                Balance = (double)item.Balance,
                                AssetName = item.Currency,
                                SubAccount = HtxConstants.Spot
                            };

                            this.SubAccounts[HtxConstants.Spot].AddAsset(asset);
                            this.AssetChanged?.Invoke(this, new AssetChangedResponse() { Asset = asset });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles pushed position updates and raises PositionChanged for each, as
        /// UpdateAccountSoteData does. Being async void, an exception thrown after an await is not
        /// returned to the caller.
        /// </summary>
        private async void BindPosition(BaseCollectionResponse<HtxPositionUpdate> result)
        {
            if (result?.Data != null)
            {
                // Unlike the REST refresh, negative sizes pass this filter. Math.Abs below turns
                // them into a positive quantity.
                foreach (var item in result.Data.Where(c => c.PositionSize != 0))
                {
                    Position pos = new Position();
                    if (this._positionCollection.ContainsKey(item.ContractCode))
                        pos = this._positionCollection[item.ContractCode];
                    else
                        this._positionCollection.Add(item.ContractCode, pos);

                    pos.Instrument = await GetNativeInstrument(item.ContractCode, Constants.FUTURE);
                    if (pos.Instrument == null)
                    {
                        pos.Instrument = await TryCreateInstrument(item.ContractCode, Constants.FUTURE);

                        if (pos.Instrument == null)
                        {
                            LogController.Print($"Instrument {item.ContractCode} not found!");
                            continue;
                        }
                    }

                    pos.Quantity = (double)item.PositionSize * pos.Instrument.MinLotSize.GetValueOrDefault();
                    pos.MarketPosition = item.Direction == "buy" ? MarketPosition.Long : MarketPosition.Short;
                    pos.Quantity = Math.Abs(pos.Quantity);
                    pos.AverageEntryPrice = (double)item.AveragePrice;
                    pos.Unrealized = (double)item.UnrealizedPnl;

                    this.PositionChanged(this, new PositionChangedResponse()
                    {
                        Position = pos,
                    });

                    // Counts every position published through this push handler, including
                    // repeated updates for the same contract.
                    _boundPositionCount++;

                    // Auto subscribe to live candles if the trader has a position
                    DataSeriesParamsEmpty param = new DataSeriesParamsEmpty()
                    {
                        DataSeriesType = DataSeriesType.Range,
                        DataSeriesValue = 1,
                        Instrument = pos.Instrument,
                    };

                    // As in the REST path, the Range 1 live subscription is requested on each
                    // update that reaches this point.
                    this.SubscribeToLive(this.GetLiveDataRequest(param), this.UpdateLive);
                }
            }
        }
    }
}
