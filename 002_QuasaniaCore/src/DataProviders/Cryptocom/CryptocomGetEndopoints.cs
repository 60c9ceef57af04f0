using System;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.Cryptocom;

/// <summary>
/// The endpoints as the client's request helpers take them: the addresses of CryptocomEndpoints,
/// the private ones with their method name (it is signed), the open orders with the tag their
/// answer is kept under.
/// </summary>
public static class CryptocomGetEndopoints
{
    public static EndpointData Instrument => CryptocomEndpoints.InstrumentsInfo(null);

    public static EndpointData Tickers => CryptocomEndpoints.Tickers(null);

    public static EndpointData Candles => new EndpointData(new Uri(Tickers.Uri, "get-candlestick"), EndpointSecurityType.None);

    public static EndpointData AccountBalance => Private(CryptocomEndpoints.Balance(null), CryptocomEndpoints.BalanceMethodName);

    public static EndpointData CurrentPositions => Private(CryptocomEndpoints.Positions(), CryptocomEndpoints.PositionsMethodName);

    public static EndpointData OpenOrders => Private(CryptocomEndpoints.OpenOrders(null), CryptocomEndpoints.OpenOrdersMethodName, "OpenOrders");

    public static EndpointData OpenOrdersAdvanced => Private(CryptocomEndpoints.OpenOrdersAdvanced(null), CryptocomEndpoints.OpenOrdersAdvancedMethodName);

    public static EndpointData OrdersHistory => Private(CryptocomEndpoints.OrdersHistory(null), CryptocomEndpoints.OrdersHistoryMethodName);

    private static EndpointData Private(EndpointData endpoint, string methodName, string tag = null)
    {
        return new EndpointData(endpoint.Uri, endpoint.SecurityType, methodName: methodName, tag: tag);
    }
}
