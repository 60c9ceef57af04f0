using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>A futures position as the position and leverage endpoints answer it.</summary>
    public class FuturesPositionInformationResponse
    {
        /// <summary>The leverage of the position in cross margin mode.</summary>
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double cross_leverage_limit { get; set; }
    }
}
