/*
 * Reads polymorphic objects from JSON. The whole object is loaded, and its "$type" string is
 * resolved to a Type through Session.GetTypeByName. The JSON is then deserialized again as that
 * type, using settings whose contract resolver skips type-level converters for concrete Commission
 * types. CanWrite is false, so writing is left to the serializer's default path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using Quasania.Core.Classes;
using Quasania.Core.DataCalc.Commissions;
using Quasania.Core.DataCalc.Optimization;


namespace Quasania.Core.Converters
{
    public class CommissionJsonConverter : JsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CommissionContractResolver()
        };

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var typeName = jsonObject["$type"]?.Value<string>();
            // The type name is relative to "Quasania.Core.", so a "$type" of
            // "DataCalc.Commissions.X" resolves to "Quasania.Core.DataCalc.Commissions.X".
            var type = Session.GetTypeByName("Quasania.Core." + typeName);
            // The loaded object is turned back into text and parsed a second time so that the
            // resolved type is built with Settings rather than the outer serializer.
            return JsonConvert.DeserializeObject(jsonObject.ToString(), type, Settings);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Optimizer);
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }

    public class CommissionContractResolver : DefaultContractResolver
    {
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            // Returning null for a concrete Commission type means no converter declared on that
            // type is applied during the inner deserialization. Abstract and unrelated types keep
            // the base lookup.
            if (typeof(Commission).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                return null; 
            }
            return base.ResolveContractConverter(objectType);
        }
    }
}
