/*
 * Holds the signed and unsigned REST calls for account, cross-margin, futures and spot data on the
 * exchange, plus the conversion of a spot trigger order into a tracked Order. Most calls follow
 * one pattern: build the endpoint with BitGetEndpoints, take the current time in Unix
 * milliseconds, sign the method, path and query with GetSignature, and pass the signature and
 * timestamp to _apiProcessor.ProcessGetRequest, which expects HTTP 200. The symbol and candlestick
 * calls skip signing. ProcessSpotPlanOrder resolves the order's instrument, stores the order in
 * _orderCollection and then raises OrderStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet
{
	public partial class BitGetClient : CommonClient
	{
		#region Account

		/// <summary>
		/// Signed GET. The single unixDate value is both signed and sent, so the two always match.
		/// </summary>
		public async Task<BitGetResponseWrapper<AccountResponse>?> GetAccount(IRequest? request)
		{
			var endpoint = BitGetEndpoints.GetAccountDetails(request, false);

			// The timestamp is taken once. Reading the clock again for the header could give a
			// value different from the one inside the signature.
			var reqDate = DateTimeOffset.UtcNow;
			long unixDate = reqDate.ToUnixTimeMilliseconds();
			// A GET has no body, so the body argument is an empty string. Other methods here pass
			// null instead.
			string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, string.Empty);

			// The extra array carries the signature first and the timestamp second, in the same
			// order as every other signed call in this class. The label describes the call.
			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<AccountResponse>?>(endpoint, (int)HttpStatusCode.OK, "get account details",
				[signature, unixDate.ToString()]);

			return result;
		}

		#endregion

		#region Margin

		#region Cross

		/// <summary>
		/// Get information about the margin assets for cross.
		/// </summary>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>?>?> GetCrossMarginAssets()
		{
			// Any exception from building the endpoint, signing or sending is caught, and the
			// method returns null, the default of the nullable wrapper. Callers therefore cannot
			// tell a failure from an empty reply.
			try
			{
				var endpoint = BitGetEndpoints.GetCrossMarginAssets(null);

				var reqDate = DateTimeOffset.UtcNow;
				long unixDate = reqDate.ToUnixTimeMilliseconds();
				string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, null);

				var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, "get margin assets",
					[signature, unixDate.ToString()]);

				return result;
			}
			catch (Exception ex)
			{
				return default;
			}
		}

		#endregion

		#endregion

		#region Futures

		#region Account

		/// <summary>
		/// Get information about the Futures assets.
		/// </summary>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<List<FuturesAssetsResponseItem>?>?> GetFuturesAssets()
		{
			// Same signed-GET sequence as GetAccount, except that the endpoint gets a null request
			// and the signature gets a null body.
			var endpoint = BitGetEndpoints.GetFuturesAssets(null);

			var reqDate = DateTimeOffset.UtcNow;
			long unixDate = reqDate.ToUnixTimeMilliseconds();
			string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, null);

			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<FuturesAssetsResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, "get Futures assets",
				[signature, unixDate.ToString()]);

			return result;
		}

		#endregion

		#region Market

		/// <summary>
		/// Gets a list of contracts
		/// </summary>
		/// <param name="productType"></param>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<List<FuturesContractsResponseItem>?>?> GetFuturesSymbols(string productType)
		{
			// Sent without a signature or timestamp; only the endpoint built from productType is
			// passed.
			var endpoint = BitGetEndpoints.GetFuturesSymbols(productType);
			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<FuturesContractsResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, "get Futures symbols");

			return result;
		}

		/// <summary>
		/// Gets a list of candlestick data by contract code.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<List<List<string>>?>?> GetFuturesCandleSticks(IRequest request)
		{
			// Candles come back as raw lists of strings, one inner list per candle. This method
			// does no parsing.
			var endpoint = BitGetEndpoints.GetFuturesCandleSticks(request);

			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<List<string>>?>>(endpoint, (int)HttpStatusCode.OK, "get Futures candlesticks");

			return result;
		}
		#endregion

		#region Trade

		/// <summary>
		/// Retrieves a list of the current order ID (i.e. excluding placing orders and illegal orders) for the current account based on the appropriate product line.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesOrdersResponseItem>?>?> GetFuturesOrders(IRequest? request)
		{
			// The product type is fixed to "usdt-futures" whatever the request holds, so only that
			// product line is queried.
			var endpoint = BitGetEndpoints.GetFuturesOrders(request, productType: "usdt-futures");

			var reqDate = DateTimeOffset.UtcNow;
			long unixDate = reqDate.ToUnixTimeMilliseconds();
			string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, null);

			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesOrdersResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, "get Futures orders",
				[signature, unixDate.ToString()]);

			return result;
		}


		/// <summary>
		/// Retrieves a list of the current plan (trigger) orders for the current account based on the appropriate product line.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>?>?> GetFuturesPriceTriggeredOrder(IRequest? request)
		{
			// Fixed to "usdt-futures" as in GetFuturesOrders.
			var endpoint = BitGetEndpoints.GetFuturesPriceTriggeredOrders(request, productType: "usdt-futures");           

            var reqDate = DateTimeOffset.UtcNow;
			long unixDate = reqDate.ToUnixTimeMilliseconds();
			string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, string.Empty);

			var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, $"get Futures plan (trigger) orders",
				[signature, unixDate.ToString()]);

			return result;
		}
		#endregion

		#endregion

		#region Spot

		#region Trade

		/// <summary>
		/// Registers a spot plan (trigger) order and reports its status.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="marketType"></param>
		/// <returns></returns>
		private async Task ProcessSpotPlanOrder(GetSpotPriceTriggeredOrderResponseItem item, string marketType)
		{
			// The item's ClientOid becomes Guid and, further down, Sid and the collection key. The
			// exchange's OrderId is kept as RealId.
			var order = new Order()
			{
				OrderState = GetStatus(item.Status),
				OrderAction = GetOrderAction(item.Side),
				Guid = item.ClientOid,
				RealId = item.OrderId,
			};

			// A known instrument is tried first. If none is found, one is created with the market
			// type upper-cased. If that also fails, the order is logged and dropped, and no event
			// is raised.
			order.Instrument = await GetNativeInstrument(item.Symbol, marketType);
			if (order.Instrument is null) 
			{
				order.Instrument = await TryCreateInstrument(item.Symbol, marketType.ToUpper());					
				if (order.Instrument is null) 
				{
					LogController.Print($"GetCurrentPlanOrder: instument {item.Symbol} not found", true);
					return;
				}
			}
			
			order.Sid = item.ClientOid;
			order.OrderInitDate = item.CreateTime;
			order.Quantity = item.Size;

			// A market trigger order keeps only TriggerPrice as StopPrice. A limit one also takes
			// ExecutePrice as LimitPrice. Any other type leaves OrderType and both prices unset.
			if (item.OrderType == BitGetOrderType.market)
			{
				order.OrderType = Core.Enums.OrderType.Market;
				order.StopPrice = item.TriggerPrice;
			}

            if (item.OrderType == BitGetOrderType.limit)
            {
                order.OrderType = Core.Enums.OrderType.Limit;
				order.LimitPrice = item.ExecutePrice;
                order.StopPrice = item.TriggerPrice;
            }

            // The order is keyed by ClientOid, the same id used as Guid and Sid.
            _orderCollection.Add(item.ClientOid, order);
			// Listeners are notified only after the order is stored, so a handler can look it up
			// by ClientOid.
			OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse() { Order = order });
		}

		/// <summary>
		/// Retrieves current members.
		/// </summary>
		/// <returns></returns>
		public async Task<BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>?>?> GetCurrentSpotOrders()
		{
			// Same signed-GET and exception-to-null pattern as GetCrossMarginAssets. It uses the
			// same endpoint builder and response type; only the label differs.
			try
			{
				var endpoint = BitGetEndpoints.GetCrossMarginAssets(null);

				var reqDate = DateTimeOffset.UtcNow;
				long unixDate = reqDate.ToUnixTimeMilliseconds();
				string signature = GetSignature(unixDate, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, null);

				var result = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>?>>(endpoint, (int)HttpStatusCode.OK, "get current spot orders",
				[signature, unixDate.ToString()]);

				return result;
			}
			catch (Exception ex)
			{
				return default;
			}
		}

		#endregion

		#endregion
	}
}
