/*
 * Overrides the base collection's Data list so KlineCandleStickListConverter builds the
 * KlineCandleStick items from the reply's "data" field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.Converter;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

public class OkxCandleStickResponse : BaseCollectionResponse<KlineCandleStick>
{
    [JsonProperty("data")]
    [JsonConverter(typeof(KlineCandleStickListConverter))]
    public override List<KlineCandleStick> Data { get; set; }
}
