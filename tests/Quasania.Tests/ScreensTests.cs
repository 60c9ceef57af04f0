/*
 * Checks the screens' view models against a settings database of their own. The constructor
 * migrates a fresh SQLite file in a temp folder and installs its factory on the shared Session.
 * The preset tests save, read, rename and delete presets through PresetsViewModel. The layout test
 * stores view options through SystemOptions. The data-series test adds connection and instrument
 * rows through AddConnection and puts ScreensFeed objects into Session.ConfiguredConnections,
 * taking them out again in finally. Dispose clears the SQLite pools before deleting the folder,
 * since pooled connections can keep the database file open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Core.ViewModels.Presets;
using Quasania.DB.DAL;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// The screens' view models on a settings database of their own (Session's factory is shared,
    /// so the classes that set it run one at a time).
    /// </summary>
    [Collection("Settings database")]
    public class ScreensTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-screens-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that tests can open their own contexts and read back what the view models
        /// stored.
        /// </summary>
        private readonly DbContextFactory _factory;

        public ScreensTests()
        {
            _factory = new DbContextFactory(Path.Combine(_folder, "Quasania.db"));
            using (var context = _factory.GetContext())
            {
                // Migrate creates the schema in the new file; AddConnection later needs at least
                // one DataProviders row in it.
                context.Database.Migrate();
            }
            // Session is shared, so every test from here on reads and writes this database.
            Session.Instance.DbContextFactory = _factory;
        }

        public void Dispose()
        {
            // Closes pooled SQLite connections so the database file can be deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Presets_SavedValuesArePickedBackByType()
        {
            var values = new Dictionary<string, double> { ["Period"] = 14, ["Factor"] = 2.5 };
            // The name is given with spaces around it and is read back as "Fast", so names are
            // trimmed when saved.
            var save = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Save, values) { Name = " Fast " };
            Assert.True(save.Save());

            var read = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Read);
            // Assert.Single requires exactly one strategy preset in the fresh database.
            read.SelectedPreset = Assert.Single(read.Presets);
            Assert.Equal("Fast", read.SelectedPreset.Name);
            // GetData turns the stored values back into a dictionary equal to the one saved.
            Assert.Equal(values, read.GetData<Dictionary<string, double>>());

            // Presets of another type are not listed.
            Assert.Empty(new PresetsViewModel(PresetType.Indicator, PresetFormModeEnum.Read).Presets);
        }

        [Fact]
        public void Presets_NameCheckRefusesEmptyAndTakenNames_RenameAndDeleteAreStored()
        {
            var save = new PresetsViewModel(PresetType.Indicator, PresetFormModeEnum.Save, 1);
            // A name of only spaces is refused both by CheckName and by Save.
            save.Name = "  ";
            Assert.False(save.CheckName());
            Assert.False(save.Save());
            save.Name = "A";
            Assert.True(save.Save());
            // Once "A" is saved, the same name counts as taken.
            Assert.False(save.CheckName());
            Assert.False(save.Save());
            save.Name = "B";
            Assert.True(save.Save());

            // Edit mode works on an existing preset chosen as SelectedPreset.
            var edit = new PresetsViewModel(PresetType.Indicator, PresetFormModeEnum.Edit);
            edit.SelectedPreset = edit.Presets.Single(a => a.Name == "A");
            // Its own name is no conflict, another preset's is.
            Assert.True(edit.CheckName());
            edit.Name = "B";
            // Renaming to "B" is refused because another preset already has that name.
            Assert.False(edit.Rename());
            edit.Name = "C";
            Assert.True(edit.Rename());
            edit.SelectedPreset = edit.Presets.Single(a => a.Name == "B");
            // "A" was renamed to "C" and "B" is deleted here, so "C" is the only indicator preset
            // left.
            edit.Delete();

            var read = new PresetsViewModel(PresetType.Indicator, PresetFormModeEnum.Read);
            Assert.Equal(new[] { "C" }, read.Presets.Select(a => a.Name));
        }

        [Fact]
        public void ColumnLayout_SavedAgainUnderItsCode_IsReadBackFromOneRow()
        {
            // GridColumnInfo holds a WPF Visibility, so the layout is given here as JSON text, the
            // form in which GridColumnCustomization.SaveLayout hands it on.
            SystemOptions.Instance.SaveViewOption("KuCoin", "[{\"Name\":\"Symbol\",\"Width\":80.0}]");
            // A second save under the same code replaces the stored data; it does not add a row.
            SystemOptions.Instance.SaveViewOption("KuCoin", "[{\"Name\":\"Symbol\",\"Width\":120.0}]");
            SystemOptions.Instance.SaveViewOption("DxFeed", "[]");

            // A new context reads straight from the database, not from anything the view model
            // holds.
            using var context = _factory.GetContext();
            var row = Assert.Single(context.ViewOptions.Where(a => a.Code == "KuCoin"));
            Assert.Equal("[{\"Name\":\"Symbol\",\"Width\":120.0}]", row.Data);
            // Two rows in all: one for each code saved.
            Assert.Equal(2, context.ViewOptions.Count());
        }

        [Fact]
        public void DataSeriesParamsViewModel_GivesTheChosenConnectionsInstrumentAndFormat()
        {
            // The list belongs to the shared Session, so the added connections are removed in
            // finally even when an assert fails.
            var connections = Session.Instance.ConfiguredConnections;
            // BTCUSDT is listed under two types, so choosing a type is needed to get a single
            // instrument.
            var first = AddConnection("Feed one", ("BTCUSDT", "Spot"), ("ETHUSDT", "Spot"), ("BTCUSDT", "Futures"));
            var second = AddConnection("Feed two", ("XRPUSDT", "Spot"));
            connections.Add(first);
            connections.Add(second);
            try
            {
                var model = new DataSeriesParamsViewModel();
                model.SelectedConnection = model.Connections.Single(a => a.Name == "Feed one");
                // Types holds each type once, in sorted order.
                Assert.Equal(new[] { "Futures", "Spot" }, model.Types);
                // With no type chosen, all three instruments of the connection are listed.
                Assert.Equal(3, model.Instruments.Count);
                // Choosing Futures narrows the list to the one futures instrument.
                model.SelectedType = "Futures";
                model.Instrument = Assert.Single(model.Instruments);
                model.DataSeriesType = DataSeriesType.Minute;
                model.DataSeriesValue = 5;
                model.DataSeriesFormat = model.DataSeriesFormats.Single(a => a.Name == "Feed one 1 Minute");

                // The assignment relies on a conversion from the view model to DataSeriesParams.
                DataSeriesParams result = model;
                Assert.Equal(first.Id, result.Instrument.ConnectionId);
                Assert.Equal(("BTCUSDT", "Futures"), (result.Instrument.Symbol, result.Instrument.Type));
                Assert.Equal("Futures", result.SelectedType);
                // The format's Value comes from the chosen "1 Minute" entry, while DisplayName
                // uses the separately set value 5 and the type Minute.
                Assert.Equal(1, result.DataSeriesFormat.Value);
                Assert.Equal("BTCUSDT 5 Minute", model.DisplayName);
                var chosen = result.Instrument;

                // Another connection lists its own instruments and formats and drops the
                // instrument of the first.
                model.SelectedType = null;
                model.SelectedConnection = second;
                Assert.Null(model.Instrument);
                // With the type cleared, the second connection lists its one instrument.
                Assert.Equal(new[] { "XRPUSDT" }, model.Instruments.Select(a => a.Symbol));
                Assert.All(model.DataSeriesFormats, a => Assert.StartsWith("Feed two", a.Name));

                // An instrument given before its connection (as DataSeriesEditor does) stays
                // chosen, as the listed item.
                var reopened = new DataSeriesParamsViewModel { Instrument = new Instrument { Id = chosen.Id, ConnectionId = first.Id } };
                // Only Id and ConnectionId were set; once the connection is chosen, Instrument
                // becomes the listed object with that Id, which is why Symbol is now filled in.
                reopened.SelectedConnection = first;
                Assert.Contains(reopened.Instrument, reopened.Instruments);
                Assert.Equal("BTCUSDT", reopened.Instrument.Symbol);
            }
            finally
            {
                connections.Remove(first);
                connections.Remove(second);
            }
        }

        /// <summary>
        /// The Connection row is saved first so that SaveChanges gives it the Id the instruments
        /// point to. The returned feed copies that Id and Name but is not stored itself. First
        /// throws if the database holds no data provider.
        /// </summary>
        private ScreensFeed AddConnection(string name, params (string Symbol, string Type)[] instruments)
        {
            using var context = _factory.GetContext();
            var row = new Connection { Name = name, DataProviderId = context.DataProviders.First().Id };
            context.Connections.Add(row);
            context.SaveChanges();
            context.Instruments.AddRange(instruments.Select(a => new Instrument { ConnectionId = row.Id, Symbol = a.Symbol, Type = a.Type }));
            context.SaveChanges();
            return new ScreensFeed { Id = row.Id, Name = name };
        }

        /// <summary>
        /// A minimal connection: Connect succeeds, there is no instrument manager, and its two
        /// formats are named after the connection, which lets the test pick "Feed one 1 Minute" and
        /// check the "Feed two" prefix.
        /// </summary>
        private class ScreensFeed : ConnectionBase
        {
            public override Task<bool> Connect() => Task.FromResult(true);

            public override IInstrumentManager CreateInstrumentManager() => null;

            public override List<DataSeriesValue> GetDataFormats() => new List<DataSeriesValue>
            {
                new DataSeriesValue { Value = 1, Type = DataSeriesType.IntPeriod, Name = Name + " 1 Minute" },
                new DataSeriesValue { Value = 5, Type = DataSeriesType.IntPeriod, Name = Name + " 5 Minutes" }
            };
        }
    }
}
