/*
 * Pulls several order lists from the exchange one after another and hands every order to an update
 * routine. First it gathers open orders for each symbol that has them, then pages through finished
 * spot orders, finished futures orders and futures stop orders. Next it gathers orders for each
 * symbol with open stop orders, and last it pages through spot stop orders. All calls are awaited
 * in turn, so each list is fully loaded before its orders are updated.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Kucoin
{
	/// <summary>
	/// https://www.kucoin.com/docs-new/api-3470646
	/// </summary>
	public partial class KucoinClient : CommonClient
	{
		private async Task GetPrimaryDataSharedAsync()
		{
			List<OpenOrderResponseSpot> ordersSpotAll = [];
			// Open orders are requested per symbol, so the symbol list comes first; if it is
			// empty, no per-symbol calls are made.
			var resultSymbol = await GetSymbolsWithOpenOrders();
			foreach (var symbol in resultSymbol.Data.Symbols)
			{
				var resultOrder = await GetOpenSpotOrders(symbol);
				ordersSpotAll.AddRange(resultOrder.Data);
			}
			foreach (var order in ordersSpotAll)
			{
				await UpdateOrderAsyncMargin(order);
			}
			List<OrderSpot> ordersSpotDone = [];
			var resultSpotDone = await GetSpotOrders(1);
			ordersSpotDone.AddRange(resultSpotDone.Data.Items);
			// Page 1 is always fetched and supplies TotalPage; with TotalPage 3, pages 2 and 3
			// follow, and a single-page result needs no further call.
			if (resultSpotDone.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultSpotDone.Data.TotalPage; currentPage++)
				{
					resultSpotDone = await GetSpotOrders(currentPage);
					ordersSpotDone.AddRange(resultSpotDone.Data.Items);
				}
			}
			foreach (var order in ordersSpotDone)
			{
				await UpdateOrderAsyncSpot(order);
			}
			List<OrderFuture> ordersFutureDone = [];
			var resultFutureDone = await GetFutureOrders(1);
			ordersFutureDone.AddRange(resultFutureDone.Data.Items);
			if (resultFutureDone.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultFutureDone.Data.TotalPage; currentPage++)
				{
					resultFutureDone = await GetFutureOrders(currentPage);
					ordersFutureDone.AddRange(resultFutureDone.Data.Items);
				}
			}
			foreach (var order in ordersFutureDone)
			{
				// The second argument tells the update whether the order came from the stop-order
				// list.
				await UpdateOrderAsyncFuture(order, false);
			}
			// Clearing keeps the orders already updated with false from being passed again with
			// true.
			ordersFutureDone.Clear();
			resultFutureDone = await GetFutureStopOrders(1);
			ordersFutureDone.AddRange(resultFutureDone.Data.Items);
			if (resultFutureDone.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultFutureDone.Data.TotalPage; currentPage++)
				{
					resultFutureDone = await GetFutureStopOrders(currentPage);
					ordersFutureDone.AddRange(resultFutureDone.Data.Items);
				}
			}
			foreach (var order in ordersFutureDone)
			{
				await UpdateOrderAsyncFuture(order, true);
			}

			List<OpenOrderResponseSpot> ordersFutureAll = [];
			var resultSymbolFuture = await GetSymbolsWithOpenStopOrders();
			foreach (var symbol in resultSymbolFuture.Data.Symbols)
			{
				var resultOrder = await GetActiveSpotOrders(symbol);
				ordersFutureAll.AddRange(resultOrder.Data);
			}
			foreach (var order in ordersFutureAll)
			{
				await UpdateOrderAsyncMargin(order);
			}
			List<OrderSpot> ordersSpot = [];
			var resultSpot = await GetSpotStopOrders(1);
			ordersSpot.AddRange(resultSpot.Data.Items);
			if (resultSpot.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultSpot.Data.TotalPage; currentPage++)
				{
					resultSpot = await GetSpotStopOrders(currentPage);
					ordersSpot.AddRange(resultSpot.Data.Items);
				}
			}
			// Spot stop orders go through the same spot update as finished spot orders.
			foreach (var order in ordersSpot)
			{
				await UpdateOrderAsyncSpot(order);
			}
		}
	}
}
