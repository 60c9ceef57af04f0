/*
 * Checks that the playback provider replays candle files in time order to a live subscriber. Each
 * test writes one CSV file per symbol into its own temp folder. Subscribe then loads the files
 * into a Playback, connects it and subscribes a callback that records, under a lock, the time of
 * every candle it gets. The tests drive replay through PlayStopCommand, Play, Position and
 * CurrentDate, and compare the recorded times with lists that Times builds from the same minute
 * offsets off Start. With a zero Interval the tests assert straight after starting play, so they
 * rely on play having delivered every step by the time the call returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.DataReaders.Csv;
using Quasania.Core.DataProviders.DataWriters.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Playback;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using DxCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Tests
{
    public class PlaybackTests : IDisposable
    {
        /// <summary>
        /// Every candle time is this base plus a whole number of minutes, so files and expected
        /// lists are both written as minute offsets.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 5, 9, 0, 0);

        /// <summary>
        /// A fresh folder for each test instance, so tests never share candle files; Dispose
        /// deletes it with everything in it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-playback-" + Guid.NewGuid().ToString("N"));

        public PlaybackTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A candle file of the symbol with closes 100 + minute, rows not in time order.
        /// </summary>
        private string WriteCandles(string symbol, params int[] minutes)
        {
            var file = Path.Combine(_folder, symbol + ".csv");
            // Minute m becomes a candle with close 100 + m, so minute 3 closes at 103. Rows are
            // written in the order the minutes are passed, which lets a caller write them out of
            // time order.
            var candles = minutes.Select(m => (IHistoricalCandle)new DxCandle
            {
                Time = Start.AddMinutes(m), Sequence = m, Open = 100 + m, High = 101 + m, Low = 99 + m, Close = 100 + m, Volume = 5
            });
            CsvDataWriter<IHistoricalCandle, HistoricalCandleWriteMapHeader>.Write(file, candles);
            return file;
        }

        /// <summary>
        /// Files must be loaded and the playback connected before the client can hand out a live
        /// request for the symbol.
        /// </summary>
        private static (Playback Playback, IDataProviderClient Client, IRequest Request, List<DateTime> Received) Subscribe(string symbol, params string[] files)
        {
            var playback = new Playback { Interval = TimeSpan.Zero };
            playback.Load(files);
            // Blocks on Connect, and fails the test if the connect reports false.
            Assert.True(playback.Connect().Result);
            var client = playback.Client;
            var request = client.GetLiveDataRequest(new DataSeriesParams { Instrument = new Instrument { Symbol = symbol } });
            var received = new List<DateTime>();
            // Asserting the symbol inside the callback fails the test if a candle of another
            // loaded symbol reaches this subscriber.
            client.SubscribeToLive(request, (s, ticks) =>
            {
                Assert.Equal(symbol, s);
                // The lock is needed because, with a non-zero Interval, candles arrive on another
                // thread while the test reads the list.
                lock (received)
                {
                    received.AddRange(ticks.Select(t => t.t));
                }
            });
            return (playback, client, request, received);
        }

        /// <summary>
        /// Times(0, 1) gives Start and Start plus one minute, in the order given.
        /// </summary>
        private static List<DateTime> Times(params int[] minutes)
        {
            return minutes.Select(m => Start.AddMinutes(m)).ToList();
        }

        [Fact]
        public void Play_DeliversTheSymbolsCandlesInTimeOrderToTheLiveSubscriber()
        {
            // The BTC rows are written out of order; the ETH file adds minute 4, a time no BTC
            // candle has.
            var btc = WriteCandles("BTCUSDT", 3, 0, 2, 1);
            var eth = WriteCandles("ETHUSDT", 1, 4);
            var (playback, client, _, received) = Subscribe("BTCUSDT", btc, eth);

            playback.PlayStopCommand.Execute(null);

            // Only the BTC candles arrive, sorted by time, although the ETH file was loaded with
            // them.
            Assert.Equal(Times(0, 1, 2, 3), received);
            // Steps are the distinct times of both files.
            Assert.Equal(5, playback.Maximum);
            // A finished run leaves Position at Maximum.
            Assert.Equal(playback.Maximum, playback.Position);
            Assert.False(playback.IsPlaying);
            // The last price is the close of the latest BTC candle, minute 3: 100 + 3 = 103.
            Assert.Equal(103, client.GetLastPrice(new Instrument { Symbol = "BTCUSDT" }));
        }

        [Fact]
        public void Stop_HaltsDeliveryAndPlayResumesFromThePosition()
        {
            var (playback, _, _, received) = Subscribe("BTCUSDT", WriteCandles("BTCUSDT", 0, 1, 2, 3, 4, 5, 6, 7));
            // A 50 ms pause between steps slows play down enough for the stop to land part way
            // through the eight candles.
            playback.Interval = TimeSpan.FromMilliseconds(50);
            var two = new ManualResetEventSlim();
            // Signals once Position reaches 1, so the stop comes after delivery has begun.
            playback.Live += (s, e) =>
            {
                if (playback.Position >= 1)
                {
                    two.Set();
                }
            };

            // true starts play and false stops it.
            playback.PlayStopCommand.Execute(true);
            Assert.True(two.Wait(5000));
            playback.PlayStopCommand.Execute(false);
            int count;
            lock (received)
            {
                count = received.Count;
            }
            // 150 ms is three intervals; if delivery went on after the stop, the count checked
            // next would have grown.
            Thread.Sleep(150);

            Assert.InRange(count, 2, 7);
            Assert.Equal(count, received.Count);
            // Position equals the number of candles delivered, so it counts steps already played.
            Assert.Equal(count, playback.Position);
            Assert.False(playback.IsPlaying);

            playback.Interval = TimeSpan.Zero;
            playback.PlayStopCommand.Execute(true);
            // The second run resumes at the stored Position, so the full list holds each minute
            // once, with no replay from zero.
            Assert.Equal(Times(0, 1, 2, 3, 4, 5, 6, 7), received);
        }

        [Fact]
        public void GoToDate_MovesToTheFirstCandleAtOrAfterTheDate()
        {
            var (playback, _, _, received) = Subscribe("BTCUSDT", WriteCandles("BTCUSDT", 0, 10, 20, 30));

            // Minute 15 falls between the candles at 10 and 20, so playback moves to the one at
            // 20, index 2, and CurrentDate snaps to it.
            playback.CurrentDate = Start.AddMinutes(15);
            Assert.Equal(2, playback.Position);
            Assert.Equal(Start.AddMinutes(20), playback.CurrentDate);

            // A date equal to a candle time selects that candle, index 1.
            playback.CurrentDate = Start.AddMinutes(10);
            Assert.Equal(1, playback.Position);

            playback.Play();
            // Play starts at Position 1, so the candle at minute 0 is not delivered.
            Assert.Equal(Times(10, 20, 30), received);

            // After the last candle: nothing is left to replay.
            playback.CurrentDate = Start.AddMinutes(31);
            Assert.Equal(playback.Maximum, playback.Position);
        }

        [Fact]
        public async Task UnsubscribeAndDisconnect_EndDelivery()
        {
            var (playback, client, request, received) = Subscribe("BTCUSDT", WriteCandles("BTCUSDT", 0, 1));
            var other = new List<IEnumerable<ICandle>>();
            Action<string, IEnumerable<ICandle>> callback = (s, ticks) => other.Add(ticks);
            // This second callback is removed right after it is added, while the first subscriber
            // stays.
            client.SubscribeToLive(request, callback);
            client.UnSubscribeFromLive(request, callback);

            playback.Play();
            // Both candles reach the remaining subscriber and none reach the removed one.
            Assert.Equal(2, received.Count);
            Assert.Empty(other);

            // Closing the playback window disconnects the playback.
            await playback.Disconnect();
            // Rewinding and playing again after Disconnect adds nothing to the two candles already
            // received.
            playback.Position = 0;
            playback.Play();
            Assert.Equal(2, received.Count);
            Assert.False(playback.IsConnected);
        }
    }
}
