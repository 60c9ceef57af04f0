/*
 * Defines the Entity Framework Core model behind the settings database. Each DbSet names a table
 * after its property by convention. Relationships come only from the model classes' foreign-key
 * Ids and navigation properties, since OnModelCreating configures none. OnModelCreating only sets
 * the default schema and declares seed rows with HasData, which migrations turn into inserts,
 * updates and deletes keyed on the given Ids. The database provider and connection come entirely
 * from the options passed to the constructor.
 */
using Microsoft.EntityFrameworkCore;
using Quasania.Model.Model;

namespace Quasania.DB.DAL
{
    /// <summary>
    /// The settings database: one table per set, in the "public" schema the migrations name, with the
    /// seeded data providers and system options.
    /// </summary>
    public class QuasaniaContext : DbContext
    {
        /// <summary>
        /// The generic options type keeps options built for another context from being passed here.
        /// Nothing in the class picks a database, so a provider must be configured in the options;
        /// without one, EF Core throws when the context is first used.
        /// </summary>
        public QuasaniaContext(DbContextOptions<QuasaniaContext> options) : base(options)
        {
        }

        /// <summary>
        /// Each connection refers to one data provider through DataProviderId and owns its
        /// ConnectionOptions and Instruments. These Ids are non-nullable ints, so by convention the
        /// relationships are required and deleting the principal cascades to its dependents.
        /// </summary>
        public DbSet<Connection> Connections { get; set; }

        /// <summary>
        /// Name and value rows tied to one connection by ConnectionId; Connection.Options and
        /// ConnectionOption.Connection both map that same foreign key.
        /// </summary>
        public DbSet<ConnectionOption> ConnectionOptions { get; set; }

        /// <summary>
        /// Seeded below with Ids 3 to 13. A Connection or HistoricalMetaData row refers to one of
        /// these by DataProviderId, so rows using a seeded Id depend on that seed row staying in
        /// place.
        /// </summary>
        public DbSet<DataProvider> DataProviders { get; set; }

        /// <summary>
        /// By convention the table takes the property's spelling, HistoricalMetaDatas, as its name.
        /// Each row is tied to one data provider through the required DataProviderId.
        /// </summary>
        public DbSet<HistoricalMetaData> HistoricalMetaDatas { get; set; }

        /// <summary>
        /// Rows belong to a connection by ConnectionId, which pairs with Connection.Instruments;
        /// deleting a connection deletes its instruments by the default cascade.
        /// </summary>
        public DbSet<Instrument> Instruments { get; set; }

        /// <summary>
        /// Join rows linking Instruments and InstrumentLists, keyed by their own Id alone, so this
        /// model does not make the pair InstrumentId and InstrumentListId unique.
        /// </summary>
        public DbSet<InstrumentInstrumentList> InstrumentInstrumentLists { get; set; }

        /// <summary>
        /// Each list belongs to a connection through ConnectionId; InstrumentListRepository.GetAll
        /// reads this set with its join rows and their instruments, ordered by Id.
        /// </summary>
        public DbSet<InstrumentList> InstrumentLists { get; set; }

        /// <summary>
        /// Each row holds two required references to Instruments; with two navigations to one type,
        /// EF Core pairs FirstInstrumentId and SecondInstrumentId with their navigations by name.
        /// </summary>
        public DbSet<InstrumentMap> InstrumentMaps { get; set; }

        /// <summary>
        /// Stand-alone rows: no property relates them to other tables, and Guid is a plain string
        /// column, not the key, which is Id.
        /// </summary>
        public DbSet<OptimizerResult> OptimizerResults { get; set; }

        /// <summary>
        /// Stand-alone rows keyed by Id; Type is an int column and Data holds the preset as a
        /// string column.
        /// </summary>
        public DbSet<Preset> Presets { get; set; }

        /// <summary>
        /// Code and Data rows; Code is neither key nor unique index in this model, so a lookup by
        /// Code can match more than one row.
        /// </summary>
        public DbSet<Setting> Settings { get; set; }

        /// <summary>
        /// Seeded below with 42 rows across Ids 1 to 46; migrations touch only rows whose Id
        /// matches a seeded one and leave other rows alone.
        /// </summary>
        public DbSet<SystemOption> SystemOptions { get; set; }

        /// <summary>
        /// Local user rows keyed by Id; Login is not marked unique in this model.
        /// </summary>
        public DbSet<User> Users { get; set; }

        /// <summary>
        /// Code and Data rows like Settings, kept in a table of their own.
        /// </summary>
        public DbSet<ViewOption> ViewOptions { get; set; }

        /// <summary>
        /// Each preset names its window by WorkspaceWindowId, which matches
        /// WorkspaceWindow.WindowPresets by convention, so deleting a window cascades to its
        /// presets.
        /// </summary>
        public DbSet<WindowPreset> WindowPresets { get; set; }

        /// <summary>
        /// Each workspace owns its windows through WorkspaceWindow.WorkspaceId; deleting a
        /// workspace cascades to its windows and from them to their presets.
        /// </summary>
        public DbSet<Workspace> Workspaces { get; set; }

        /// <summary>
        /// Holds each window's position and size as doubles; a row must name an existing workspace,
        /// since WorkspaceId is a required foreign key.
        /// </summary>
        public DbSet<WorkspaceWindow> WorkspaceWindows { get; set; }

        /// <summary>
        /// Runs when EF Core builds the model, not for each context instance, because the model is
        /// cached per context type; changes here reach the database only through a new migration.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keeps the base configuration before this context adds its own.
            base.OnModelCreating(modelBuilder);

            // Tables with no explicit schema go to "public"; changing this moves every table and
            // needs a migration.
            modelBuilder.HasDefaultSchema("public");

            // Declares eleven provider rows, Ids 3 to 13. HasData needs each key given explicitly,
            // and a migration compares these rows by Id with the model snapshot: changing a Code
            // or Name yields an update, while removing a row or changing its Id yields a delete.
            // In the database that delete then cascades through the required
            // Connections.DataProviderId to that provider's connections. Seed rows are written
            // only by migrations, never by SaveChanges.
            modelBuilder.Entity<DataProvider>().HasData(
                new DataProvider
                {
                    Id = 3,
                    Code = "Bybit",
                    Name = "Bybit"
                },
                new DataProvider
                {
                    Id = 4,
                    Code = "Binance",
                    Name = "Binance"
                },
                new DataProvider
                {
                    Id = 5,
                    Code = "Cryptocom",
                    Name = "Crypto.com"
                },
                new DataProvider
                {
                    Id = 6,
                    Code = "Kucoin",
                    Name = "KuCoin"
                },
                new DataProvider
                {
                    Id = 7,
                    Code = "Gate",
                    Name = "Gate"
                },
                new DataProvider
                {
                    Id = 8,
                    Code = "Okx",
                    Name = "OKX"
                },
                new DataProvider
                {
                    Id = 9,
                    Code = "InteractiveBrokers",
                    Name = "InteractiveBrokers"
                },
                new DataProvider
                {
                    Id = 10,
                    Code = "BitGet",
                    Name = "Bitget"
                },
                new DataProvider
                {
                    Id = 11,
                    Code = "Htx",
                    Name = "HTX"
                },
                new DataProvider
                {
                    Id = 12,
                    Code = "BitStamp",
                    Name = "Bitstamp"
                },
                new DataProvider
                {
                    Id = 13,
                    Code = "DxFeed",
                    Name = "DxFeed"
                });

            // Declares 42 option rows: Ids 1 to 18, 20 to 25 and 29 to 46. Properties left out
            // take their CLR defaults in the inserted row; Id 1, for example, stores Value null,
            // ValueBool false, ValueInt 0, ValueDouble 0 and ValueDate DateTime.MinValue. Hot-key
            // rows put a semicolon-separated path in Code and the key combination in Value. A
            // migration updates, inserts or deletes these rows by Id, so editing a seeded property
            // overwrites that column for every user, and changing an Id replaces the row.
            modelBuilder.Entity<SystemOption>().HasData(
                new SystemOption
                {
                    Id = 1,
                    Category = "General",
                    Code = "CstPrjPath",
                    Group = "Project",
                    Name = "Custom project path"
                },
                new SystemOption
                {
                    Id = 2,
                    Category = "General",
                    Code = "CstPrjDllPath",
                    Group = "Project",
                    Name = "Custom project dll path"
                },
                new SystemOption
                {
                    Id = 3,
                    Category = "General",
                    Code = "CompileDebug",
                    Group = "Project",
                    Name = "Compile in debug",
                    ValueType = "bool"
                },
                new SystemOption
                {
                    Id = 4,
                    Category = "General",
                    Code = "TradeBuyColor",
                    Group = "Display",
                    Name = "Trade buy color",
                    Value = "Blue"
                },
                new SystemOption
                {
                    Id = 5,
                    Category = "General",
                    Code = "TradeSellColor",
                    Group = "Display",
                    Name = "Trade sell color",
                    Value = "Magenta"
                },
                new SystemOption
                {
                    Id = 6,
                    Category = "General",
                    Code = "DownBarColor",
                    Group = "Display",
                    Name = "Color for down bars",
                    Value = "Red"
                },
                new SystemOption
                {
                    Id = 7,
                    Category = "General",
                    Code = "UpBarColor",
                    Group = "Display",
                    Name = "Color for up bars",
                    Value = "LimeGreen"
                },
                new SystemOption
                {
                    Id = 8,
                    Category = "General",
                    Code = "CandleOutlineColor",
                    Group = "Display",
                    Name = "Candle body outline color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 9,
                    Category = "General",
                    Code = "CandleWickColor",
                    Group = "Display",
                    Name = "Candle wick color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 10,
                    Category = "General",
                    Code = "ChartBackgroundColor",
                    Group = "Display",
                    Name = "Chart background color",
                    Value = "White"
                },
                new SystemOption
                {
                    Id = 11,
                    Category = "General",
                    Code = "ChartVGridColor",
                    Group = "Display",
                    Name = "Chart vertical grid color",
                    Value = "LightGray"
                },
                new SystemOption
                {
                    Id = 12,
                    Category = "General",
                    Code = "ChartHGridColor",
                    Group = "Display",
                    Name = "Chart horizontal grid color",
                    Value = "LightGray"
                },
                new SystemOption
                {
                    Id = 13,
                    Category = "General",
                    Code = "AxisColor",
                    Group = "Display",
                    Name = "Chart axis color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 14,
                    Category = "General",
                    Code = "IndicatorSeparatorColor",
                    Group = "Display",
                    Name = "Indicator separator color",
                    Value = "LightGray"
                },
                new SystemOption
                {
                    Id = 15,
                    Category = "General",
                    Code = "IndicatorSeparatorWidth",
                    Group = "Display",
                    Name = "Indicator separator width",
                    Value = "1"
                },
                new SystemOption
                {
                    Id = 16,
                    Category = "General",
                    Code = "PlotExecutions",
                    Group = "Display",
                    Name = "Plot executions",
                    Value = "1"
                },
                new SystemOption
                {
                    Id = 17,
                    Category = "General",
                    Code = "MarkerTextColor",
                    Group = "Display",
                    Name = "Marker text color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 18,
                    Category = "General",
                    Code = "TimeZone",
                    Group = "Preferences",
                    Name = "Time zone",
                    Value = ""
                },
                new SystemOption
                {
                    Id = 20,
                    Category = "Calculation",
                    Code = "CalculateSimulation",
                    Group = "Optimizer",
                    Name = "Calculate simulation",
                    ValueType = "bool"
                },
                new SystemOption
                {
                    Id = 21,
                    Category = "General",
                    Code = "EmailHost",
                    Group = "Email",
                    Name = "Email host"
                },
                new SystemOption
                {
                    Id = 22,
                    Category = "General",
                    Code = "EmailPort",
                    Group = "Email",
                    Name = "Email port",
                    ValueType = "int"
                },
                new SystemOption
                {
                    Id = 23,
                    Category = "General",
                    Code = "EmailUsername",
                    Group = "Email",
                    Name = "Email username"
                },
                new SystemOption
                {
                    Id = 24,
                    Category = "General",
                    Code = "EmailPassword",
                    Group = "Email",
                    Name = "Email password"
                },
                new SystemOption
                {
                    Id = 25,
                    Category = "General",
                    Code = "LogInFile",
                    Group = "Preferences",
                    Name = "Log in file",
                    ValueBool = true,
                    ValueType = "bool"
                },
                new SystemOption
                {
                    Id = 29,
                    Category = "General",
                    Code = "ReloadOnRecompile",
                    Group = "Project",
                    Name = "Reload script on recompile",
                    ValueBool = true,
                    ValueType = "bool"
                },
                new SystemOption
                {
                    Id = 30,
                    Category = "General",
                    Code = "ChartAxisTextColor",
                    Group = "Display",
                    Name = "Chart axis text color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 31,
                    Category = "General",
                    Code = "PriceAxisLabelColor",
                    Group = "Display",
                    Name = "Price axis label color",
                    Value = "Gray"
                },
                new SystemOption
                {
                    Id = 32,
                    Category = "General",
                    Code = "PriceAxisLabelTextColor",
                    Group = "Display",
                    Name = "Price axis label text color",
                    Value = "Black"
                },
                new SystemOption
                {
                    Id = 33,
                    Category = "General",
                    Code = "EnableTestNet",
                    Group = "Connections",
                    Name = "Enable TestNet",
                    ValueType = "bool"
                },
                new SystemOption
                {
                    Id = 34,
                    Category = "General",
                    Code = "Chart;DrawingTools;Line",
                    Group = "HotKeys",
                    Name = "Line",
                    Value = "Ctrl + F1"
                },
                new SystemOption
                {
                    Id = 35,
                    Category = "General",
                    Code = "Chart;DrawingTools;VLine",
                    Group = "HotKeys",
                    Name = "Vertical line",
                    Value = "Ctrl + F2"
                },
                new SystemOption
                {
                    Id = 36,
                    Category = "General",
                    Code = "Chart;DrawingTools;HLine",
                    Group = "HotKeys",
                    Name = "Horizontal line",
                    Value = "Ctrl + F3"
                },
                new SystemOption
                {
                    Id = 37,
                    Category = "General",
                    Code = "Chart;DrawingTools;Ray",
                    Group = "HotKeys",
                    Name = "Ray",
                    Value = "Ctrl + F4"
                },
                new SystemOption
                {
                    Id = 38,
                    Category = "General",
                    Code = "Chart;DrawingTools;Text",
                    Group = "HotKeys",
                    Name = "Text",
                    Value = "Ctrl + F6"
                },
                new SystemOption
                {
                    Id = 39,
                    Category = "General",
                    Code = "Chart;DrawingTools;Rectangle",
                    Group = "HotKeys",
                    Name = "Rectangle",
                    Value = "Ctrl + F7"
                },
                new SystemOption
                {
                    Id = 40,
                    Category = "General",
                    Code = "Chart;DrawingTools;Ruler",
                    Group = "HotKeys",
                    Name = "Ruler",
                    Value = "Ctrl + F8"
                },
                new SystemOption
                {
                    Id = 41,
                    Category = "General",
                    Code = "Chart;DrawingTools;RiskReward",
                    Group = "HotKeys",
                    Name = "RiskReward",
                    Value = "Ctrl + F9"
                },
                new SystemOption
                {
                    Id = 42,
                    Category = "General",
                    Code = "Language",
                    Group = "Preferences",
                    Name = "Language",
                    Value = "en-US"
                },
                new SystemOption
                {
                    Id = 43,
                    Category = "General",
                    Code = "ShowChartTrader",
                    Group = "Preferences",
                    Name = "Show ChartTrader",
                    ValueBool = true
                },
                new SystemOption
                {
                    Id = 44,
                    Category = "General",
                    Code = "ChartZoomScroll",
                    Group = "Preferences",
                    Name = "Chart Zoom Scroll"
                },
                new SystemOption
                {
                    Id = 45,
                    Category = "General",
                    Code = "Chart;DrawingTools;Arrow",
                    Group = "HotKeys",
                    Name = "Arrow",
                    Value = "Ctrl + F5"
                },
                new SystemOption
                {
                    Id = 46,
                    Category = "General",
                    Code = "AskSaveWorkspaceOnExit",
                    Group = "Preferences",
                    Name = "Ask to save the workspace on exit",
                    ValueBool = true
                });
        }
    }
}
