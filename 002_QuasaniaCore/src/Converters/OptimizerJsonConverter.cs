/*
 * Reads Optimizer JSON polymorphically. Its "$type" string is resolved within the Optimization
 * namespace through Session.GetTypeByName. The object is then deserialized again as that type,
 * using settings whose resolver skips type-level converters for concrete Optimizer types. CanWrite
 * is false, so output uses the serializer's default path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using Quasania.Core.Classes;
using Quasania.Core.DataCalc.Optimization;

namespace Quasania.Core.Converters
{
    public class OptimizerJsonConverter : JsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new OptimizerContractResolver()
        };

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            var typeName = jsonObject["$type"]?.Value<string>();
            // "$type" holds the class name within Quasania.Core.DataCalc.Optimization; "X" resolves
            // to "Quasania.Core.DataCalc.Optimization.X".
            var type = Session.GetTypeByName("Quasania.Core.DataCalc.Optimization." + typeName);
            // The loaded object is reparsed from text with Settings, not the outer serializer, so
            // that outer serializer's converters are not applied to the resolved type.
            return JsonConvert.DeserializeObject(jsonObject.ToString(), type, Settings);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact declared type Optimizer matches. Members typed as a subclass are read
            // by the default path.
            return objectType == typeof(Optimizer);
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }

    public class OptimizerContractResolver : DefaultContractResolver
    {
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            // Returning null for concrete Optimizer types means no converter declared on them is
            // applied in the inner deserialization.
            if (typeof(Optimizer).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                return null; 
            }
            return base.ResolveContractConverter(objectType);
        }
    }
}
