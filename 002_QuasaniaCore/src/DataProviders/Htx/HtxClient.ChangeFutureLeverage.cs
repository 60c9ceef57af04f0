/*
 * Posts a futures leverage change to the cross-leverage switch endpoint, sending the whole request
 * serialized as UTF-8 JSON. It returns the processor's parsed response, whose Status is the value
 * SetMarginCrossLeverage checks.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient
{
    /// <summary>
    /// Set Lead Leverage
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<BaseApiResponse<HtxChangeLeverageRequest>> ChangeFutureLeverage(HtxChangeLeverageRequest request)
    {
        EndpointData endpoint = HtxEndpoints.Trade.SwitchCrossLeverage();

        return await _apiProcessor.ProcessPostRequest<BaseApiResponse<HtxChangeLeverageRequest>>(
            endpoint,
            content: new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
    }
}
