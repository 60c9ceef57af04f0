/*
 * Maps each CSV row to a Candle by column position only, with the time in column 0 parsed using
 * the Format.DateTime1 pattern.
 */
using CsvHelper.Configuration;
using Quasania.Chart.Classes;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map
{
    public class CandleMapHeader : ClassMap<Candle>
    {
        public CandleMapHeader()
        {
            Map(_ => _.t).Index(0, -1).TypeConverterOption.Format(Format.DateTime1);
            // An end index of -1 makes each member read only the single column given first, so
            // header names are never matched.
            Map(_ => _.O).Index(1, -1);
            Map(_ => _.H).Index(4, -1);
            Map(_ => _.L).Index(13, -1);
            Map(_ => _.C).Index(14, -1);
            Map(_ => _.V).Index(12, -1);
        }
    }
}
