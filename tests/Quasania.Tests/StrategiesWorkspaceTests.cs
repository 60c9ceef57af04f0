/*
 * Each test gets its own SQLite settings database in a new temporary folder. The constructor
 * migrates it and hands its factory to the shared session before any view model reads it. Dispose
 * releases the pooled connections and deletes the folder. The tests belong to the "Settings
 * database" xunit collection, so they do not run in parallel with other tests of that collection
 * while Session.Instance points at their database. The tests cover listing strategy types, saving
 * a preset that is applied to a later run, exporting and cancelling a trade export, and saving,
 * replacing and reloading workspaces along with the exit-prompt option.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels.Presets;
using Quasania.Core.ViewModels.Workspaces;
using Quasania.Custom.Strategies;
using Quasania.Custom.Strategies.Default;
using Quasania.DB.DAL;
using Quasania.Model.Model;
using Quasania.ViewModels.Strategies;
using Quasania.ViewModels.Strategies.Executor;

namespace Quasania.Tests
{
    /// <summary>
    /// What the main window's Strategies tab and File menu rest on: the strategy list, a preset's
    /// parameters in a run, the export of a run's trades and the saved workspaces.
    /// </summary>
    [Collection("Settings database")]
    public class StrategiesWorkspaceTests : IDisposable
    {
        /// <summary>
        /// A fixed start keeps every candle time, and so every trade time, the same from run to
        /// run.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1);
        /// <summary>
        /// xunit builds a new instance for each test, so each test gets a unique folder and an
        /// empty, freshly migrated database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-workspaces-" + Guid.NewGuid().ToString("N"));

        public StrategiesWorkspaceTests()
        {
            // The schema is migrated through a context of its own before the factory becomes the
            // session's, so every later context sees the tables.
            var factory = new DbContextFactory(Path.Combine(_folder, "Quasania.db"));
            using (var context = factory.GetContext())
            {
                context.Database.Migrate();
            }
            Session.Instance.DbContextFactory = factory;
        }

        public void Dispose()
        {
            // Pooled connections keep the database file open, and deleting the folder can fail
            // while they remain.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StrategyTypes_AreTheStrategiesWithoutTheirBase()
        {
            // The Strategy base of the custom project is no choice. (The extension's types need WPF
            // to be listed.)
            Assert.Equal(typeof(StrategyX), Assert.Single(StrategiesViewModel.GetStrategyTypes(typeof(StrategyX).Assembly, null)));
        }

        [Fact]
        public async Task PresetParameters_AreSetAfterTheRunsDefaults()
        {
            var strategy = new ParameterStrategy();
            // The data callback ignores the series it is asked for and always returns three rising
            // hourly bars.
            var runner = new StrategyRunner(p => Task.FromResult(Bars(3)), new NoOutput());
            // SetDefaults alone runs the strategy's SetDefaults branch, so Period reads 10 before
            // the test changes it.
            runner.SetDefaults(strategy, Series());
            Assert.Equal(10, strategy.Period);
            strategy.Period = 3;
            strategy.Side = MarketPosition.Short;
            // The preset is saved from the current values (Period 3, Side Short, Factor still
            // 1.5), not from the defaults.
            var save = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Save, StrategiesViewModel.GetParameters(strategy)) { Name = "Short 3" };
            Assert.True(save.Save());

            var read = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Read);
            read.SelectedPreset = Assert.Single(read.Presets);
            // The JSON gives numbers back as long: converted to int and to the enum.
            var parameters = read.GetData<Dictionary<string, object>>();
            var run = new ParameterStrategy();
            // The callback applies the read-back dictionary to the run's own strategy, which
            // starts from a fresh instance with no values of its own.
            var executor = new ExecutorItemViewModel(run, Series(), runner, s => StrategiesViewModel.SetParameters(s, parameters));
            await executor.RunAsync();

            // Configured is taken in State.Configure. Seeing 3 and Short there, rather than the
            // defaults 10 and Long, shows the preset was set after SetDefaults and before
            // Configure.
            Assert.Equal((3, MarketPosition.Short, 1.5), run.Configured);
        }

        [Fact]
        public async Task ExportTrades_WritesOneLinePerTrade_CancelStopsAndDeletesTheFile()
        {
            // With 12 bars the strategy buys on bars 0, 4 and 8 and sells two bars after each buy,
            // which gives at least two closed trades.
            var runner = new StrategyRunner(p => Task.FromResult(Bars(12)), new NoOutput());
            var executor = new ExecutorItemViewModel(new ParameterStrategy(), Series(), runner);
            await executor.RunAsync();
            Assert.True(executor.Trades.Count >= 2);
            var file = Path.Combine(_folder, "trades.csv");

            // The first export runs without cancellation and writes to the test's own folder, so
            // Dispose removes the file.
            Assert.True(await executor.ExportTradesAsync(file));

            var lines = File.ReadAllLines(file);
            Assert.StartsWith("Number;Position;Entry time;Entry price", lines[0]);
            // One header line plus one line per trade.
            Assert.Equal(executor.Trades.Count + 1, lines.Length);
            Assert.Equal(1, executor.ExportProgress);

            // Cancelled at the first trade written.
            executor.PropertyChanged += (s, e) =>
            {
                // The handler stays attached but only matters for the second export, whose first
                // nonzero progress report triggers the cancel.
                if (e.PropertyName == nameof(ExecutorItemViewModel.ExportProgress) && executor.ExportProgress > 0)
                {
                    executor.CancelExport();
                }
            };
            Assert.False(await executor.ExportTradesAsync(file));
            // A cancelled export removes the file, including the complete one written by the first
            // export.
            Assert.False(File.Exists(file));
            Assert.False(executor.IsExporting);
        }

        [Fact]
        public void Workspace_SavedAndReadBack_SameNameReplacesIt()
        {
            // The name is given with surrounding spaces; reading it back as "Desk" shows it is
            // trimmed.
            var workspaces = new WorkspacesViewModel { Name = " Desk " };
            Assert.True(workspaces.Save(new[]
            {
                new WorkspaceWindow { Type = (int)WindowType.Main, Name = "MainWindow", X = 10, Y = 20, Width = 800, Height = 600 },
                new WorkspaceWindow
                {
                    Type = (int)WindowType.Playback, Name = "PlaybackWindow", X = 30, Y = 40, Width = 300, Height = 200,
                    WindowPresets = { new WindowPreset { Type = (int)PresetType.Playback, Data = "[\"BTCUSDT.csv\"]" } }
                }
            }));

            var read = new WorkspacesViewModel();
            var saved = Assert.Single(read.GetWorkspaces());
            var workspace = read.Load(saved.Id);
            Assert.Equal("Desk", read.Name);
            // Window types are sorted so the comparison does not depend on the order the database
            // returns rows in.
            Assert.Equal(new[] { (WindowType.Main, 10d, 20d, 800d, 600d), (WindowType.Playback, 30d, 40d, 300d, 200d) },
                         workspace.WorkspaceWindows.OrderBy(w => w.Type).Select(w => ((WindowType)w.Type, w.X, w.Y, w.Width, w.Height)));
            Assert.Equal("[\"BTCUSDT.csv\"]", workspace.WorkspaceWindows.Single(w => w.Type == (int)WindowType.Playback).WindowPresets.Single().Data);

            // Saved again under its name: one workspace, with the new windows only.
            Assert.True(read.Save(new[] { new WorkspaceWindow { Type = (int)WindowType.Main, X = 1, Y = 2, Width = 3, Height = 4 } }));
            // Saving again under the same name replaces the workspace instead of adding a second
            // one.
            saved = Assert.Single(read.GetWorkspaces());
            Assert.Equal(1d, Assert.Single(read.Load(saved.Id).WorkspaceWindows).X);
            using (var context = Session.Instance.DbContextFactory.GetContext())
            {
                // The playback window's preset from the first save is gone too, not left behind
                // without its window.
                Assert.Empty(context.WindowPresets);
            }
            // A name made only of blanks is refused, even with no windows to save.
            Assert.False(new WorkspacesViewModel { Name = " " }.Save(new WorkspaceWindow[0]));

            // The exit prompt is on as seeded; "Don't show again" turns it off for good.
            SystemOptions.Instance.Load();
            // Load reads the option from the database, where the migration seeds it as on.
            Assert.True(SystemOptions.Instance.AskSaveWorkspaceOnExit);
            SystemOptions.Instance.AskSaveWorkspaceOnExit = false;
            SystemOptions.Instance.Save();
            // Loading again after Save shows the off value is stored, not only held in memory.
            SystemOptions.Instance.Load();
            Assert.False(SystemOptions.Instance.AskSaveWorkspaceOnExit);
        }

        /// <summary>
        /// One-hour bars, the series every run in this class asks for.
        /// </summary>
        private static DataSeriesParams Series()
        {
            return new DataSeriesParams { DataSeriesType = DataSeriesType.Hour, DataSeriesValue = 1 };
        }

        private static IEnumerable<ICandle> Bars(int count)
        {
            // Candle i opens at 100 + i, has high 101 + i, low 99 + i, close 100.5 + i and volume
            // 1, starting one hour after the previous candle.
            return Enumerable.Range(0, count).Select(i => (ICandle)new Candle(Start.AddHours(i), 100 + i, 101 + i, 99 + i, 100.5 + i, 1)).ToList();
        }

        /// <summary>
        /// Its defaults come in SetDefaults; it notes the parameters it is configured with, and buys
        /// at market every fourth bar and sells two bars later.
        /// </summary>
        private class ParameterStrategy : Strategy
        {
            [QuasaniaProperty]
            public int Period { get; set; }

            [QuasaniaProperty]
            public MarketPosition Side { get; set; }

            [QuasaniaProperty]
            public double Factor { get; set; }

            /// <summary>
            /// Holds the parameters as they stood when Configure ran, so a test can see which
            /// values reached the run.
            /// </summary>
            public (int, MarketPosition, double) Configured { get; private set; }

            public override void OnStateChanged()
            {
                if (State == State.SetDefaults)
                {
                    Name = "Parameters";
                    Period = 10;
                    Side = MarketPosition.Long;
                    Factor = 1.5;
                }
                else if (State == State.Configure)
                {
                    Configured = (Period, Side, Factor);
                }
            }

            public override void OnBarUpdate()
            {
                // Buys on bars 0, 4, 8 and so on, and sells on bars 2, 6, 10 and so on, one unit
                // each.
                if (CurrentBar % 4 == 0)
                {
                    SubmitOrder(0, OrderAction.Buy, OrderType.Market, 1, 0, 0, "", "Entry");
                }
                else if (CurrentBar % 4 == 2)
                {
                    SubmitOrder(0, OrderAction.Sell, OrderType.Market, 1, 0, 0, "", "Exit");
                }
            }
        }

        /// <summary>
        /// Swallows printed and cleared output.
        /// </summary>
        private class NoOutput : IScriptOutput
        {
            public void Print(string message)
            {
            }

            public void Clear()
            {
            }
        }
    }
}
