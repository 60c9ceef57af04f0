/*
 * Turns account wallet data into profit-and-loss and asset notifications, turns position updates
 * into stored positions, passes order submissions on, and registers order-book depth callbacks.
 * GetAccountSummaries and UpdatePositions each fill a dictionary keyed by instrument name
 * (_assetCollection, _positionCollection) and raise change events. UpdatePositions also subscribes
 * to, or unsubscribes from, one-unit candle live data for each instrument, depending on its price.
 * SubscribeToDepth refreshes the spot and perpetual symbol lists. It then opens one websocket
 * depth stream per symbol and market, and joins later subscribers of that symbol to a shared
 * callback list under _depthLock.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Chart.Interfaces;
using Quasania.Core.Market;
using Quasania.Core.Classes;
using Quasania.Core.Enums;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Model.Model;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using System.Globalization;

namespace Quasania.Core.DataProviders.Cryptocom
{
	public partial class CryptocomClient : CommonClient
	{
		/// <summary>
		/// Only the first wallet entry is read. If a PnL string is empty or cannot be parsed, it
		/// counts as 0, because TryParse sets its out value to 0 on failure.
		/// </summary>
		private async Task GetAccountSummaries()
		{
			var result = await GetAccountWalletInformation();
			if (result.Result != null)
			{
				if (result.Result.Data != null && result.Result.Data.Count > 0)
				{
					var balance = result.Result.Data.FirstOrDefault();
					var unrealized = 0.0;
					var realized = 0.0;
					if(!string.IsNullOrEmpty(balance.TotalSessionUnrealizedPnl))
					{
						// InvariantCulture with NumberStyles.Number reads "-1,234.5" as -1234.5
						// whatever the machine's locale is.
						double.TryParse(balance.TotalSessionUnrealizedPnl, NumberStyles.Number, CultureInfo.InvariantCulture, out unrealized);
					}
					if (!string.IsNullOrEmpty(balance.TotalSessionRealizedPnl))
					{
						double.TryParse(balance.TotalSessionRealizedPnl, NumberStyles.Number, CultureInfo.InvariantCulture, out realized);
					}

					this.AccountChanged?.Invoke(this, new AccountChangedResponse { Unrealized = unrealized, Realized = realized });

					if (balance.PositionBalances.Any())
					{
						foreach (var positionBalance in balance.PositionBalances.Where(x => !string.IsNullOrEmpty(x.Quantity)))
						{
							// Assets are added only for names not yet stored, so a later summary
							// neither changes an existing asset's Balance nor raises AssetChanged
							// for it.
							if (!this._assetCollection.ContainsKey(positionBalance.InstrumentName))
							{
								var asset = new Asset();
								var quantity = 0.0;
								if(!string.IsNullOrEmpty(positionBalance.Quantity))
								{
									double.TryParse(positionBalance.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out quantity);
								}
								this._assetCollection.Add(positionBalance.InstrumentName, asset);
								asset.Balance = quantity;
								asset.AssetName = positionBalance.InstrumentName;
								this.AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
							}
						}
					}
					
				}
				
			}
		}

		/// <summary>
		/// Each entry is handled inside its own try, so one failing entry does not stop the later
		/// ones. Being async void, callers cannot await or observe it.
		/// </summary>
		private async void UpdatePositions(CryptocomResponse<CryptocomInstrumentResultBase<CryptocomPositionResponse>> response)
		{
			if (response != null && response.Result.Data.Any())
			{
				foreach (var pos in response.Result.Data)
				{
					try
					{
						Quasania.Core.Market.Position activePos;
						if (!this._positionCollection.ContainsKey(pos.InstrumentName))
						{
							// An untracked instrument whose mark price is exactly "0" is skipped.
							// An instrument already tracked is still updated with that price,
							// which then takes the zero-price branch below.
							if (pos.MarkPrice == "0")
								continue;

							activePos = new Quasania.Core.Market.Position();
							this._positionCollection.Add(pos.InstrumentName, activePos);
						}
						else
						{
							activePos = this._positionCollection[pos.InstrumentName];
						}

						var qty = 0.0;
						var entryPrice = 0.0;
						if (!string.IsNullOrEmpty(pos.Quantity) && double.TryParse(pos.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out var dqty))
						{
							qty = dqty;
						}
						// The mark price, not a fill price, is what becomes AverageEntryPrice.
						if (!string.IsNullOrEmpty(pos.MarkPrice) && double.TryParse(pos.MarkPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out var dpricey))
						{
							entryPrice = dpricey;
						}
						activePos.Quantity = qty;
						// A quantity of 0 counts as Long.
						activePos.MarketPosition = qty < 0 ? Quasania.Core.Enums.MarketPosition.Short : Quasania.Core.Enums.MarketPosition.Long;
						// A negative quantity is marked Short and stored as an absolute quantity,
						// so a quantity of -2 is stored as Short 2.
						activePos.Quantity = Math.Abs(activePos.Quantity);
						// If the lookup returns null, the instrument is created through this
						// client's session connection. If that also fails, no live subscription
						// changes, but PositionChanged is still raised.
						activePos.Instrument = await GetNativeInstrument(pos.InstrumentName, Constants.FUTURE);
						if(activePos.Instrument == null)
						{
							var conn = Session.Instance.GetConnection(this.ConnectionId);
							if (conn != null)
							{
								var cconn = conn as ConnectionBase;
								if (cconn != null)
								{
									activePos.Instrument = await cconn.CreateInstrument(pos.InstrumentName, Constants.FUTURE);
								}
							}
						}
						
						activePos.AverageEntryPrice = entryPrice;
						if (activePos.Instrument != null)
						{
							// A zero price (mark "0", empty or unparsable) unsubscribes the
							// one-unit candle feed and sets Unrealized to 0. Any other price
							// subscribes that feed with UpdateLive as the callback.
							if (activePos.AverageEntryPrice == 0)
							{
								var instrument = activePos.Instrument;
								var ds = new DataSeriesParamsEmpty { DataSeriesType = DataSeriesType.Candle, DataSeriesValue = 1, Instrument = instrument };
								this.UnSubscribeFromLive(this.GetLiveDataRequest(ds), this.UpdateLive);
								activePos.Unrealized = 0;
							}
							else
							{
								var instrument = activePos.Instrument;
								var ds = new DataSeriesParamsEmpty { DataSeriesType = DataSeriesType.Candle, DataSeriesValue = 1, Instrument = instrument };
								this.SubscribeToLive(this.GetLiveDataRequest(ds), this.UpdateLive);
							}
						}
						this.PositionChanged?.Invoke(this, new PositionChangedResponse { Position = activePos });
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Requests of any other type are dropped without notice. Trading options of another type
		/// reach SendSubmitOrderQuasania as null.
		/// </summary>
		public override async Task SubmitOrder(IRequest request)
		{
			var submitRequest = request as Quasania.Core.DataProviders.Common.Request.SubmitOrderRequest;
			if (submitRequest == null)
				return;

			var tradingOptions = submitRequest.TradingOptions as CommonTradingOptions;
			await SendSubmitOrderQuasania(submitRequest.Order, tradingOptions);
		}

		public override async void SubscribeToDepth(IRequest req, Action<string, OrderBookResult, int?> callback)
		{
			IResponse response;
			try
			{
				// The spot and perpetual symbol lists are rebuilt on every call before any depth
				// work.
				response = await GetInstruments(null);
			}
			catch (Exception)
			{
				// GetInstruments has logged the failure; without the symbol lists no depth is asked.
				return;
			}
			var resp = response as InstrumentsResponse;

            this._spotPairs = resp.Instruments.Where(x => x.Type == CryptocomMarketType.Spot).Select(x => x.Symbol).ToList();
            this._futuresPairs = resp.Instruments.Where(x => x.Type == CryptocomMarketType.Perpetual).Select(x => x.Symbol).ToList();

			var depthRequest = req as DepthDataRequest;
			if (depthRequest != null)
			{
                if (_webSocketClient == null)
                {
                    _webSocketClient = new DisposableCryptocomWebSocketClient(this);
                }

                // TryAdd keeps the first request seen for a callback, so a repeated callback keeps
                // its original request.
                this._depthCallbackToRequest.TryAdd(callback, req);

                ConcurrentDictionary<string, Guid> dependenceRelation = null;
				ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbackRelation = null;
				ConcurrentDictionary<string, OrderBook> orderBookRelation = null;
				// Only the futures (derivatives) market uses the futures maps. Every other market type goes to spot.
				if (depthRequest.MarketType == CryptocomMarketType.Futures)
				{
					dependenceRelation = _depthFuturesSubscriptions;
					callbackRelation = _depthFuturesCallbacks;
					orderBookRelation = futuresOrderBooks;
				}
				else
				{
					dependenceRelation = _depthSpotSubscriptions;
					callbackRelation = _depthSpotCallbacks;
					orderBookRelation = spotOrderbooks;
				}

				// The lock object is made once and then shared by all calls.
				_depthLock ??= new();
				// The first subscriber of a symbol creates its callback list and opens the
				// websocket. The Guid of that websocket is stored per symbol, so later subscribers
				// reuse the stream.
				if (!dependenceRelation.ContainsKey(depthRequest.Symbol))
				{
					var callbacksList = new List<Action<string, OrderBookResult, int?>>() { callback };
					lock (_depthLock)
					{
						callbackRelation.TryAdd(depthRequest.Symbol, callbacksList);
					}
					var guid = this._webSocketClient.ConnectToDepthWebSocket(_privateSupportedWebSocketMessages, depthRequest.MarketType, depthRequest.Symbol, this.IsTestMode, depthRequest.Levels);
					dependenceRelation.TryAdd(depthRequest.Symbol, guid);
				}
				else
				{
					// With no callback list for the symbol, the request is ignored.
					if (callbackRelation.TryGetValue(depthRequest.Symbol, out var value))
					{
						lock (_depthLock)
						{
							// A callback already in the list is not added twice. A new one first
							// gets the stored book as a new-book snapshot, so it starts from the
							// current state instead of waiting for the next update.
							if (!value.Contains(callback))
							{
								if (orderBookRelation.TryGetValue(depthRequest.Symbol, out var data))
								{
									callback(depthRequest.Symbol, new OrderBookResult() { Snapshot = data, IsNewBook = true }, null);
								}

								value.Add(callback);
							}
						}
					}
				}
			}
		}
	}
}
