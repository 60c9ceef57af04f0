/*
 * Cancels spot orders and changes futures leverage through signed REST calls, and opens the spot
 * and futures user-data socket connections. Limit orders are found among open spot orders by their
 * client text, and stop orders are found among price-triggered orders, before the exchange id is
 * sent for cancellation. Each signed request uses one Unix-seconds timestamp for both the
 * signature and the request arguments.
 */
using AutoMapper;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo;

public partial class GateIoClient : CommonClient
{
    #region Change Order/Position
    private async Task CancelSpotOrder(Market.Order order)
    {
        if (order.OrderType == OrderType.Limit)
        {
            var spotOrders = await GetSpotOpenedOrdersAsync();
            // Open orders come grouped per response, so they are flattened first; the match is on
            // the order's client text, which holds the local Guid.
            var spotOrder = spotOrders.SelectMany(response => response.Orders).ToList().FirstOrDefault(o => o.Text == order.Guid);
            if (spotOrder == null)
                throw new InvalidOperationException("Order " + order.Guid + " was not found.");

            await DeleteSpotOrder(spotOrder.CurrencyPair, spotOrder.Id);
        }
        else if (order.OrderType == OrderType.Stop || order.OrderType == OrderType.StopLimit || order.OrderType == OrderType.StopMarket)
        {
            var triggeredOrders = await GetSpotPriceTriggeredOpenedOrdersAsync();
            // A Guid already carrying "t-" is used as is; otherwise "t-" is prefixed to its first
            // 28 characters, so a 36-character Guid becomes a 30-character text, and a Guid under
            // 28 characters throws.
            var text = order.Guid.Contains("t-") ? order.Guid : "t-" + order.Guid.Substring(0, 28);
            // Triggered orders without a Put part are skipped by the null-conditional instead of
            // throwing.
            var triggeredOrder = triggeredOrders.FirstOrDefault(o => o.Put?.Text == text);
            if (triggeredOrder == null)
                throw new InvalidOperationException("Order " + order.Guid + " was not found.");

            await CancelOrderPriceTriggered(triggeredOrder.Id);
        }
        else
        {
            // Market orders and every other type not listed above end here.
            throw new InvalidOperationException($"Order type {order.OrderType} cannot be cancelled.");
        }
    }

    private async Task<SpotOrder> DeleteSpotOrder(string currencyPair, long orderId)
    {
        EndpointData endpointData;
        long unixTimeSeconds;
        string signHash;

        endpointData = GateIoEndpoints.DeleteSpotOrder(currencyPair, orderId, IsTestMode);

        unixTimeSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The query is signed without its leading '?', so this assumes the endpoint URI has a
        // non-empty query string.
        signHash = GetSignedStringValue<object>(endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath ?? "", unixTimeSeconds, endpointData.Uri.Query[1..]);
        // The same timestamp goes into the arguments so that it matches the one inside the
        // signature.
        return await _apiProcessor.ProcessDeleteRequest<SpotOrder>(endpointData, (int)EApiTypes.GateIo, args: [unixTimeSeconds.ToString(), signHash]);
    }

    private async Task<bool> ChangeLeverage(Instrument instrument, double leverage)
    {
        EndpointData endpointData;
        long unixTimeSeconds;
        string signHash;
        FuturesPositionInformationResponse response;

        // Any failure, including a rejected request, is turned into false; the parsed response is
        // not inspected.
        try
        {
            // The third argument is IsTestMode, as with the spot delete endpoint.
            endpointData = GateIoEndpoints.UpdateFuturesLeverage(instrument.Symbol, leverage, IsTestMode);

            unixTimeSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            signHash = GetSignedStringValue<object>(endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, unixTimeSeconds, endpointData.Uri.Query[1..]);
            response = await _apiProcessor.ProcessPostRequest<FuturesPositionInformationResponse>(endpointData, (int)EApiTypes.GateIo, args: [unixTimeSeconds.ToString(), signHash]);
        }
        catch
        {
            return false;
        }
        return true;
    }
    #endregion

    #region WebSocket
    public async Task<bool> ConnectToUserDataWebSocket()
    {
        try
        {
            // Each connect starts with fresh order, position and asset collections, dropping what
            // earlier connections gathered.
            _orderCollection = new();
            _positionCollection = new();
            _assetCollection = new();

            // The socket client is built once and reused on later connects.
            if (_gateIoWebSocketClient == null)
                _gateIoWebSocketClient = new DisposableGateIoWebSocketClient(this, _secretKey, _apiKey);

            // Without an API key no user-data stream is opened, yet the method still reports
            // success.
            if (!string.IsNullOrEmpty(_apiKey))
            {
                _spotUserDataConnectionId = await ConnectToSpotUserDataWebSocket();
                _futuresUserDataConnectionId = await ConnectToFuturesUserDataWebSocket();
            }
            return true;
        }
        catch (Exception ex)
        {
            // The exception text is kept in Message for the caller, since only false is returned.
            Message = ex.Message;
            return false;
        }
    }

    public async Task<Guid> ConnectToFuturesUserDataWebSocket()
    {
        // Spot and futures streams write into the same _userDataWebSocketMessages; only the
        // futures stream is given the user id.
        return _gateIoWebSocketClient.ConnectToFuturesUserDataWebSocket(_userDataWebSocketMessages, IsTestMode, _userId);
    }

    public async Task<Guid> ConnectToSpotUserDataWebSocket()
    {
        return _gateIoWebSocketClient.ConnectToSpotUserDataWebSocket(_userDataWebSocketMessages, IsTestMode);
    }

    #endregion
}
