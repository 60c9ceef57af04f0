using System;
using System.Collections.Generic;
using System.Linq;
using CsvHelper.Configuration;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders
{
    /// <summary>
    /// Maps the rows of one instrument section by the column positions of its header line: each
    /// property of T reads the column whose name matches it once case, underscores and quotes are
    /// ignored (EXCHANGE_DATA fills ExchangeData). Properties without a column stay empty.
    /// </summary>
    public class InstrumentMapHeader<T> : ClassMap<T>
    {
        public InstrumentMapHeader(Dictionary<string, int> fieldPositions)
        {
            foreach (var property in typeof(T).GetProperties())
            {
                var field = fieldPositions.Keys.FirstOrDefault(name =>
                    string.Equals(new string(name.Where(char.IsLetterOrDigit).ToArray()), property.Name, StringComparison.OrdinalIgnoreCase));
                if (field != null)
                    Map(typeof(T), property).Index(fieldPositions[field]);
            }
        }
    }
}
