/*
 * Keeps a per-symbol spot order book in step with queued depth updates, places futures orders and
 * price-triggered futures orders through signed REST calls, and turns futures order reports into
 * Order objects raised through OrderStatusChanged. Depth updates are applied against a shared
 * snapshot whose Id records the last applied update, one drain at a time under the depth
 * semaphore. If any record in the update list is still newer than the snapshot after a drain, a
 * fresh snapshot is requested. Each order call is signed with a Unix-seconds timestamp, and that
 * timestamp and the signature are passed along with the request. Both report handlers map status
 * and size, find or create the instrument, then store and publish the order keyed by its text
 * field.
 */
#region

#region

using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;

#endregion

#region

using System.Runtime.CompilerServices;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using EndpointData = Quasania.Core.DataProviders.Common.EndpointData;
using Instrument = Quasania.Model.Model.Instrument;
using Order = Quasania.Core.Market.Order;

#endregion

#region

using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Reactive.Linq;

#endregion

using Quasania.Model.Model;
using static Quasania.Core.DataProviders.Utility.Guard;

#endregion

namespace Quasania.Core.DataProviders.GateIo;

public partial class GateIoClient : CommonClient
{
     /// <summary>
     /// Applies every queued depth update for symbol to its OrderBook in _depths and notifies the
     /// symbol's spot depth callbacks after each applied update. It does nothing until a snapshot
     /// exists. The semaphore keeps two drains from interleaving on the shared snapshot Id and
     /// books, and it is released in finally even when a step throws.
     /// </summary>
     private async Task ProcessDepthQueue(string symbol)
     {
          if (_depthSnapshot == null) return;
          await _depthSemaphore.WaitAsync();
          try
          {
               Console.WriteLine($"[INFO][{GetType()}][ProcessDepthQueue({symbol})] Starting Process...");

               var depthCallbacks = _depthSpotCallbacks[symbol];
               SpotOrderBookUpdateResponse res;
               // Emptiness is checked on every pass, so updates enqueued while draining are
               // handled by this same run.
               while (!_depthUpdateQueue.IsEmpty)
               {
                    if (_depthUpdateQueue.TryDequeue(out res))
                    {
                         // Updates older than the snapshot are dropped. For example, with snapshot
                         // Id 100, an update with LastUpdateOrderBookId 98 is skipped, while 100
                         // or 101 is applied.
                         if (res.LastUpdateOrderBookId < _depthSnapshot.Id)
                         {
                              Console.WriteLine(
                                   $"[WARN][{GetType()}][ProcessDepthQueue({symbol})] LastUpdateOrderBookId {res.LastUpdateOrderBookId} = OrderBook.Id {_depthSnapshot.Id}, skips to next...");
                              continue;

                         }
                         // Advancing the snapshot Id with each applied update is what sends later
                         // stale updates into the skip above; once 101 is applied, a late 99 is
                         // dropped.
                         _depthSnapshot.Id = res.LastUpdateOrderBookId;
                         // The book for the symbol is created on first use and kept in _depths for
                         // the following updates.
                         if (!_depths.TryGetValue(symbol, out var depth))
                         {
                              depth = new OrderBook();
                              _depths.TryAdd(symbol, depth);
                         }

                         foreach (var ask in res.Asks)
                         {
                              // Each level is a price and size pair of strings. A price that fails
                              // to parse leaves px at 0, and a missing or empty size is passed as
                              // 0, so every level still reaches Update.
                              double.TryParse(ask[0], NumberStyles.Float, CultureInfo.InvariantCulture,
                                   out var px); 
                              var sz = new double(); 
                              if (!string.IsNullOrEmpty(ask[1]))
                                   double.TryParse(ask[1], NumberStyles.Float, CultureInfo.InvariantCulture,
                                        out sz);
                              depth.Update(MarketDataType.Ask, px, sz);
                         }

                         // Bids are parsed the same way, after all asks of the same update.
                         foreach (var bid in res.Bids)
                         {
                              double.TryParse(bid[0], NumberStyles.Float, CultureInfo.InvariantCulture,
                                   out var px);    
                              var sz = new double(); 
                              if (!string.IsNullOrEmpty(bid[1]))
                                   double.TryParse(bid[1], NumberStyles.Float, CultureInfo.InvariantCulture,
                                        out sz);      
                              depth.Update(MarketDataType.Bid, px, sz);
                         }

                         // Callbacks run under _depthLock with IsIncrement set, and each gets the
                         // whole book rather than only the changed levels. An exception from one
                         // callback is swallowed, but it also skips the remaining callbacks for
                         // that update.
                         lock (_depthLock)
                         {
                              try
                              {
                                   foreach (var depthCallback in depthCallbacks)
                                   {
                                        depthCallback?.Invoke(symbol, new OrderBookResult
                                        {
                                             Snapshot = depth, IsIncrement = true
                                        }, default);
                                   }
                              }
                              catch (Exception)
                              {
                              }
                         } 
                    } 
               }

               // After draining, a record in _depthUpdates newer than the snapshot Id means the
               // book is behind. A new spot snapshot is then requested while the semaphore is
               // still held.
               if (_depthUpdates.Any(it => it.LastUpdateOrderBookId > _depthSnapshot.Id))
               {
                    Console.WriteLine(
                         $"[WARN][{GetType()}][ProcessDepthQueue({symbol})] should've updated orderbook up to {_depthSnapshot.Id}, latest depth update record has {_depthUpdates.Min(it => it.LastUpdateOrderBookId)}");
                    await PublicDepthSnapshotSpot(symbol);
               }
          }
          catch (Exception e)
          {
               // Errors are only logged, so the caller never sees a failure from this method.
               Console.WriteLine($"[ERROR][{GetType()}][ProcessDepthQueue(symbol: {symbol})] {e}");
          }
          finally
          {
               _depthSemaphore.Release();
          }
     }

     /// <summary>
     /// Places a futures order. Contract and size are required and Text must be non-null; the
     /// order goes to the settle currency of its contract, e.g. "BTC_USDT" to "usdt".
     /// </summary>
     public async Task<FutureOrder> CreateFutureOrders(CreateFutureOrderRequest request)
     {
          Guard.AgainstNull(request.Contract);
          Guard.AgainstNull(request.Size); 
          
          var sid = request.Text.Split('-').TakeLast(1).First(); 
           
          // A contract without an underscore throws here, since the settle segment is taken as
          // index 1.
          var endpointData = GateIoEndpoints.CreateFutureOrders(request.Contract.Split('_')[1].ToLower(), IsTestMode); 
          var timestamp = DateTimeOffset.UtcNow;
          var timeStamp = timestamp.ToUnixTimeSeconds();
          // The signature covers the method, the URI path, the Unix-seconds timestamp, the query
          // and the request. The same timestamp value is sent next to it, so both must come from
          // this one reading of the clock.
          var endpointSignature = GetSignedStringValue<object>(endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, timeStamp, endpointData.Uri.Query, request); 
          var stringContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
          // The timestamp string and the signature are handed to the processor as extra arguments,
          // in that order, alongside the JSON body.
          return await  _apiProcessor.ProcessPostRequest<FutureOrder>(endpointData, 73, stringContent,
               new object[] {timeStamp.ToString(), endpointSignature});
     }

     /// <summary>
     /// Creates a price-triggered futures order, then reads it back. The POST yields only an id,
     /// and a second signed GET by that id and settle currency returns the full order. Each request
     /// gets its own timestamp and signature.
     /// </summary>
     public async Task<SpotPriceTriggeredOrderResponse> CreateFuturePriceTriggeredOrders(CreateFuturePriceTriggeredOrderRequest request)
     {
          var idModelEndpointData =
               GateIoEndpoints.PostFuturesPriceTriggeredOrder(
                    request.InitialModel.Contract.Split('_')[1].ToLower(), IsTestMode);

          var idModelTimestamp = DateTimeOffset.UtcNow;
          var idModelTimestampUnix = idModelTimestamp.ToUnixTimeSeconds();
          var idModelEndpointSignature =
               GetSignedStringValue(idModelEndpointData.HttpMethod.Method, idModelEndpointData.Uri.AbsolutePath, idModelTimestampUnix,
                    idModelEndpointData.Uri.Query, request); 
          var idModelStringContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

          var idModel = await _apiProcessor.ProcessPostRequest<IdModel>(idModelEndpointData, 73,
               idModelStringContent,
               new object[] {idModelTimestampUnix.ToString(), idModelEndpointSignature});

          var endpointData = GateIoEndpoints.GetFuturesPriceTriggeredOrder(idModel.Id,
               request.InitialModel.Contract.Split('_')[1].ToLower(), IsTestMode);
          var timestamp = DateTimeOffset.UtcNow;
          var timeStamp = timestamp.ToUnixTimeSeconds();
          // The GET has no body, so it is signed with a null payload and sent with empty content.
          var endpointSignature = GetSignedStringValue<object>(endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, timeStamp, endpointData.Uri.Query, null);

          return await _apiProcessor.ProcessGetRequest<SpotPriceTriggeredOrderResponse>(endpointData, 73, "",
               new object[] {timeStamp.ToString(), endpointSignature});
     }

     /// <summary>
     /// Turns a futures order report into an Order, stores it and raises OrderStatusChanged. A
     /// report with a null or empty Text produces no stored Order and no event. A report whose
     /// instrument can be neither found nor created is logged and dropped.
     /// </summary>
     private async Task OrderStatusChangedResponseAsync(FutureOrder futureOrder, string instrumentExchange)
    {
         Order order = new()
         {
              OrderState = Convert(futureOrder.Status),
              OrderAction = Convert(futureOrder.Size),
              Guid = futureOrder.Text
         }; 

         if (!string.IsNullOrEmpty(order.Guid))
         {
              // The instrument is looked up first. Only if that returns null is one created, with
              // the exchange name upper-cased.
              order.Instrument = await GetNativeInstrument(futureOrder.Contract, instrumentExchange);
              
              if (order.Instrument == null)
              {
                   order.Instrument = await TryCreateInstrument(futureOrder.Contract, instrumentExchange.ToUpper());

                   if (order.Instrument == null)
                   {
                        LogController.Print($"Failed! Unable to create Instrument: {futureOrder.Contract}.", true);
                        return;
                   }
              }
              
              // Text serves as both Guid and Sid.
              order.Sid = futureOrder.Text;
              order.OrderInitDate = futureOrder.CreateTime;
              // Quantity is unsigned; for example, a Size of -5 gives 5. The sign reaches the
              // order only through Convert(futureOrder.Size) above.
              order.Quantity = futureOrder.Size > 0 ? futureOrder.Size : -futureOrder.Size;
              order.OrderType = OrderType.Limit;
              // Without a price in the report, LimitPrice keeps whatever value the new Order
              // starts with.
              if (futureOrder.Price.HasValue)
                   order.LimitPrice = futureOrder.Price.Value; 
              
              // A repeated report for the same order replaces the one stored under its Guid.
              _orderCollection[order.Guid] = order;

              OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse
              {
                   Order = order
              });
         }
    }
    
    /// <summary>
    /// Follows the same flow for a price-triggered order report. Contract, size, text and price are
    /// read from its initial order, while status and create time come from the report itself.
    /// </summary>
    private async Task OrderStatusChangedResponseAsync(FuturePriceTriggeredOrderResponse futureOrder, string instrumentExchange)
    {
         Order order = new()
         {
              OrderState = Convert(futureOrder.Status),
              OrderAction = Convert(futureOrder.Initial.Size),
              Guid = futureOrder.Initial.Text
         }; 

         if (!string.IsNullOrEmpty(order.Guid))
         {
              order.Instrument = await GetNativeInstrument(futureOrder.Initial.Contract, instrumentExchange);
              
              if (order.Instrument == null)
              {
                   order.Instrument = await TryCreateInstrument(futureOrder.Initial.Contract, instrumentExchange.ToUpper());

                   if (order.Instrument == null)
                   {
                        LogController.Print($"Failed! Unable to create Instrument: {futureOrder.Initial.Contract}.", true);
                        return;
                   }
              }
              
              order.Sid = futureOrder.Initial.Text;
              order.OrderInitDate = futureOrder.CreateTime;
              order.Quantity = futureOrder.Initial.Size > 0 ? futureOrder.Initial.Size : -futureOrder.Initial.Size;
              order.OrderType = OrderType.Limit;
              
              // The order ends as StopLimit, and both limit and stop price are set from the
              // initial order's price.
              order.OrderType = OrderType.StopLimit;
              
              order.LimitPrice = futureOrder.Initial.Price;
              order.StopPrice = futureOrder.Initial.Price;
              
              // Triggered orders share the Guid-keyed collection with plain futures orders, so a
              // report for either kind replaces any entry with the same text.
              _orderCollection[order.Guid] = order;

              OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse
              {
                   Order = order
              });
         }
    }
}
