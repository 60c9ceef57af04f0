/*
 * Serves Kucoin market and account queries for this client. Most methods build an endpoint from
 * KucoinEndpoints and send an unweighted GET through the shared _apiProcessor. The instrument
 * listing combines futures and spot results into one response. Leverage lookups fall back to a
 * webpage parser when the API result is unusable. Order-book snapshots are fed quote by quote into
 * UpdatePriceLevel and then turned into an OrderBook by ReworkOrderBook. That path reads
 * _orderBookLimit and, for spot, writes _spotOrderBookSequenceId.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Utility;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Kucoin;

public partial class KucoinClient : CommonClient
{
    /// <summary>
    /// Futures instruments are added first, then spot ones. The tick size comes from TickSize for
    /// futures and from PriceIncrement for spot. A null in either field makes the explicit cast to
    /// double throw.
    /// </summary>
    public async Task<IResponse> GetAllInstruments()
    {
        var result = new InstrumentsResponse();
        result.Instruments = new List<KucoinInstrument>();
        // Any failure, on either call, is rethrown to the caller. If the futures call fails, spot
        // instruments are never requested.
        try
        {
            var instrumentFutures = await GetExchangeInfo(KucoinMarketType.FuturesPerpetual);
            foreach (var instrument in instrumentFutures.Instruments)
                result.Instruments.Add(CreateInstrument(instrument, (double)instrument.TickSize!, KucoinMarketType.FuturesPerpetual));

            var instrumentSpot = await GetExchangeInfo(KucoinMarketType.Spot);

            foreach (var instrument in instrumentSpot.Instruments)
                result.Instruments.Add(CreateInstrument(instrument, (double)instrument.PriceIncrement!, KucoinMarketType.Spot));
        }
        catch
        {
            throw;
        }

        return result;
    }

    /// <summary>
    /// The futures request type is tested before the spot type. Any other request, including null
    /// (which `as` turns into null), gets an empty KlineCandleStickResponse instead of an error.
    /// </summary>
    public async Task<IResponse> GetCandleSticksAsync(IRequest request)
    {
        var getCandlesticksRequest = request as GetFutureKlinesCandleSticksRequest;
        if (getCandlesticksRequest != null)
        {
            var klineCandleStickResponse = await GetCandleSticksAsync(getCandlesticksRequest);
            return klineCandleStickResponse;
        }

        var getSpotCandlesticksRequest = request as GetSpotKlinesCandleSticksRequest;
        if (getSpotCandlesticksRequest != null)
        {
            var klineCandleStickResponse = await GetCandleSticksAsync(getSpotCandlesticksRequest);
            return klineCandleStickResponse;
        }

        return new KlineCandleStickResponse();
    }

    public async Task<KlineCandleStickResponse> GetCandleSticksAsync(GetKlinesCandleSticksRequest request)
    {
        // The symbol is checked before the endpoint is built from the request.
        Guard.AgainstNull(request.Symbol);
        return await _apiProcessor.ProcessGetRequest<KlineCandleStickResponse>(
            KucoinEndpoints.MarketData.KlineCandlesticks(request),
            RequestWeight.None);
    }

    // Gets the leverage of a futures instrument.
    public async Task<double> GetLeverageAsync(Instrument instrument)
    {
        // Every exception from the API call is swallowed. Only Code 200000 with non-null Data
        // counts as a result. A response with code 400100, a null response or a throw all fall
        // through to the webpage parser.
        try
        {
            var leverageResponse = await GetFutureLeverage(instrument.Symbol);

            if (leverageResponse != null && leverageResponse.Code == 200000 && leverageResponse.Data != null)
                return leverageResponse.Data.Leverage;
        }
        catch
        {
        }

        return await GetLeverageFromWebpageParser(instrument);
    }

    public async Task<BaseApiResponse<MarginAccountsResponse>> GetMarginAccountsAsync()
    {
        var endpoint = KucoinEndpoints.Account.GetMarginAccounts();
        return await _apiProcessor.ProcessGetRequest<BaseApiResponse<MarginAccountsResponse>>(
            endpoint,
            RequestWeight.None);
    }

    public async Task<KucoinOrderBookSnapshot> GetOrderBookLevelTwoSnapshot(KucoinMarketType marketType,
        string symbol)
    {
        // A non-empty _orderBookLimit selects the endpoint variant flagged for 100- or 20-level
        // depth. A null or empty limit passes false.
        var is100Or20Ob = !string.IsNullOrEmpty(_orderBookLimit);
        var endpoint = KucoinEndpoints.WebSocket.GetOrderBookLevelTwo(marketType, symbol, is100Or20Ob);

        var snapshot = await _apiProcessor.ProcessGetRequest<KucoinOrderBookSnapshotResponse>(
            endpoint,
            RequestWeight.None);
        // Only the Data part is returned, so the envelope's status code is not checked here.
        return snapshot.Data;
    }

    public async Task<BaseApiResponse<OrderFuture>> GetOrderStatusAsync(string orderId)
    {
        var endpoint = KucoinEndpoints.Account.GetFutureOrder(orderId);
        return await _apiProcessor.ProcessGetRequest<BaseApiResponse<OrderFuture>>(
            endpoint,
            RequestWeight.None);
    }

    public async Task<OrderBook> GetOrderBookSnapShotAsync(string symbol, KucoinMarketType marketType,
        double contractMultiplier)
    {
        var snapshot = await GetOrderBookSnapshot(symbol, marketType);

        var orderBook = new OrderBook
        {
            Levels = Global.SnapshotLimit
        };

        // Futures sizes are multiplied by contractMultiplier in place on the snapshot entries
        // before they are recorded. For example, a size of 5 with a multiplier of 0.001 becomes
        // 0.005.
        if (marketType == KucoinMarketType.FuturesPerpetual)
        {
            foreach (var ask in snapshot.Asks)
            {
                ask.Size *= contractMultiplier;
                // Asks are passed with true and bids with false, so the flag tells
                // UpdatePriceLevel which side the quote belongs to.
                UpdatePriceLevel(ask, true);
            }

            foreach (var bid in snapshot.Bids)
            {
                bid.Size *= contractMultiplier;
                UpdatePriceLevel(bid, false);
            }
        }
        else
        {
            // Only the spot branch records the snapshot's sequence in _spotOrderBookSequenceId; the
            // futures branch leaves the previous value in place.
            _spotOrderBookSequenceId = snapshot.Sequence;
            // Spot sizes are recorded exactly as received, with no multiplier.
            foreach (var ask in snapshot.Asks)
                UpdatePriceLevel(ask, true);
            foreach (var bid in snapshot.Bids)
                UpdatePriceLevel(bid, false);
        }

        // ReworkOrderBook builds the result from the quotes added above; the local orderBook only
        // supplies the level count of 400.
        return ReworkOrderBook(orderBook);
    }

    public async Task<BaseApiResponse<AccountsResponse>> GetSpotAccountBalance(string currency)
    {
        // The currency is passed to the endpoint builder as given, with no null check here.
        var endpoint = KucoinEndpoints.Account.GetSpotAccount(currency);
        return await _apiProcessor.ProcessGetRequest<BaseApiResponse<AccountsResponse>>(
            endpoint,
            RequestWeight.None);
    }
}
