using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.Response.Common;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Core.Market.Indicator.MovingAverages;
using Quasania.Core.Market.Views.DialogContent.DepthOfMarket;
using Quasania.Core.Model.Request;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Core.ViewModels.Time;
using Quasania.Core.Controllers;
using Quasania.Chart.Interfaces;
using Quasania.Core.ViewModels.Time.Common;
using Quasania.Chart.Containers;
using Quasania.Model.Model;
using Quasania.NetApi.API.Apis.Future;
using Quasania.NetApi.API.Apis.Option.Trade;
using Quasania.NetApi.API.Apis.Common;
using TAccountOrderSide = Quasania.Core.Enums.OrderSide;
using TFutureEnums = Quasania.NetApi.Core.Futures.Enums;
using TFutureRequest = Quasania.NetApi.API.Apis.Future.Trade.Requests;
using TOptionEnums = Quasania.NetApi.Core.Options.Enums;
using TOptionRequest = Quasania.NetApi.API.Apis.Option.Trade.Requests;
using TOptionResponse = Quasania.NetApi.API.Apis.Option.Trade.Responses;
using TResponses = Quasania.NetApi.API.Apis.Future.Trade.Responses;
using HtxOrder = Quasania.Core.DataProviders.Htx.Models.Response.Order;
using TypeOfInstrument = Quasania.Core.Enums.TypeOfInstrument;

namespace Quasania.Core.DataProviders.Htx
{
    public class HtxClient : CommonClient
    {
        /// <summary>
        /// This is async void, so callers cannot await it. Exceptions inside the try are caught and
        /// discarded.
        /// </summary>
        private async void accountOrderUpdate(BaseApiResponse<HtxSpotOrderUpdate> response)
        {
            // Only the first element of Data is read, so any further order updates in the same
            // message are ignored.
            if (response.Op == "notify" && response.Event == "order.update" && response.Data.Count() != 0)
            {
                string ordStatus = response.Data.ElementAt(0).Status;
                try
                {                   
                    // A null OrderId is compared as an empty string. Updates for orders not in
                    // Orders are ignored.
                    Order order = Orders.FirstOrDefault(_ => _.OrderId == (response.Data.ElementAt(0).OrderId ?? ""));
                    if (order is null)
                    {
                        return;
                    }
                    if (ordStatus == "filled")
                    {
                        // The trade carries the trade price and volume of this update, and local
                        // time is used for both timestamps.
                        OrderChanged?.Invoke(this, new OrderChangedResponse()
                        {
                            TransactTime = DateTime.Now,
                            Order = order,
                            Trade = new CommonTrade()
                            {
                                Instrument = order.Instrument,
                                LastPrice = response.Data.ElementAt(0).TradePrice,
                                Quantity = response.Data.ElementAt(0).TradeVolume,
                                TransactTime = DateTime.Now
                            }

                        });
                    }
                    if (ordStatus == "cancelrd")
                    {
                        OrderChanged?.Invoke(this, new OrderChangedResponse()
                        {
                            TransactTime = DateTime.Now,
                            Order = order,
                            Trade = new CommonTrade()
                            {
                                Instrument = order.Instrument,
                                LastPrice = response.Data.ElementAt(0).TradePrice,
                                Quantity = response.Data.ElementAt(0).TradeVolume,
                                TransactTime = DateTime.Now
                            }
                        });
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// This is async void with a catch-all. A failure partway through leaves entries already
        /// written in the collection as they are.
        /// </summary>
        private async void updatePosition(BaseCollectionResponse<HtxPositionUpdate> response)
        {
            try
            {
                // A positions.update notification with an empty Data list is treated as a closure.
                // The contract code then has to be recovered from the topic, because there is no
                // item to read it from.
                if (response.Op == "notify" && response.Event == "positions.update" && response.Data.Count() == 0)
                {
                    string topic = response?.Topic ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(topic))
                    {
                        // Underscores and dashes become dots, and the last two segments form the
                        // key. For example, topic "x.ab-cd" becomes "x.ab.cd", parts are
                        // ["x","ab","cd"] and posKey is "AB.CD".
                        string normalized = topic.Replace('_', '.').Replace('-', '.');
                        string[] parts = normalized.Split('.', StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length >= 2)
                        {
                            string contractCode = parts[^2];
                            string tf = parts[^1];
                            string posKey = $"{contractCode}.{tf}".ToUpperInvariant();
                            Instrument? instrument = null;

                            // An instrument already stored on the position is reused, so the
                            // lookups below run only for keys not yet tracked.
                            if (_positionCollection.TryGetValue(posKey, out Position? existing) && existing != null)
                                instrument = existing.Instrument;

                            // A native instrument lookup is tried first. Creating one is the
                            // fallback; if both give null, the closure is logged instead of
                            // announced.
                            instrument ??= await GetNativeInstrument(posKey, TypeOfInstrument.FUTURES) ?? await TryCreateInstrument(posKey, TypeOfInstrument.FUTURES);

                            if (instrument != null)
                            {
                                var param = new DataSeriesParamsEmpty()
                                {
                                    DataSeriesType = DataSeriesType.CandleStick,
                                    DataSeriesValue = 1,
                                    Instrument = instrument,
                                };
                                // These params are built the same way as the subscribe requests
                                // further down, one-unit candlesticks for the instrument, so this
                                // request matches the live feed that was started for the position.
                                UnSubscribeFromLive(GetLiveDataRequest(param), UpdateLive);
                            }

                            // The key is removed whether or not an instrument was found, so a
                            // later update for it goes through the new-position branch.
                            _positionCollection.Remove(posKey);

                            if (instrument != null)
                            {
                                // Dispatcher.Invoke runs the handlers synchronously on the UI
                                // thread, and this handler waits until they finish.
                                Application.Current.Dispatcher.Invoke(() => PositionClosed?.Invoke(this, new PositionClosedResponse(posKey, normalized)));
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() => LogController.Print($"updatePosition empty {posKey} {tf} {normalized}", Enums.LogEventLevels.Error));
                            }
                        }
                    }
                    return;
                }

                // основной путь: пакет позиций
                foreach (HtxPositionUpdate s in response.Data)
                {
                    // A null entry ends the whole batch. Entries after it are not processed.
                    if (s == null) return;
                    if (!_positionCollection.ContainsKey(s.ContractCode))
                    {
                        // A contract not yet tracked and reported with zero volume is not added.
                        // The return also ends the batch for any remaining entries.
                        if (s.Volume == 0)
                        {
                            return;
                        }
                        // The entry is added before its instrument is resolved. If resolution
                        // fails below, the entry stays in the collection with a null instrument.
                        _positionCollection.Add(s.ContractCode, new());

                        _positionCollection[s.ContractCode].Instrument = await GetNativeInstrument(s.ContractCode, TypeOfInstrument.FUTURES);
                        if (_positionCollection[s.ContractCode].Instrument == null)
                        {
                            _positionCollection[s.ContractCode].Instrument = await TryCreateInstrument(s.ContractCode, TypeOfInstrument.FUTURES);
                            if (_positionCollection[s.ContractCode].Instrument == null)
                            {
                                LogController.Print($"updatePosition no instrument resolved for {s.ContractCode}", true);
                                return;
                            }
                        }


                        // Quantity is contracts times lot size, for example 3 × 0.01 = 0.03. A
                        // null volume or a null MinLotSize gives 0.
                        _positionCollection[s.ContractCode].Quantity = s.Volume.GetValueOrDefault() * _positionCollection[s.ContractCode].Instrument.MinLotSize.GetValueOrDefault();
                        // Any direction other than "buy" is recorded as Short.
                        _positionCollection[s.ContractCode].MarketPosition = s.Direction == "buy" ? MarketPosition.Long : MarketPosition.Short;
                        // Quantity is kept non-negative because the side is carried by
                        // MarketPosition.
                        _positionCollection[s.ContractCode].Quantity = Math.Abs(_positionCollection[s.ContractCode].Quantity);
                        // CostOpen wins when present, CostHold is used otherwise, and 0 results if
                        // both are null.
                        _positionCollection[s.ContractCode].AverageEntryPrice = s.CostOpen.HasValue ? s.CostOpen.GetValueOrDefault() : s.CostHold.GetValueOrDefault();
                        _positionCollection[s.ContractCode].Unrealized = s.ProfitUnreal;
                        // A zero entry price is treated as no open position: the live feed is
                        // stopped and unrealized profit is forced to 0.
                        if (_positionCollection[s.ContractCode].AverageEntryPrice == 0)
                        {
                            var param = new DataSeriesParamsEmpty()
                            {
                                DataSeriesType = DataSeriesType.CandleStick,
                                DataSeriesValue = 1,
                                Instrument = _positionCollection[s.ContractCode].Instrument,
                            };
                            UnSubscribeFromLive(GetLiveDataRequest(param), UpdateLive);
                            _positionCollection[s.ContractCode].Unrealized = 0;
                        }
                        else
                        {
                            var param = new DataSeriesParamsEmpty()
                            {
                                DataSeriesType = DataSeriesType.CandleStick,
                                DataSeriesValue = 1,
                                Instrument = _positionCollection[s.ContractCode].Instrument,
                            };
                            // Live price updates run only while the position has a non-zero entry
                            // price.
                            SubscribeToLive(GetLiveDataRequest(param), UpdateLive);
                        }

                        // For a newly tracked contract the event is raised on the calling thread,
                        // unlike the dispatched event for an existing one below.
                        PositionChanged?.Invoke(this, new PositionChangedResponse() { Position = _positionCollection[s.ContractCode] });
                        continue;
                    }
                    var marketPosition = s.Direction == "buy" ? MarketPosition.Long : MarketPosition.Short;
                    // For an existing entry the instrument is resolved again on every update, not
                    // reused from the stored position.
                    _positionCollection[s.ContractCode].Instrument = await GetNativeInstrument(s.ContractCode, TypeOfInstrument.FUTURES);
                    if (_positionCollection[s.ContractCode].Instrument == null)
                    {
                        _positionCollection[s.ContractCode].Instrument = await TryCreateInstrument(s.ContractCode, TypeOfInstrument.FUTURES);
                        if (_positionCollection[s.ContractCode].Instrument == null)
                        {
                            LogController.Print($"updatePosition no instrument resolved for {s.ContractCode}", true);
                            return;
                        }
                    }

                    _positionCollection[s.ContractCode].Quantity = s.Volume.GetValueOrDefault() * _positionCollection[s.ContractCode].Instrument.MinLotSize.GetValueOrDefault();
                    _positionCollection[s.ContractCode].MarketPosition = marketPosition;
                    _positionCollection[s.ContractCode].Quantity = Math.Abs(_positionCollection[s.ContractCode].Quantity);
                    _positionCollection[s.ContractCode].AverageEntryPrice = s.CostOpen.HasValue ? s.CostOpen.GetValueOrDefault() : s.CostHold.GetValueOrDefault();
                    _positionCollection[s.ContractCode].Unrealized = s.ProfitUnreal;

                    if (_positionCollection[s.ContractCode].AverageEntryPrice == 0)
                    {
                        var param = new DataSeriesParamsEmpty()
                        {
                            DataSeriesType = DataSeriesType.CandleStick,
                            DataSeriesValue = 1,
                            Instrument = _positionCollection[s.ContractCode].Instrument,
                        };
                        UnSubscribeFromLive(GetLiveDataRequest(param), UpdateLive);
                        _positionCollection[s.ContractCode].Unrealized = 0;
                    }
                    else
                    {
                        var param = new DataSeriesParamsEmpty()
                        {
                            DataSeriesType = DataSeriesType.CandleStick,
                            DataSeriesValue = 1,
                            Instrument = _positionCollection[s.ContractCode].Instrument,
                        };
                        SubscribeToLive(GetLiveDataRequest(param), UpdateLive);
                    }

                    // The event fires before any removal, so subscribers still receive the final
                    // position even when its quantity is 0.
                    Application.Current.Dispatcher.Invoke(() => PositionChanged?.Invoke(this, new PositionChangedResponse() { Position = _positionCollection[s.ContractCode] }));
                    // A tracked position whose quantity has reached 0 is dropped here, so the next
                    // non-zero update re-adds it through the new-position branch.
                    if (_positionCollection[s.ContractCode].Quantity == 0)
                    {
                        _positionCollection.Remove(s.ContractCode);
                    }
                }
            }
            catch
            { }
        }


        public async Task<BaseCollectionResponse<RepayResult>> RepayLoanEndPoint(HtxRepayLoanRequest request)
        {
            var endpointData = HtxEndpoints.Trade.RepayLoan();

            // The request object is sent as a UTF-8 JSON body, and requestId is always 0 for this
            // call.
            var response = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<RepayResult>>(
                    endpointData,
                    requestId: 0,
                    new StringContent(
                        JsonConvert.SerializeObject(request),
                        Encoding.UTF8,
                        "application/json")
                );
            return response;

        }
    }
}
