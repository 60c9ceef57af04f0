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
		/// <summary>
		/// Runs every fetch one after another, awaiting each call before the next, so a failure in
		/// any step stops all later steps.
		/// </summary>
		private async Task GetPrimaryDataSharedAsync()
		{
			List<OpenOrderResponseSpot> ordersSpotAll = [];
			var resultSymbol = await GetOpenOrderSymbolsAsync();
			foreach (var symbol in resultSymbol.Data.Symbols)
			{
				var resultOrder = await GetOpenOrderAsync(symbol);
				ordersSpotAll.AddRange(resultOrder.Data);
			}
			foreach (var order in ordersSpotAll)
			{
				await GetOrderDetailSharedAsync(order);
			}
			List<OrderSpot> ordersSpotDone = [];
			var resultSpotDone = await GetOrderAsync(1);
			ordersSpotDone.AddRange(resultSpotDone.Data.Items);
			// Page 1 always runs, even when TotalPage is zero; later pages only run when page 1
			// reports more than one page.
			if (resultSpotDone.Data.TotalPage > 1)
			{
				// The loop bound is read from resultSpotDone, which each page reassigns, so a
				// TotalPage changed by a later page moves the end of the loop.
				for (int currentPage = 2; currentPage <= resultSpotDone.Data.TotalPage; currentPage++)
				{
					resultSpotDone = await GetOrderAsync(currentPage);
					ordersSpotDone.AddRange(resultSpotDone.Data.Items);
				}
			}
			foreach (var order in ordersSpotDone)
			{
				await GetOrderDetailSharedAsync(order);
			}
			List<OrderFuture> ordersFutureDone = [];
			var resultFutureDone = await GetFuturesOrderByStatusAsync(1);
			ordersFutureDone.AddRange(resultFutureDone.Data.Items);
			if (resultFutureDone.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultFutureDone.Data.TotalPage; currentPage++)
				{
					resultFutureDone = await GetFuturesOrderByStatusAsync(currentPage);
					ordersFutureDone.AddRange(resultFutureDone.Data.Items);
				}
			}
			foreach (var order in ordersFutureDone)
			{
				await GetOrderDetailSharedAsync(order, false);
			}
			// Reuses the futures list for stop orders; clearing it keeps finished futures orders
			// from getting a second detail call with true.
			ordersFutureDone.Clear();
			resultFutureDone = await GetUntriggerStopOrderAsync(1);
			ordersFutureDone.AddRange(resultFutureDone.Data.Items);
			if (resultFutureDone.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultFutureDone.Data.TotalPage; currentPage++)
				{
					resultFutureDone = await GetUntriggerStopOrderAsync(currentPage);
					ordersFutureDone.AddRange(resultFutureDone.Data.Items);
				}
			}
			foreach (var order in ordersFutureDone)
			{
				await GetOrderDetailSharedAsync(order, true);
			}

			// Holds the open orders of every symbol from GetHfOpenOrderSymbolsAsync before any
			// details load, so all symbols are listed first.
			List<OpenOrderResponseSpot> ordersFutureAll = [];
			var resultSymbolFuture = await GetHfOpenOrderSymbolsAsync();
			foreach (var symbol in resultSymbolFuture.Data.Symbols)
			{
				var resultOrder = await GetHfOpenOrderAsync(symbol);
				ordersFutureAll.AddRange(resultOrder.Data);
			}
			foreach (var order in ordersFutureAll)
			{
				await GetOrderDetailSharedAsync(order);
			}
			List<OrderSpot> ordersSpot = [];
			var resultSpot = await GetHfOrderAsync(1);
			ordersSpot.AddRange(resultSpot.Data.Items);
			if (resultSpot.Data.TotalPage > 1)
			{
				for (int currentPage = 2; currentPage <= resultSpot.Data.TotalPage; currentPage++)
				{
					resultSpot = await GetHfOrderAsync(currentPage);
					ordersSpot.AddRange(resultSpot.Data.Items);
				}
			}
			foreach (var order in ordersSpot)
			{
				await GetOrderDetailSharedAsync(order);
			}
		}
	}
}
