using System.Collections.Concurrent;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Kucoin;

/// <summary>
/// Members that the other pieces call and none of them declared: the passphrase, the user-data
/// socket, the depth update count, and the requests and conversions they call.
/// </summary>
public partial class KucoinClient : CommonClient
{
    #region Fields

    /// <summary>
    /// The API passphrase of the KuCoin configuration.
    /// </summary>
    private string _passphrase;

    /// <summary>
    /// The id of the user-data socket that ConnectToUserDataWebSocket opened.
    /// </summary>
    private Guid _dataWebSocketConnection;

    /// <summary>
    /// Non-empty to take the book snapshot from the private level-2 address.
    /// </summary>
    private string _orderBookLimit;

    private readonly object _candlestickLock = new object();

    #endregion

    #region Depth

    /// <summary>
    /// Book updates since the depth subscription started; a new subscription resets it.
    /// </summary>
    private int UpdateCount { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Cancels a spot or margin order by its exchange id, or by its client id when it has none.
    /// </summary>
    private async Task CancelOrderSpot(CancelOrderRequest request)
    {
        EndpointData endpoint = string.IsNullOrEmpty(request.OrderId)
            ? KucoinEndpoints.Account.CancelOrderByClientOid(KucoinMarketType.Spot, request.OrderType, request.ClientOrderId, request.Symbol, request.IsMargin)
            : KucoinEndpoints.Account.CancelOrderByOid(KucoinMarketType.Spot, request.OrderType, request.OrderId, request.Symbol, request.IsMargin);
        await _apiProcessor.ProcessDeleteRequest<BaseApiResponse<object>>(endpoint);
    }

    /// <summary>
    /// Cancels a futures order by its exchange id, or by its client id when it has none.
    /// </summary>
    private async Task CancelOrderFuture(CancelOrderRequest request)
    {
        EndpointData endpoint = string.IsNullOrEmpty(request.OrderId)
            ? KucoinEndpoints.Account.CancelOrderByClientOid(KucoinMarketType.Futures, request.OrderType, request.ClientOrderId, request.Symbol)
            : KucoinEndpoints.Account.CancelOrderByOid(KucoinMarketType.Futures, request.OrderType, request.OrderId, request.Symbol);
        await _apiProcessor.ProcessDeleteRequest<BaseApiResponse<object>>(endpoint);
    }

    /// <summary>
    /// The exchange's interval of a series, from its value and its unit letter
    /// (EnumHelper.ToAbbr: "m", "h", "d", "w", "M").
    /// </summary>
    private KlineInterval ConvertCandleSticksToKucoinInterval(int value, string abbreviation)
    {
        string unit = abbreviation switch
        {
            "m" => "min",
            "h" => "hour",
            "d" => "day",
            "w" => "week",
            "M" => "month",
            _ => abbreviation
        };
        return GetKlineInterval(value, unit);
    }

    /// <summary>
    /// The leverage of the symbol's open position when the leverage request gave none; the base
    /// leverage when there is no such position.
    /// </summary>
    private async Task<double> GetLeverageFromWebpageParser(Instrument instrument)
    {
        BaseCollectionResponse<PositionResponse> positions = await GetPositionsList();
        PositionResponse position = positions?.Data?.FirstOrDefault(a => a.Symbol == instrument.Symbol && a.IsOpen);
        return position != null ? position.RealLeverage : await base.GetLeverage(instrument);
    }

    /// <summary>
    /// A new book with the levels of the given one, filled from the current price levels, so the
    /// listeners get a book that later updates do not change.
    /// </summary>
    private OrderBook CloneOrderBook(OrderBook book)
    {
        return ReworkOrderBook(new OrderBook { Levels = book.Levels });
    }

    private Task<BaseApiResponse<KucoinOrderBookSnapshot>> GetLevel2OrderBook(GetOrderBookRequest request)
    {
        return _apiProcessor.ProcessGetRequest<BaseApiResponse<KucoinOrderBookSnapshot>>(
            KucoinEndpoints.WebSocket.GetOrderBookLevelTwo(KucoinMarketType.Spot, request.Symbol, !string.IsNullOrEmpty(_orderBookLimit)));
    }

    private Task<BaseApiResponse<KucoinOrderBookSnapshot>> GetLevel2OrderBookFuture(GetOrderBookRequest request)
    {
        return _apiProcessor.ProcessGetRequest<BaseApiResponse<KucoinOrderBookSnapshot>>(
            KucoinEndpoints.WebSocket.GetOrderBookLevelTwo(KucoinMarketType.Futures, request.Symbol));
    }

    /// <summary>
    /// The spot server time in milliseconds.
    /// </summary>
    private Task<BaseApiResponse<long>> GetTimeSpot()
    {
        return _apiProcessor.ProcessGetRequest<BaseApiResponse<long>>(KucoinEndpoints.General.TestConnectivity(KucoinMarketType.Spot, IsTestMode));
    }

    /// <summary>
    /// The futures server time in milliseconds.
    /// </summary>
    private Task<BaseApiResponse<long>> GetTimeFutures()
    {
        return _apiProcessor.ProcessGetRequest<BaseApiResponse<long>>(KucoinEndpoints.General.TestConnectivity(KucoinMarketType.Futures, IsTestMode));
    }

    /// <summary>
    /// The API key's own information, a signed request that fails for a wrong key, secret or
    /// passphrase.
    /// </summary>
    private Task<BaseApiResponse<object>> GetApiKeyInfo()
    {
        return _apiProcessor.ProcessGetRequest<BaseApiResponse<object>>(KucoinEndpoints.Account.GetApiKeyInfo());
    }

    #endregion
}
