using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.DataReaders.Csv;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.Interfaces;
using HistoricalCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Core.DataProviders.Playback
{
    /// <summary>
    /// Replays stored candles: the candle CSV files of the instruments the user picks, one file per
    /// instrument named by its symbol, in the layout CsvDataWriter writes with
    /// HistoricalCandleWriteMapHeader. The candles of all files are merged into steps, one per
    /// distinct time, oldest first. While playing, one step is replayed per Interval and raises
    /// Live once per symbol with that symbol's candles of the step. Position is the index of the
    /// next step to replay (the number of steps when all are replayed), CurrentDate its time.
    /// The client, PlaybackClient, hands Live on to its live subscribers.
    /// </summary>
    public class Playback : ConnectionBase
    {
        #region Fields

        private readonly object _sync = new object();
        private List<KeyValuePair<DateTime, List<PlaybackEventArgs>>> _steps = new List<KeyValuePair<DateTime, List<PlaybackEventArgs>>>();
        private int _position;
        private bool _isPlaying;
        private CancellationTokenSource _play;

        #endregion

        public Playback()
        {
            Name = "Playback";
            Options = new PlaybackConnectionOptions { Name = Name, DataProvider = Name };
            Client = new PlaybackClient(this);
            // True plays, false stops, no parameter toggles.
            PlayStopCommand = new OperationCommand(p =>
            {
                if (p is bool play ? play : !IsPlaying)
                {
                    Play();
                }
                else
                {
                    Stop();
                }
            });
            // Restarts the replay at the position (after the slider moved it); plays on when true.
            ResetCommand = new OperationCommand(p =>
            {
                Stop();
                if (p is true)
                {
                    Play();
                }
            });
        }

        /// <summary>
        /// Raised on the replay's thread (the caller's context of Play), inside the step.
        /// </summary>
        public event EventHandler<PlaybackEventArgs> Live;

        #region Properties

        public ICommand PlayStopCommand { get; }

        public ICommand ResetCommand { get; }

        /// <summary>Time between two steps while playing.</summary>
        public TimeSpan Interval { get; set; } = TimeSpan.FromMilliseconds(500);

        /// <summary>The number of steps, the last position.</summary>
        public int Maximum
        {
            get { lock (_sync) { return _steps.Count; } }
        }

        public int Position
        {
            get { lock (_sync) { return _position; } }
            set
            {
                lock (_sync)
                {
                    _position = Math.Clamp(value, 0, _steps.Count);
                }
                OnPropertyChanged();
                OnPropertyChanged(nameof(CurrentDate));
            }
        }

        /// <summary>
        /// The time of the step at the position (the last one when all are replayed). Setting it
        /// moves the position to the first step at or after the date.
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                lock (_sync)
                {
                    return _steps.Count == 0 ? default : _steps[Math.Min(_position, _steps.Count - 1)].Key;
                }
            }
            set
            {
                int index;
                lock (_sync)
                {
                    index = _steps.FindIndex(a => a.Key >= value);
                    index = index < 0 ? _steps.Count : index;
                }
                Position = index;
            }
        }

        public bool IsPlaying
        {
            get => _isPlaying;
            private set { _isPlaying = value; OnPropertyChanged(); }
        }

        /// <summary>The files of the last Load.</summary>
        public IReadOnlyList<string> Files { get; private set; } = new List<string>();

        #endregion

        #region Methods

        /// <summary>
        /// Replaces the replayed data with the candles of the files and moves to the first step.
        /// </summary>
        public void Load(IEnumerable<string> files)
        {
            Stop();
            Files = files.ToList();
            var steps = Files
                .SelectMany(file => CsvDataReader<HistoricalCandle, HistoricalCandleReadMapHeader>.Read(file)
                    .Select(candle => (Symbol: Path.GetFileNameWithoutExtension(file), Candle: candle)))
                .GroupBy(a => a.Candle.Time)
                .OrderBy(a => a.Key)
                .Select(step => new KeyValuePair<DateTime, List<PlaybackEventArgs>>(step.Key, step
                    .GroupBy(a => a.Symbol)
                    .Select(a => new PlaybackEventArgs(a.Key, a.Select(b => (ICandle)ToCandle(b.Candle)).ToList()))
                    .ToList()))
                .ToList();
            lock (_sync)
            {
                _steps = steps;
            }
            Position = 0;
            OnPropertyChanged(nameof(Maximum));
        }

        public void Play()
        {
            CancellationTokenSource play;
            lock (_sync)
            {
                if (_play != null)
                {
                    return;
                }
                _play = play = new CancellationTokenSource();
                IsPlaying = true;
            }
            _ = Run(play);
        }

        /// <summary>
        /// Once it returns, no further step is replayed (a step under way finishes first).
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _play?.Cancel();
                _play = null;
                IsPlaying = false;
            }
        }

        public override async Task<bool> Connect()
        {
            IsConnected = await Client.Connect();
            return IsConnected;
        }

        public override Task<bool> Disconnect()
        {
            Stop();
            return base.Disconnect();
        }

        /// <summary>
        /// The playback's instruments are the files it replays; it has no instrument manager.
        /// </summary>
        public override IInstrumentManager CreateInstrumentManager()
        {
            throw new NotSupportedException("Playback has no instrument manager.");
        }

        private async Task Run(CancellationTokenSource play)
        {
            try
            {
                while (true)
                {
                    lock (_sync)
                    {
                        if (play.IsCancellationRequested || _position >= _steps.Count)
                        {
                            break;
                        }
                        foreach (var e in _steps[_position].Value)
                        {
                            Live?.Invoke(this, e);
                        }
                        Position = _position + 1;
                    }
                    await Task.Delay(Interval, play.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogController.Print("Playback stopped: " + ex.Message);
            }
            lock (_sync)
            {
                if (_play == play)
                {
                    _play = null;
                    IsPlaying = false;
                }
            }
        }

        private static Candle ToCandle(HistoricalCandle candle)
        {
            return new Candle(candle.Time, candle.Open.GetValueOrDefault(), candle.High.GetValueOrDefault(), candle.Low.GetValueOrDefault(),
                candle.Close.GetValueOrDefault(), candle.Volume.GetValueOrDefault(), true, true);
        }

        #endregion
    }
}
