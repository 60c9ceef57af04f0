/*
 * Handles Gate.io spot orders, order-book snapshots and account details for the client. Exchange
 * order responses are turned into `Order` objects, stored in `_orderCollection` under the order's
 * `Text` value, and announced through `OrderStatusChanged`. The create methods send signed JSON
 * POST requests, each signed with a Unix-seconds timestamp. The depth snapshot fills a per-symbol
 * `OrderBook` kept in `OrderBooksDepthSpot` and passes it to the callbacks registered in
 * `_depthSpotCallbacks`, under `_depthLock`.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Market;
using Quasania.Model.Model;
using Quasania.Core.Controllers;



namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient: CommonClient
    {
        /// <summary>
        /// Builds an `Order` from a plain spot order response. The response's `Text` value becomes
        /// the order's Guid, Sid and collection key. Nothing is stored or raised when that text is
        /// empty, or when the instrument can be neither found nor created.
        /// </summary>
        private async Task UpdateMarginOrder(SpotOrder res, string nativeCode)
        {
            var order = new Order();
            order.OrderState = Convert(res.Status);
            order.OrderAction = Convert(res.Side);

            order.Guid = res.Text;
            if (!string.IsNullOrEmpty(order.Guid))
            {
                // Looks up the instrument with `nativeCode` as given; only the fallback creation
                // below upper-cases it.
                order.Instrument=await GetNativeInstrument(res.CurrencyPair, nativeCode);
                

                if (order.Instrument == null)
                {
                    order.Instrument = await TryCreateInstrument(res.CurrencyPair, nativeCode.ToUpper());
                    if (order.Instrument == null)
                    {
                        // On failure the method logs and returns before touching
                        // `_orderCollection`, so no status event is raised for this order.
                        LogController.Print($"Alings {res.CurrencyPair} enstrümanı oluşturulamıyor.",true);
                        return;
                    }
                }

                order.Sid = res.Text;
                order.OrderInitDate = res.CreateTime;
                order.Quantity = res.Amount;


               
                // A market response that carries a price is recorded as StopLimit, with that price
                // as `StopPrice`. A market response without a price stays Market. A limit response
                // takes its price as `LimitPrice`, or 0 when the price is null. Any other type
                // leaves `OrderType` at its default.
                if (res.Type == GateIo.Enums.SpotOrderType.Market)
                {
                    order.OrderType = Core.Enums.OrderType.Market;
                    if (res.Price.HasValue)
                    {
                        order.OrderType = Core.Enums.OrderType.StopLimit;
                        order.StopPrice = res.Price.GetValueOrDefault();
                    }
                }
                if (res.Type == GateIo.Enums.SpotOrderType.Limit)
                {
                    order.OrderType = Core.Enums.OrderType.Limit;
                    order.LimitPrice = res.Price .GetValueOrDefault();
                }


                // The order is stored before the event fires, so handlers can already find it by
                // its text key.
                _orderCollection.Add(res.Text, order);
                OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order });
            }
        }
        /// <summary>
        /// Builds an `Order` from a price-triggered order. The side, text and amount come from the
        /// `Put` part, and `RealId` keeps the exchange id. Unlike the plain-order path, there is no
        /// check for empty text before storing.
        /// </summary>
        private async Task UpdatePriceTriggeredOrder(SpotPriceTriggeredOrderResponse res, string nativeCode)
        {
            var  order=new Order();
            order.OrderState = Convert(res.Status);
            order.OrderAction = Convert(res.Put.Side);

            order.Guid = res.Put.Text;
            order.RealId = res.Id;

            
            order.Instrument= await GetNativeInstrument(res.Market, nativeCode);
           

            if(order.Instrument == null )
            {
                order.Instrument = await TryCreateInstrument(res.Market, nativeCode.ToUpper());
                if (order.Instrument == null)
                {
                    LogController.Print($"Koinex {res.Market} enstrümanı oluşurulamıyor.", true);
                    return;
                }
            }

            order.Sid = res.Put.Text;
            order.OrderInitDate = res.CreationTime;
            order.Quantity = res.Put.Amount;

           
            

            // The resulting type is StopMarket for a market put and StopLimit for a limit put.
            // Both prices take the trigger price: with a trigger of 100, `LimitPrice` and
            // `StopPrice` are both 100.
            if (res.Put.Type == GateIo.Enums.SpotOrderType.Market)
            {
                order.OrderType = Core.Enums.OrderType.Market;
                order.OrderType = Core.Enums.OrderType.StopMarket;
                order.LimitPrice = res.Trigger.Price;
                order.StopPrice = res.Trigger.Price;
            }
            if (res.Put.Type == GateIo.Enums.SpotOrderType.Limit)
            {
                order.OrderType = Core.Enums.OrderType.Limit;
                order.OrderType = Core.Enums.OrderType.StopLimit;
                order.LimitPrice = res.Trigger.Price;
                order.StopPrice = res.Trigger.Price;
            }

          
            // The key is the put's text, so the order is found under the same kind of key as plain
            // orders.
            _orderCollection.Add(res.Put.Text, order);
            OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order });
            
        }

        #region Orders

        /// <summary>
        /// Checks the required request fields, then posts the order as JSON. The signature covers
        /// the HTTP method, path, timestamp, query and the request object. The timestamp is sent as
        /// a string next to the signature.
        /// </summary>
        public async Task<SpotOrder> CreateSpotOrder(CreateSpotOrderRequest createSpotOrderRequest)
        {
            Guard.AgainstNull(createSpotOrderRequest.CurrencyPair);
            Guard.AgainstNull(createSpotOrderRequest.Side);
            Guard.AgainstNull(createSpotOrderRequest.Type);
            Guard.AgainstNull(createSpotOrderRequest.Amount);

            var request = GateIoEndpoints.PostSpotOrder(IsTestMode);

            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The signer receives the same request object that is serialized below as the body.
            var sign = GetSignedStringValue(request.HttpMethod.Method, request.Uri.AbsolutePath, timestamp,request.Uri.Query, createSpotOrderRequest);
            var data = JsonConvert.SerializeObject(createSpotOrderRequest);
            Console.WriteLine(data);
            var content = new StringContent(data, Encoding.UTF8, "application/json");

            var createSpotOrder = await _apiProcessor.ProcessPostRequest<SpotOrder>(request, this.GetHashCode(), content,timestamp.ToString(), sign);

            return createSpotOrder;
        }

        /// <summary>
        /// Creation takes two calls. The POST returns only an id, and a signed GET on that id then
        /// fetches the full triggered order, which is what the method returns.
        /// </summary>
        public async Task<SpotPriceTriggeredOrderResponse> CreateSpotPriceTriggeredOrder(CreateSpotPriceTriggeredOrderRequest createSpotPriceTriggeredOrder)
        {
            Guard.AgainstNull(createSpotPriceTriggeredOrder.Market);
            Guard.AgainstNull(createSpotPriceTriggeredOrder.PutModel);
            Guard.AgainstNull(createSpotPriceTriggeredOrder.Trigger);

            var request = GateIoEndpoints.PostSpotPriceTriggeredOrder(IsTestMode);

            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sign = GetSignedStringValue(request.HttpMethod.Method, request.Uri.AbsolutePath, timestamp, request.Uri.Query, createSpotPriceTriggeredOrder);
            var data = JsonConvert.SerializeObject(createSpotPriceTriggeredOrder);
            var content = new StringContent(data, Encoding.UTF8, "application/json");

            var _idResponse = await _apiProcessor.ProcessPostRequest<IdModel>(request, this.GetHashCode(), content,timestamp.ToString(), sign);


            var getRequest = GateIoEndpoints.GetSpotPriceTriggeredOrder(_idResponse.Id,IsTestMode);

            // The GET has its own timestamp and a signature with a null body, since it is a
            // separate request.
            timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            sign = GetSignedStringValue<object>(getRequest.HttpMethod.Method, getRequest.Uri.AbsolutePath, timestamp, getRequest.Uri.Query, null);

            var createSpotOrder = await _apiProcessor.ProcessGetRequest<SpotPriceTriggeredOrderResponse>(getRequest, this.GetHashCode(), null,timestamp.ToString(), sign);



            return createSpotOrder;
        }


        #endregion
        /// <summary>
        /// Fetches a public order-book snapshot, limited to `customDepth` levels, with no
        /// signature. It keeps the raw response in `bookResponseGL`, inserts the rows into the
        /// symbol's book and then notifies the depth callbacks.
        /// </summary>
        public async  Task PublicDepthSnapshotSpot(string nativeCode) 
        {
        Console.WriteLine($"Orderbook: (async task başladı)");
            try
            {
                var request = new BaseSpotOrderBookRequest { Symbol = nativeCode, Limit = customDepth };


                var bookresponse = await _apiProcessor.ProcessGetRequest<BaseSpotOrderBookResponse>(GateIoEndpoints.GetBaseSpotOrderBook(request),
                this.GetHashCode(), null, null);

                bookResponseGL = bookresponse;

                OrderBook book;
                // An existing book for the symbol is reused, so the snapshot rows are inserted
                // into it rather than into a fresh book.
                if (!OrderBooksDepthSpot.TryGetValue(nativeCode, out book))
                {
                    book = new OrderBook();

                    OrderBooksDepthSpot.TryAdd(nativeCode, book);
                }


                // Each ask and bid is a [price, amount] pair of strings. An empty or unparsable
                // value becomes 0. Invariant culture means "0.5" with amount "12" reads as price
                // 0.5 and amount 12 whatever the machine locale. Asks go in as offer rows and bids
                // as bid rows.
                foreach (var item in bookresponse.Asks)
                {
                    double price = 0, amount = 0;
                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], NumberStyles.Float, CultureInfo.InvariantCulture, out price);
                    }
                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
                    }
                    book.Insert(MarketDataType.MarketDataOfferRow, price, amount);
                }
                foreach (var item in bookresponse.Bids)
                {
                    double price = 0, amount = 0;
                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], NumberStyles.Float, CultureInfo.InvariantCulture, out price);

                    }
                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
                    }

                    book.Insert(MarketDataType.MarketDataBidRow, price, amount);
                }

                // Callbacks run under `_depthLock` with `IsNewBook` set to true. An exception from
                // the symbol lookup or from any callback stops the remaining callbacks but not the
                // method.
                lock (_depthLock)
                {
                    try
                    {
                        foreach (var task in _depthSpotCallbacks[nativeCode])
                        {
                            task?.Invoke(nativeCode, new OrderBookResult { Snapshot = book, IsNewBook = true }, null);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                Console.WriteLine("Orderbook:(async task BİTTİ)");
            }
            catch (Exception)
            {
            }
        }

        #region Account

        /// <summary>
        /// Reads account details with a signed GET. Unlike the order methods, the query is passed
        /// to the signer without its first character, the leading '?'. The literal "Content-Type"
        /// is passed as the third argument to the request processor.
        /// </summary>
        public async Task<AccountDetailsResponse> GetAccountDetails()
        {
            var request = GateIoEndpoints.GetAccountDetails(IsTestMode);

            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sign = GetSignedStringValue<object>(request.HttpMethod.Method, request.Uri.AbsolutePath, timestamp, request.Uri.Query.Substring(1), null);

            var result = await _apiProcessor.ProcessGetRequest<AccountDetailsResponse>(request, this.GetHashCode(), "Content-Type", timestamp.ToString(), sign);
            return result;
        }

      
        #endregion
    }
}
