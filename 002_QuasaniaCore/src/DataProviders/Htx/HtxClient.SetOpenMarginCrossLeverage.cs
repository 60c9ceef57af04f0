/*
 * Tries to set cross-margin leverage for an instrument through ChangeFutureLeverage and reports
 * only success or failure.
 */
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient
{
    private async Task<bool> SetMarginCrossLeverage(Instrument instrument, double leverage)
    {
        // Leverage is truncated to int, so 2.9 becomes 2; the symbol is sent unchanged as both the
        // contract code and the pair.
        HtxChangeLeverageRequest htxChangeLeverageRequest = new HtxChangeLeverageRequest()
        {
            ContractCode = instrument.Symbol,
            Pair = instrument.Symbol,
            ContractType = "swap",
            Leverage = (int)leverage
        };

        // Any exception, a null response, or any status other than "ok" gives false.
        try
        {
            var response = await ChangeFutureLeverage(htxChangeLeverageRequest);
            
            if (response != null && response.Status == "ok")
            {
                return true;
            }
        }
        catch
        {
        }

        return false;
    }
}
