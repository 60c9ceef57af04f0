using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx.Converter;

/// <summary>
/// Reads an order reply's "data": a bare id ("59378" or 59378) is the order id; an object gives
/// order_id_str/order_id (futures) and clientOrderId/client_order_id. Null stays null.
/// </summary>
public class HtxOrderDataConverter : JsonConverter<HtxOrderData>
{
    public override HtxOrderData ReadJson(JsonReader reader, Type objectType, HtxOrderData existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.Load(reader);
        if (token.Type == JTokenType.Null)
        {
            return null;
        }
        if (token is not JObject data)
        {
            return new HtxOrderData { OrderId = token.ToString() };
        }
        return new HtxOrderData
        {
            OrderId = (data["order_id_str"] ?? data["order_id"])?.ToString(),
            ClientOrderId = (data["clientOrderId"] ?? data["client_order_id"])?.ToString()
        };
    }

    public override void WriteJson(JsonWriter writer, HtxOrderData value, JsonSerializer serializer)
    {
        writer.WriteValue(value?.OrderId);
    }
}
