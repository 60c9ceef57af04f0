/*
 * Converts DateTime values to and from JSON integers that count whole seconds since the Unix epoch
 * in UTC. When writing, null and DateTime.MinValue become JSON null, and the value's kind is
 * normalised to UTC first. When reading, a null token becomes null for DateTime? targets and
 * DateTime.MinValue otherwise, so MinValue survives a round trip through null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.Common.Converters;

public sealed class EpochSecondsConverter : DateTimeConverterBase
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        // The value must be a boxed DateTime; any other type fails this cast.
        var dateTime = (DateTime)value;
        if (dateTime == DateTime.MinValue)
        {
            writer.WriteNull();
            return;
        }

        if (dateTime.Kind != DateTimeKind.Utc)
        {
            // Local values are converted to UTC; Unspecified values are relabelled as UTC without
            // shifting the clock, so 10:00 unspecified is written as 10:00 UTC.
            dateTime = dateTime.Kind == DateTimeKind.Local
                ? dateTime.ToUniversalTime()
                : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
        }

        // Floor rounds toward earlier times, so 1.5 s after the epoch is written as 1 and 0.5 s
        // before it as -1.
        var seconds = (long)Math.Floor((dateTime - Epoch).TotalSeconds);
        writer.WriteValue(seconds);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.Value == null)
        {
            return objectType == typeof(DateTime?) ? (DateTime?)null : DateTime.MinValue;
        }

        // Integer tokens and integer strings both parse here; "1.5" fails and throws.
        if (!long.TryParse(reader.Value.ToString(), out var seconds))
        {
            throw new JsonSerializationException("Unexpected value for epoch seconds.");
        }

        // The result keeps the epoch's UTC kind.
        return Epoch.AddSeconds(seconds);
    }
}
