using CsvHelper.Configuration;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.DataWriters.Csv.Map.DxFeed.MapHeaders;

/// <summary>
/// Header text comes from each Name, so changing a Name changes the header seen by consumers of the
/// file.
/// </summary>
public class HistoricalCandleWriteMapHeader : ClassMap<IHistoricalCandle>
{
    /// <summary>Конструктор</summary>
    public HistoricalCandleWriteMapHeader()
    {
        // Column position comes from Index, not from the order of these Map calls. Time is written
        // as 24-hour with whole seconds, in the layout HistoricalCandleReadMapHeader reads, so two
        // bars inside the same second get identical text.
        Map(x => x.Time).Index(0)
            .Name("Время бара").TypeConverterOption.Format("yyyyMMdd-HH:mm:ss");

        // The columns between the mapped ones are written empty, so every value stays at the index
        // the readers take it from.
        foreach (var index in new[] { 2, 3, 5, 6, 7, 8, 9, 10, 11, 15, 16, 17, 18, 23, 24 })
        {
            Map().Index(index).Name(string.Empty).Constant(string.Empty);
        }

        Map(x => x.Sequence).Index(1)
            .Name("Sequence");

        Map(x => x.Count).Index(4)
            .Name("Number of trades");

        Map(x => x.Open).Index(13)
            .Name("Open");

        Map(x => x.High).Index(14)
            .Name("High");

        Map(x => x.Low).Index(12)
            .Name("Low");

        Map(x => x.Close).Index(20)
            .Name("Close");

        Map(x => x.Volume).Index(21)
            .Name("Volume");

        Map(x => x.VWAP).Index(22)
            .Name("VWAP");

        Map(x => x.BidVolume).Index(19)
            .Name("Bid volume");

        Map(x => x.AskVolume).Index(26)
            .Name("Ask volume");

        Map(x => x.ImpVolatility).Index(27)
            .Name("Imp volatility");

        Map(x => x.OpenInterest).Index(25)
            .Name("Open interest");

    }
}
