/*
 * Builds signed requests for the exchange's private endpoints, turns open-order snapshots into the
 * core Order model, and reads public instrument and ticker data. Each signed call builds a
 * BaseApiRequest from an id of 1, a method name, a nonce and the API key. It then computes the
 * signature from that same id, method, nonce string and params, and serializes the request. The
 * serialized body is posted through _apiProcessor. Order snapshots go through instrument lookup,
 * then into _orderCollection, and then raise OrderStatusChanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Enums;
using Quasania.Model.Model;
using KlineCandleStickResponse = Quasania.Core.DataProviders.Cryptocom.Models.Response.KlineCandleStickResponse;
using Order = Quasania.Core.Market.Order;
using OrderType = Quasania.Core.Enums.OrderType;
using Position = Quasania.Core.DataProviders.Cryptocom.Models.Response.Position;

namespace Quasania.Core.DataProviders.Cryptocom;

/// <summary>
///     Cryptocom Client
/// </summary>
public partial class CryptocomClient : CommonClient
{
    public async Task<BaseApiResponse<BaseCollectionResponse<BalanceResponse>>> GetBalance()
    {
        var endpoint = CryptocomEndpoints.Balance(null, IsTestMode);

        var request = new BalanceRequest();
        // The millisecond timestamp is the nonce; the same value goes into the request and, as a
        // string, into the signature, so the two must never come from separate clock reads.
        var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // The id literal 1 here must match the "1" string passed to GetSignature, or the signature
        // covers a different id than the one sent.
        var apiBaseRequest = new BaseApiRequest<BalanceRequest>(1,
            CryptocomEndpoints.BalanceMethodName, timeStamp, _apiKey, request);

        //Set the signature
        apiBaseRequest.Signature =
            GetSignature(apiBaseRequest.Params, 1.ToString(), CryptocomEndpoints.BalanceMethodName,
                timeStamp.ToString());

        // Balance and position calls pass _recWindow as the second argument, while order creation
        // passes a fixed 1000.
        var balanceResponse = await _apiProcessor
            .ProcessPostRequest<BaseApiResponse<BaseCollectionResponse<BalanceResponse>>>(endpoint,
                _recWindow, new StringContent(JsonConvert.SerializeObject(apiBaseRequest), Encoding.UTF8,
                    Constants.JsonMedia));

        return balanceResponse;
    }

    public async Task<BaseApiResponse<BaseCollectionResponse<Position>>> GetPositions(
        BaseApiRequest<PositionRequest> obj)
    {
        var endpoint = CryptocomEndpoints.Positions(IsTestMode);
        // Only the caller's Nonce and Params are reused; the id is forced to 1 and the method name
        // and key come from this client, so other fields of obj are dropped.
        var apiBaseRequest = new BaseApiRequest<PositionRequest>(1,
            CryptocomEndpoints.PositionsMethodName, obj.Nonce, _apiKey, obj.Params);

        //Set the signature
        apiBaseRequest.Signature =
            GetSignature(apiBaseRequest.Params, 1.ToString(), CryptocomEndpoints.PositionsMethodName,
                obj.Nonce.ToString());

        var positionResponse = await _apiProcessor
            .ProcessPostRequest<BaseApiResponse<BaseCollectionResponse<Position>>>(endpoint,
                _recWindow, new StringContent(JsonConvert.SerializeObject(apiBaseRequest), Encoding.UTF8,
                    Constants.JsonMedia));

        return positionResponse;
    }

    private async Task<BaseApiResponse<CreateOrderResponse>> CreateOrderPRivate(CreateOrderRequest obj,
        bool advanced)
    {
        // Required order fields are checked through Guard.AgainstNull before any endpoint is built
        // or request is sent.
        Guard.AgainstNull(obj.InstrumentName);
        Guard.AgainstNull(obj.Side);
        Guard.AgainstNull(obj.Type);
        Guard.AgainstNull(obj.Quantity);

        // The advanced flag picks the endpoint and the method name together; the method name is
        // signed, so a mismatched pair would produce a request whose signature does not match its
        // endpoint.
        var endpoint = advanced ? CryptocomEndpoints.CreateOrderAdvanced(obj, IsTestMode) : CryptocomEndpoints.CreateOrder(obj, IsTestMode);

        var method = advanced ? CryptocomEndpoints.CreateOrdersAdvancedMethodName :
            CryptocomEndpoints.CreateOrdersMethodName;

        var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var apiBaseRequest = new BaseApiRequest<CreateOrderRequest>(1,
            method, timeStamp, _apiKey, obj);

        //Set the signature
        apiBaseRequest.Signature =
            GetSignature(apiBaseRequest.Params, 1.ToString(), method,
                timeStamp.ToString());

        // Serialization happens after Signature is assigned so the signature is part of the posted
        // body.
        var serialized = JsonConvert.SerializeObject(apiBaseRequest);

        var createOrderResponse = await _apiProcessor
            .ProcessPostRequest<BaseApiResponse<CreateOrderResponse>>(endpoint, 1000,
                new StringContent(serialized, Encoding.UTF8, Constants.JsonMedia));

        return createOrderResponse;
    }

    public async Task HandleOrderState(OpenOrder order, bool isadvanced)
    {
        // Tag carries the advanced flag so later handling can tell which order family produced
        // this order.
        var o = new Order();
        o.Tag = isadvanced;
        double executedVolume = 0;
        long orderid = 0;

        // Parsing uses the invariant culture, so "1,000.5" reads as 1000.5 on any machine locale;
        // a failed or skipped parse leaves the value at 0.
        if (!string.IsNullOrEmpty(order.Quantity))
            double.TryParse(order.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out executedVolume);

        if (!string.IsNullOrEmpty(order.OrderId))
            long.TryParse(order.OrderId, NumberStyles.Number, CultureInfo.InvariantCulture, out orderid);

        o.OrderState = GetOrderState(order.Status);
        o.OrderAction = GetOrderAction(order.Side);
        // The client order id is preferred and the exchange id is the fallback; this value is the
        // key used in _orderCollection.
        o.Guid = order.ClientOrderId ?? order.OrderId;
        o.Instrument = await GetNativeInstrument(order.InstrumentName,
            Constants.FUTURE);
        // When lookup fails, creation is tried; if that also yields null, the order is logged and
        // dropped without being stored or announced.
        if (o.Instrument == null)
        {
            o.Instrument = await TryCreateInstrument(order.InstrumentName,
                Constants.FUTURE);
            if (o.Instrument == null)
            {
                LogController.Print("Instrument " + order.InstrumentName + " not found", true);
                return;
            }
        }

        o.Sid = order.OrderId;
        // CreateTime is milliseconds since the Unix epoch; DateTimeOffset.DateTime gives the UTC
        // clock time with an unspecified Kind.
        o.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(order.CreateTime).DateTime;
        o.Quantity = executedVolume;
        o.RealId = orderid;
        o.AccountType = AccountType.Spot;

        var limitPrice = 0.0;
        // RefPrice is parsed here and later used as the stop price for stop-limit, take-profit and
        // market orders.
        var rernderedPrice = 0.0;

        if (!string.IsNullOrEmpty(order.LimitPrice))
            double.TryParse(order.LimitPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out limitPrice);

        if (!string.IsNullOrEmpty(order.RefPrice))
            double.TryParse(order.RefPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out rernderedPrice);

        // Types are mapped in turn: STOP_LOSS becomes Stop with LimitPrice as its stop price,
        // LIMIT becomes Limit, STOP_LIMIT and TAKE_PROFIT_LIMIT become StopLimit, MARKET and
        // TAKE_PROFIT become Market, and any other type keeps the Order default.
        if (order.OrderType == CryptocomOrderType.STOP_LOSS)
        {
            o.OrderType = OrderType.Stop;

            if (order.LimitPrice != null)
            {
                var val = 0.0;

                if (!string.IsNullOrEmpty(order.LimitPrice))
                    double.TryParse(order.LimitPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out val);

                o.OrderType = OrderType.Stop;
                o.StopPrice = val;
            }
        }

        if (order.OrderType == CryptocomOrderType.LIMIT)
        {
            o.OrderType = OrderType.Limit;

            if (order.LimitPrice != null)
            {
                o.OrderType = OrderType.Limit;
                o.LimitPrice = limitPrice;
            }
        }

        // Example: TAKE_PROFIT_LIMIT with LimitPrice "100" and RefPrice "95" yields LimitPrice 100
        // and StopPrice 95.
        if (order.OrderType is CryptocomOrderType.STOP_LIMIT or CryptocomOrderType.TAKE_PROFIT_LIMIT)
        {
            o.OrderType = OrderType.StopLimit;
            o.LimitPrice = limitPrice;
            o.StopPrice = rernderedPrice;
        }

        if (order.OrderType is CryptocomOrderType.MARKET or CryptocomOrderType.TAKE_PROFIT)
        {
            o.OrderType = OrderType.Market;
            o.StopPrice = rernderedPrice;
        }

        _orderCollection.Add(o.Guid, o);

        // The event is raised only after the order is stored, so handlers run once it is already
        // in _orderCollection.
        OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse
        {
            Order = o
        });
    }

    #region market data

    /// <summary>
    /// The TickersResponse is returned as object, so callers must cast it back themselves.
    /// </summary>
    public async Task<object> GetLastTradedPrice(IRequest obj)
    {
        var result =
            await _apiProcessor
                .ProcessGetRequest<TickersResponse>(CryptocomEndpoints.Tickers(obj, IsTestMode)
                    ,
                    1000, "tickers");
        return result;
    }

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        var resp = new InstrumentsResponse();
        resp.Instruments = new List<CryptocomInstrument>();
        // On any failure the error is logged and passed on to the caller.
        try
        {
            // A null Result or Data throws inside the try and is logged and rethrown like any
            // request failure.
            var result = await GetInstrumentsInfo(request);
            foreach (var resultInstrument in result.Result.Data)
            {
                // Only an InstrumentType of "PERPETUAL_SWAP" maps to Perpetual; every other type,
                // including unknown ones, is treated as Spot.
                resp.Instruments.Add(CreateInstrument(resultInstrument, GetSettings(resultInstrument),
                    resultInstrument.InstrumentType == "PERPETUAL_SWAP"
                        ? CryptocomMarketType.Perpetual
                        : CryptocomMarketType.Spot));
            }
        }
        catch (Exception ex)
        {
            LogController.Print("Failed to get instruments: " + ex.Message, true);
            // A bare throw keeps the original exception and stack trace for the caller.
            throw;
        }

        return resp;
    }

    public async Task<GetInstrumentsInfoResponse> GetInstrumentsInfo(IRequest obj)
    {
        // Unlike the ticker call, the instrument request relies on the processor's default
        // arguments.
        var providerEndpoint = CryptocomEndpoints.InstrumentsInfo(obj, IsTestMode);
        var result =
            await _apiProcessor
                .ProcessGetRequest<GetInstrumentsInfoResponse>(
                    providerEndpoint);

        return result;
    }

    #endregion
}
