using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    /// <summary>
    /// Fee is kept as a string, so its sign must be read before any sum.
    /// </summary>
    public class FeeDetail
    {
        // The currency of the fee
        [JsonProperty("feeCoin")]
        public string FeeCoin { get; set; }

        // Fee amount. Negative values represent fees that were charged. This amount is already
        // reflected(added to) the order's filled traded amount
        [JsonProperty("fee")]
        public string Fee { get; set; }
    }

}
