/*
 * Issues BitGet account and market-data requests through a shared request processor and returns
 * the deserialized response wrappers. The private calls (price-triggered orders, positions and
 * spot assets) work the same way. Each builds endpoint data and takes the current UTC time in Unix
 * milliseconds. It signs that time with the HTTP method, path and query, then hands the signature
 * and the same timestamp string to the processor as extra arguments. Tickers and candlesticks are
 * sent unsigned. Instrument loading merges spot and futures symbol lists, and the margin lookup
 * falls back from the futures account to the spot balance.
 */
using System.Net;
using System.Net.WebSockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{
    public async Task<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>>> GetFuturesPriceTriggeredOrders()
    {
        var endpointData = BitGetEndpoints.GetFuturesPriceTriggeredOrders(null, DEFAULT_FUTURES_PRODUCT);
        var time = DateTimeOffset.UtcNow;
        var unixTimestamp = time.ToUnixTimeMilliseconds();

        // The timestamp signed here must be the one sent as the second extra argument, so both
        // come from a single reading of the clock.
        var signature = GetSignature(unixTimestamp, endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, endpointData.Uri.Query);

        var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>>>(endpointData, (int)HttpStatusCode.OK, "BitGetDataStream", new object[] { signature, unixTimestamp.ToString() });

        return response;
    }

    /// <summary>
    /// Получение тикеров фьючерсов.
    /// </summary>
    /// <returns></returns>
    public async Task<BitGetResponseWrapper<List<FuturesTickerResponseItem>>> GetFuturesTickers()
    {
        // No signature is built for tickers. The test-mode flag is passed to the endpoint builder
        // along with the default futures product.
        var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<FuturesTickerResponseItem>>>(BitGetEndpoints.GetFuturesTickers(DEFAULT_FUTURES_PRODUCT, IsTestMode),
            (int)HttpStatusCode.OK, "BitGetDataStream");

        return response;
    }

    /// <summary>
    /// Spot instruments are added first, then futures, into one list. Any exception from either
    /// fetch, or a null Data, is caught and only logged to the console. The caller may therefore
    /// get an empty or spot-only list instead of an error.
    /// </summary>
    private async Task<BitGetInstrumentResponse> GetInstrumentsInternal(IRequest request)
    {
        var allInstruments = new BitGetInstrumentResponse();

        try
        {
            // The list is assigned before any fetch, so the returned object carries a list even
            // when the first request fails.
            allInstruments.Instruments = new List<BitGetInstrument>();

            // Спот
            var spotContracts = await GetSpotSymbols();

            // Деривативы
            var response = await GetFuturesSymbols(DEFAULT_FUTURES_PRODUCT);

            foreach (var spotContract in spotContracts!.Data)
            {
                allInstruments.Instruments.Add(ConvertBitgetSpotToInstrument(spotContract));
            }

            foreach (var futuresContract in response!.Data)
            {
                allInstruments.Instruments.Add(ConvertBitgetFuturesToInstrument(futuresContract));
            }
        }
        catch (Exception exception)
        {
            System.Console.WriteLine("Ошибка получения инструментов с биржи. " + exception.Message);
        }

        return allInstruments;
    }

    /// <summary>
    /// Получить позиции.
    /// </summary>
    /// <returns></returns>
    public async Task<BitGetResponseWrapper<List<PositionResponseItem>>> GetPositions()
    {
        // Here the product type is a literal rather than the default futures product constant used
        // by the other futures calls.
        var endpointData = BitGetEndpoints.GetPositions(null, "usdt-futures");

        var time = DateTimeOffset.UtcNow;
        var unixTimestamp = time.ToUnixTimeMilliseconds();

        var signature = GetSignature(unixTimestamp, endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, endpointData.Uri.Query);

        var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<PositionResponseItem>>>(endpointData, (int)HttpStatusCode.OK, "BitGetDataStream", new object[] { signature, unixTimestamp.ToString() });

        return response;
    }

    /// <summary>
    /// Получение баланса марканального счета.
    /// </summary>
    /// <param name="instrument"></param>
    /// <returns></returns>
    public async Task<double> GetMargin(Instrument instrument)
    {
        var request = new AccountRequest
        {
            Symbol = instrument.Symbol,
            ProductType = "usdt-futures",
            MarginCoin = "USDT"
        };

        // Only a response code of "00000" with non-null data returns the futures available amount.
        // Any other code, null data, or an exception swallowed by the empty catch falls through to
        // the spot available balance for the same instrument.
        try
        {
            var response =
                await GetAccount(request);
            if (response.Code == "00000" && response.Data != null)
            {
                return response.Data.Available;
            }
        }
        catch { }

        return await GetSpotAvailableBalance(instrument);
    }

    /// <summary>
    /// Получить активы спот.
    /// </summary>
    /// <returns></returns>
    public async Task<BitGetResponseWrapper<List<SpotAssetsResponseItem>>> GetSpotAssets()
    {
        var endpointData = BitGetEndpoints.GetSpotAssets(null);

        var time = DateTimeOffset.UtcNow;
        var unixTimestamp = time.ToUnixTimeMilliseconds();

        var signature = GetSignature(unixTimestamp, endpointData.HttpMethod.Method, endpointData.Uri.AbsolutePath, endpointData.Uri.Query);

        var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<SpotAssetsResponseItem>>>(endpointData, (int)HttpStatusCode.OK, "BitGetDataStream", new object[] { signature, unixTimestamp.ToString() });

        return response;
    }

    /// <summary>
    /// Получение торговой истории.
    /// </summary>
    /// <returns></returns>
    public async Task<BitGetResponseWrapper<List<List<string>>>> GetSpotCandleSticks(IRequest request)
    {
        // Candlesticks are fetched unsigned. Each candle arrives as a list of strings, which is
        // returned unparsed for the caller to interpret.
        var response = await _apiProcessor.ProcessGetRequest<BitGetResponseWrapper<List<List<string>>>>(BitGetEndpoints.GetSpotCandleSticks(request), (int)HttpStatusCode.OK, "BitGetDataStream");

        return response;
    }
}
