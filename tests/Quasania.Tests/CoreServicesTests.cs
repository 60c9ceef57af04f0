using System;
using System.IO;
using System.Linq;
using Quasania.Core.DataProviders.DataReaders.Csv;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.DataWriters.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.Interfaces;
using DxCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Tests
{
    public class CoreServicesTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-core-" + Guid.NewGuid().ToString("N"));

        public CoreServicesTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void CsvCandles_WrittenByWriter_AreReadBackWithSameValues()
        {
            var file = Path.Combine(_folder, "candles.csv");
            var candles = new IHistoricalCandle[]
            {
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 7, 9), Sequence = 1, Count = 12, Open = 101.5, High = 102.25, Low = 100.75, Close = 101, Volume = 350.5, VWAP = 101.3, BidVolume = 40, AskVolume = 60, ImpVolatility = 0.21, OpenInterest = 1000 },
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 8, 0), Sequence = 2, Count = null, Open = 101, High = 101.5, Low = 100.5, Close = 100.75, Volume = null, VWAP = null, BidVolume = null, AskVolume = 5, ImpVolatility = null, OpenInterest = null },
            };

            CsvDataWriter<IHistoricalCandle, HistoricalCandleWriteMapHeader>.Write(file, candles, true);
            var read = CsvDataReader<DxCandle, HistoricalCandleReadMapHeader>.Read(file, true);

            Assert.Equal(2, read.Length);
            for (int i = 0; i < candles.Length; i++)
            {
                var expected = candles[i];
                var actual = read[i];
                Assert.Equal(expected.Time, actual.Time);
                Assert.Equal(expected.Sequence, actual.Sequence);
                Assert.Equal(expected.Count, actual.Count);
                Assert.Equal(expected.Open, actual.Open);
                Assert.Equal(expected.High, actual.High);
                Assert.Equal(expected.Low, actual.Low);
                Assert.Equal(expected.Close, actual.Close);
                Assert.Equal(expected.Volume, actual.Volume);
                Assert.Equal(expected.VWAP, actual.VWAP);
                Assert.Equal(expected.BidVolume, actual.BidVolume);
                Assert.Equal(expected.AskVolume, actual.AskVolume);
                Assert.Equal(expected.ImpVolatility, actual.ImpVolatility);
                Assert.Equal(expected.OpenInterest, actual.OpenInterest);
            }
        }
    }
}
