/*
 * Pulls the account's open orders, order history and futures positions from the exchange and feeds
 * them into the client's local state. Each routine builds a BaseApiRequest with id 1, the method
 * name, the current Unix time in milliseconds as a nonce and the API key, then awaits a typed
 * call. Open orders are fetched in two passes, plain then advanced, and each order is handed to
 * HandleOrderState with a flag naming its pass. Positions with a nonzero quantity become Position
 * objects, are announced through PositionChanged and get a live tick subscription.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Chart.Interfaces;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.UI.Windows;
using Quasania.Core.ViewModels.DataSeries;
using Websocket.Client;
using BalanceResponse = Quasania.Core.DataProviders.Cryptocom.Models.Shared.BalanceResponse;
using Position = Quasania.Core.Market.Position;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomClient : CommonClient
{
    private async Task GetOpenOrders()
    {
        var openOrders = new List<OpenOrder>();
        try
        {
            var end = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var response = await GetOpenOrders(new BaseApiRequest<OpenOrdersRequest>(1,
                CryptocomEndpoints.OpenOrdersMethodName, end, _apiKey, new OpenOrdersRequest()));
            openOrders.AddRange(response.Result.Data);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // Rethrowing here means a failed plain fetch ends the method, so the advanced pass
            // never runs.
            throw;
        }

        foreach (var openOrder in openOrders)
        {
            // The false flag marks orders from the plain endpoint; the advanced pass below passes
            // true.
            await HandleOrderState(openOrder, false);
        }

        // The list is reused, so it is emptied to keep plain orders from being handled a second
        // time as advanced ones.
        openOrders.Clear();

        try
        {
            var end = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var response = await GetOpenOrdersAdvanced(new BaseApiRequest<OpenOrdersRequest>(1,
                CryptocomEndpoints.OpenOrdersAdvancedMethodName, end, _apiKey, new OpenOrdersRequest()));
            openOrders.AddRange(response.Result.Data);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }

        foreach (var openOrder in openOrders)
        {
            await HandleOrderState(openOrder, true);
        }
    }

    #region OrderHistory

    /// <summary>
    /// Only builds the request and logs and rethrows failures; the results are handled inside the
    /// GetOrdersHistory(req) overload.
    /// </summary>
    private async Task GetOrdersHistory()
    {
        try
        {
            var now = DateTimeOffset.UtcNow;
            var end = now.ToUnixTimeMilliseconds();
            var req = new BaseApiRequest<OrdersHistoryRequest>(1, CryptocomEndpoints.OrdersHistoryMethodName, end,
                _apiKey, new OrdersHistoryRequest());
            await GetOrdersHistory(req);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
    }

    #endregion

    private async Task RefreshPositions()
    {
        var end = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var response = await GetCurrentPositions(new BaseApiRequest<PositionRequest>(1,
            CryptocomEndpoints.PositionsMethodName, end, _apiKey, new PositionRequest()));

        // An empty position list returns early, so no PositionChanged event fires and no
        // subscription is made.
        if (!response.Result.Data.Any())
            return;

        var apiPositions = response.Result.Data.Where(IsTrackedPosition);

        foreach (var apiPosition in apiPositions)
        {
            double quantity = 0;
            double cost = 0;

            // A failed or skipped parse leaves the value at 0, so an unreadable quantity drops the
            // position and an unreadable cost gives an entry price of 0.
            if (!string.IsNullOrEmpty(apiPosition.Quantity))
                double.TryParse(apiPosition.Quantity, NumberStyles.Any, CultureInfo.InvariantCulture, out quantity);

            if (!string.IsNullOrEmpty(apiPosition.Cost))
                double.TryParse(apiPosition.Cost, NumberStyles.Any, CultureInfo.InvariantCulture, out cost);

            // This also keeps the cost / quantity division below from dividing by zero.
            if (quantity == 0)
                continue;

            var position = new Position();
            // The position is stored under its instrument name before its fields are filled in, so
            // the stored entry is the same object that is updated below.
            _positionCollection.Add(apiPosition.InstrumentName, position);
            position.Quantity = quantity;
            // The sign gives the side and is then dropped, so -0.5 becomes Short with Quantity
            // 0.5.
            position.MarketPosition = position.Quantity < 0 ? MarketPosition.Short : MarketPosition.Long;
            position.Quantity = Math.Abs(position.Quantity);
            position.Instrument = await GetNativeInstrument(apiPosition.InstrumentName, Constants.FUTURE);

            if (position.Instrument == null)
            {
                // Fallback when the native lookup finds nothing; if the connection is not a
                // ConnectionBase, Instrument stays null.
                var connection = Session.Instance.GetConnection(ConnectionId);
                if (connection is ConnectionBase connectionBase)
                {
                    position.Instrument = await connectionBase.CreateInstrument(apiPosition.InstrumentName, Constants.FUTURE);
                }
            }

            // The exchange cost value is divided by the quantity to give the average entry price;
            // signs are dropped, so a short of -0.5 costing 15000 enters at 30000.
            position.AverageEntryPrice = Math.Abs(cost / quantity);
            PositionChanged.Invoke(this, new PositionChangedResponse { Position = position });

            var dataSeriesParams = new DataSeriesParamsEmpty
            {
                DataSeriesType = DataSeriesType.Tick,
                DataSeriesValue = 1,
                Instrument = position.Instrument
            };
            // Each kept position gets a one-tick live series on its instrument, with updates
            // delivered to UpdateLive.
            SubscribeToLive(GetLiveDataRequest(dataSeriesParams), UpdateLive);
        }
    }
}
