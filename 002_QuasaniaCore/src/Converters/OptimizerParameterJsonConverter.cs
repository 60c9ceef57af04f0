/*
 * Reads OptimizerParameter JSON polymorphically, using the numeric Type property instead of a type
 * name. It maps that number to one of four concrete parameter classes and deserializes the object
 * as that class. The settings use a resolver that skips type-level converters for concrete
 * OptimizerParameter types. Writing is left to the serializer's default path.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataCalc.Optimization;
using Newtonsoft.Json.Serialization;

namespace Quasania.Core.Converters
{
    public class OptimizerParameterJsonConverter : JsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new OptimizerParameterContractResolver()
        };

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // The Type property is read as an integer and compared with each enum member cast to
            // int.
            int jsonDestinationId = jsonObject[nameof(OptimizerParameter.Type)].Value<int>();

            switch (jsonDestinationId)
            {
                case (int)OptimizerParameterType.Double:
                    return JsonConvert.DeserializeObject<DoubleOptimizerParameter>(jsonObject.ToString(), Settings);
                case (int)OptimizerParameterType.Integer:
                    return JsonConvert.DeserializeObject<IntegerOptimizerParameter>(jsonObject.ToString(), Settings);
                case (int)OptimizerParameterType.IListadaptersValue:
                    // The IListadaptersValue kind is read as EnumOptimizerParameter.
                    return JsonConvert.DeserializeObject<EnumOptimizerParameter>(jsonObject.ToString(), Settings);
                case (int)OptimizerParameterType.Bool:
                    return JsonConvert.DeserializeObject<BoolOptimizerParameter>(jsonObject.ToString(), Settings);                            
                default:
                    // Any other number throws, which ends the whole deserialization.
                    throw new Exception();
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(OptimizerParameter);
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }

    public class OptimizerParameterContractResolver : DefaultContractResolver
    {
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            // Returning null for concrete OptimizerParameter types means no converter declared on
            // them is applied when the chosen class is deserialized.
            if (typeof(OptimizerParameter).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                return null; 
            }
            return base.ResolveContractConverter(objectType);
        }
    }
}
