/*
 * Reads USDT-settled futures data from the Gate.io REST API: balances, open and price-triggered
 * orders, instruments, tickers, candlesticks and a symbol's leverage. Private calls take the
 * current Unix time in seconds, pass it with the HTTP method, path and query to
 * GetSignedStringValue, and hand both the time string and that result to
 * _apiProcessor.ProcessGetRequest, which is told to expect HTTP 200. Public calls skip the signing
 * step. GetInstruments merges spot and futures instruments into one response, and the leverage
 * lookup falls back to the symbol's maximum leverage when the request fails.
 */
using System.Net;
using System.Net.Http;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo;

using Common;
using Gateio;
using GateIo.Models.Request;

public partial class GateIoClient : CommonClient
{
    #region Rest

    public async Task<FuturesBalanceInformation> GetFuturesBalanceInformation()
    {
        var endpoint = GateIoEndpoints.GetFuturesAssets1(IsTestMode);

        string timestamp;
        // Seconds, not milliseconds; the same value is both signed and passed on, so it is read
        // once and reused for both.
        long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        timestamp = GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, unixTimestamp,
            endpoint.Uri.Query, null);
        // The array holds the timestamp string and then the signature, in that order;
        // ProcessGetRequest gets them alongside the expected status 200 and the failure message.
        var response = await _apiProcessor.ProcessGetRequest<FuturesBalanceInformation>(endpoint, (int)HttpStatusCode.OK,
            "Failed to obtain futures balance information.",
            new[] { unixTimestamp.ToString(), timestamp });
        return response;
    }

    public async Task<List<FutureOrder>> GetFuturesOpenedOrders()
    {
        // The open orders of the USDT-settled futures.
        var endpoint = GateIoEndpoints.GetFutureOrders(Constants.Settle, FutureOrderStatus.Open, IsTestMode);

        long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Uri.Query keeps its leading '?', so the [1..] slice passes the bare query, for example
        // '?a=1' becomes 'a=1'.
        var timestamp = GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, unixTimestamp,
            endpoint.Uri.Query[1..], null);

        var response = await _apiProcessor.ProcessGetRequest<List<FutureOrder>>(endpoint, (int)HttpStatusCode.OK,
            "Failed to obtain futures opened orders.",
            new[] { unixTimestamp.ToString(), timestamp });

        return response;
    }

    public async Task<List<FuturePriceTriggeredOrderResponse>> GetFuturesPriceTriggeredOpenedOrders()
    {
        var endpoint = GateIoEndpoints.GetFuturesPriceTriggeredOpenedOrders(Constants.Settle, IsTestMode);

        long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var timestamp = GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, unixTimestamp,
            endpoint.Uri.Query[1..], null);

        var response =
            await _apiProcessor
                .ProcessGetRequest<List<FuturePriceTriggeredOrderResponse>>(endpoint, (int)HttpStatusCode.OK,
                    "Failed to obtain futures price triggered opened orders.",
                    new[] { unixTimestamp.ToString(), timestamp });

        return response;
    }

    public async Task<List<FutureInstrumentResponse>> GetFuturesInstruments(IRequest request, string quoteAsset)
    {
        // Public data: no timestamp or signature is computed and no extra values array is passed.
        var endpoint = GateIoEndpoints.GetFutureInstruments(request, quoteAsset, false);

        var response = await _apiProcessor.ProcessGetRequest<List<FutureInstrumentResponse>>(endpoint,
            (int)HttpStatusCode.OK, "Failed to obtain futures symbols.");
        return response;
    }

    public async Task<List<FutureTickerResponse>> GetFuturesTickers(string tickerName)
    {
        var endpoint = GateIoEndpoints.GetFutureTickers(tickerName, IsTestMode);

        var response = await _apiProcessor
            .ProcessGetRequest<List<FutureTickerResponse>>(endpoint, (int)HttpStatusCode.OK,
                "Failed to obtain futures tickers.");

        return response;
    }

    public async Task<List<FutureCandlestickResponseItem>> GetFuturesCandleSticks(IRequest request,
        string interval)
    {
        // The interval string goes to the endpoint builder unchanged; no validation happens here.
        var endpoint = GateIoEndpoints.GetFutureCandleSticks(request, interval);

        var response = await _apiProcessor
            .ProcessGetRequest<List<FutureCandlestickResponseItem>>(endpoint, (int)HttpStatusCode.OK,
                "Failed to obtain futures candle sticks.");

        return response;
    }

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        var instrumentsResponse = new GateIoInstrumentsResponse();
        try
        {
            // The list is assigned before any request, so even if a request fails the response
            // holds a non-null, possibly partial list.
            instrumentsResponse.Instruments = new List<GateIoInstrument>();

            var spotInstruments = await GetSpotInstruments(request);
            foreach (var spotInstrument in spotInstruments)
            {
                instrumentsResponse.Instruments.Add(ParseToSpotInstrument(spotInstrument));
            }

            // Futures are requested with the USDT quote asset and appended after the spot entries,
            // so spot instruments come first in the list.
            var futureInstruments = await GetFuturesInstruments(request, IRequest.USDT);
            foreach (var futureInstrument in futureInstruments)
            {
                instrumentsResponse.Instruments.Add(ParseToFutureInstrument(futureInstrument));
            }
        }
        catch (Exception ex)
        {
            // The error is only written to the console. Callers get whatever was gathered before
            // the failure, for example every spot instrument and no futures if the futures call
            // throws.
            Console.WriteLine("Failed to obtain instruments: " + ex.Message);
        }

        return instrumentsResponse;
    }

    public async Task<double> GetFuturesPositionInformation(Instrument instrument)
    {
        try
        {
            var endpoint = GateIoEndpoints.GetFuturesPositionInformation(instrument.Symbol, false);

            long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Signed with the GET method and an empty query string rather than the endpoint's own
            // method and query.
            var timestamp = GetSignedStringValue<object>(HttpMethod.Get.Method, endpoint.Uri.AbsolutePath, unixTimestamp, "", null);

            var response = await _apiProcessor
                .ProcessGetRequest<FuturesPositionInformationResponse>(endpoint, (int)HttpStatusCode.OK,
                    "Failed to obtain symbol position information.",
                    new[] { unixTimestamp.ToString(), timestamp });

            // Only the leverage is returned, not the full position.
            return response.leverage;
        }
        catch
        {
        }

        // Reached when any step above throws, including a failed request. The symbol's maximum
        // leverage is then returned in place of the position's leverage.
        return await GetGateioSymbolMaxLeverage(instrument);
    }

    #endregion
}
