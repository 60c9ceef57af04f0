using System.Collections.Concurrent;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;

namespace Quasania.Core.DataProviders.Okx;

public partial class OkxClient : CommonClient
{
    /// <summary>
    /// Получить информацию об инструментах
    /// </summary>
    /// <param name="marketType"></param>
    /// <returns></returns>
    public async Task<BaseCollectionResponse<OkxInstrument>?> GetInstrumentsInfo(MarketType marketType)
    {
        return await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<OkxInstrument>>(
            OkxEndpoints.General.GetInstrumentsInfo(marketType));
    }

    /// <summary>
    /// Получить информацию об аккаунте
    /// </summary>
    /// <returns></returns>
    public async Task<BaseCollectionResponse<OkxAccountRestData>?> GetAccountBalance()
    {
        return await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<OkxAccountRestData>>(
            OkxEndpoints.Account.GetBalance());
    }

    /// <summary>
    /// Получить плечо
    /// </summary>
    /// <returns></returns>
    public async Task<OkxGetLeverageResponse?> GetFutureLeverage(string symbol)
    {
        EndpointData endpoint = OkxEndpoints.Account.GetLeverage();

        // The symbol goes into the query unescaped, and the margin mode is cross, the mode
        // SetLeverage changes.
        string endpointUrl = $"{endpoint.Uri}?instId={symbol}&mgnMode=cross";

        return await _apiProcessor.ProcessGetRequest<OkxGetLeverageResponse>(
            new(new Uri(endpointUrl), EndpointSecurityType.Private, false));
    }

    /// <summary>
    /// Получить информацию об открытых позициях
    /// </summary>
    /// <returns></returns>
    public async Task<BaseCollectionResponse<OkxPositionResponse>?> GetOpenPositions()
    {
        return await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<OkxPositionResponse>>(
            OkxEndpoints.Account.GetPosition());
    }

    /// <summary>
    /// Получить информацию об ордерах
    /// </summary>
    /// <returns></returns>
    public async Task<BaseCollectionResponse<OkxRestOrderList>?> GetOrderList()
    {
        return await _apiProcessor.ProcessGetRequest<BaseCollectionResponse<OkxRestOrderList>>(
            OkxEndpoints.Account.GetOrderList());
    }

    /// <summary>
    /// Получить информацию об свечах
    /// </summary>
    /// <returns></returns>
    public async Task<OkxCandleStickResponse?> KlineCandlesticks(CandleSticksRequest request)
    {
        // The instrument id is required before the candle endpoint URL is built from the request.
        Guard.AgainstNull(request.InstId);
        return await _apiProcessor.ProcessGetRequest<OkxCandleStickResponse>(
            OkxEndpoints.MarketData.KlineCandlesticks(request));
    }

    /// <summary>
    /// Получить информацию об инструментах и обогатить данные информацией об ноционал
    /// </summary>
    /// <returns></returns>
    public async Task<IResponse?> GetRecalculatedInstrumentsInfo()
    {
        // Any failure is passed on to the caller, so a partial list is never handed back as
        // complete.
        var fullData = new BaseCollectionResponse<OkxInstrument> { Data = [] };
        try
        {
            var spotData = await GetInstrumentsInfo(MarketType.SPOT);
            var spotSinglePrice = await GetTickers(MarketType.SPOT);
            // A null instrument or ticker response throws here. The catch below then ends the
            // whole enrichment and is passed on.
            foreach (var spot in spotData!.Data)
            {
                // This is a linear scan per instrument, so the cost grows with instruments times
                // tickers. Instruments that have no ticker are dropped from the result rather than
                // kept without a notional.
                var singlePrice = spotSinglePrice!.Data.FirstOrDefault(item => item.InstId == spot.Symbol);
                if (singlePrice == null) continue;
                // Notional is the minimum order size times the last price, e.g. MinSz 0.001 at
                // Last 60000 gives 60. A missing MinSz counts as 0, which gives a notional of 0.
                spot.Notional = spot.MinSz.GetValueOrDefault() * singlePrice.Last;
                fullData.Data.Add(spot);
            }

            // Swap instruments are fetched only after spot has fully succeeded. A spot failure
            // skips swaps entirely.
            var swapData = await GetInstrumentsInfo(MarketType.SWAP);
            var swapSinglePrice = await GetTickers(MarketType.SWAP);
            foreach (var swap in swapData!.Data)
            {
                var singlePrice = swapSinglePrice!.Data.FirstOrDefault(item => item.InstId == swap.Symbol);
                if (singlePrice == null) continue;
                swap.Notional = swap.MinSz.GetValueOrDefault() * singlePrice.Last;
                fullData.Data.Add(swap);
            }
        }
        catch
        {
            throw;
        }

        return fullData;
    }

    /// <summary>
    /// Метод, чтобы получить данные о плече, и если это не получилось
    /// то рассчиать его по формуле
    /// </summary>
    /// <param name="instrument"></param>
    /// <returns></returns>
    public override async Task<double> GetLeverage(Instrument instrument)
    {
        try
        {
            var leverResponse = await GetFutureLeverage(instrument.Symbol);
            // The exchange reply is accepted only when Code is 0 and the first entry's Lever
            // parses as a double. Anything else falls through to the calculated value.
            if (leverResponse != null && leverResponse.Code == 0 && leverResponse.Data.Any() &&
                double.TryParse(leverResponse.Data.First().Lever, out double lever))
            {
                return lever;
            }
        }
        catch
        {
        }

        return await CalculateLeverage(instrument);
    }

    /// <summary>
    /// The leverage when the exchange reports none for the instrument, as for a spot instrument
    /// traded with cash: the base client's leverage of 1.
    /// </summary>
    private Task<double> CalculateLeverage(Instrument instrument)
    {
        return base.GetLeverage(instrument);
    }
}
