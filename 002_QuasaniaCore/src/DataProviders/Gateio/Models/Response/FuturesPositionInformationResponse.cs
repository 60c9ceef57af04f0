using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>A futures position as the position and leverage endpoints answer it.</summary>
    public class FuturesPositionInformationResponse
    {
        /// <summary>The leverage of the position, as the leverage change sets it.</summary>
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double leverage { get; set; }
    }
}
