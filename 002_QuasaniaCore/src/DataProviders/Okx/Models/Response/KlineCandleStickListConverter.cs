/*
 * Parses a JSON array of candle rows, each itself an array of strings, into KlineCandleStick
 * objects by fixed position. Rows that are not arrays, or that hold fewer than nine elements, are
 * skipped. Elements after the ninth are ignored. Numbers are parsed with the invariant culture, so
 * '.' is the decimal separator whatever the machine's locale.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Net.WebSockets;
using System.Net.Http;
using Quasania.Core.DataProviders.Common;
using CsvHelper.Configuration.Attributes;
using System.Globalization;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

public class KlineCandleStickListConverter : JsonConverter<List<KlineCandleStick>>
{
    public override List<KlineCandleStick>? ReadJson(JsonReader reader, Type objectType, List<KlineCandleStick>? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Load the JSON array
        var jsonArray = JArray.Load(reader);
        var result = new List<KlineCandleStick>();

        foreach (var item in jsonArray)
        {
            // Each item is an array of values
            if (item is JArray arr && arr.Count >= CandleStickLength)
            {
                result.Add(new KlineCandleStick
                {
                    OpenTime = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse((string?)arr[OpenIndex]!)).UtcDateTime,
                    Open = decimal.Parse((string?)arr[OpenPositionIndex]!, CultureInfo.InvariantCulture),
                    High = decimal.Parse((string?)arr[HighPositionIndex]!, CultureInfo.InvariantCulture),
                    Low = decimal.Parse((string?)arr[LowPositionIndex]!, CultureInfo.InvariantCulture),
                    Close = decimal.Parse((string?)arr[ClosePositionIndex]!, CultureInfo.InvariantCulture),
                    Volume = decimal.Parse((string?)arr[VolumeIndex]!, CultureInfo.InvariantCulture),
                    VolumeCcy = decimal.Parse((string?)arr[VolumeCcyIndex]!, CultureInfo.InvariantCulture),
                    VolumeCcyQuote = decimal.Parse((string?)arr[VolumeCcyQuoteIndex]!, CultureInfo.InvariantCulture),
                    Confirm = int.Parse((string?)arr[ConfirmIndex]!, CultureInfo.InvariantCulture)
                });
            }
        }
        // An empty input array yields an empty list, not null.
        return result;

    }

    public override void WriteJson(JsonWriter writer, List<KlineCandleStick>? value, JsonSerializer serializer)
    {
        throw new NotImplementedException();
    }

    #region Constants
    /// <summary>
    /// Minimum row length; each index below names a fixed slot in a row.
    /// </summary>
    private const int CandleStickLength = 9;
    private const int OpenIndex = 0;
    private const int OpenPositionIndex = 1;
    private const int HighPositionIndex = 2;
    private const int LowPositionIndex = 3;
    private const int ClosePositionIndex = 4;
    private const int VolumeIndex = 5;
    private const int VolumeCcyIndex = 6;
    private const int VolumeCcyQuoteIndex = 7;
    private const int ConfirmIndex = 8;
    #endregion
}
