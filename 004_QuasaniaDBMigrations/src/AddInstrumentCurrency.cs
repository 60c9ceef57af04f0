/*
 * Adds a nullable Currency text column to the Instruments table in the public schema, and removes
 * it again when the migration is rolled back. Up and Down mirror each other. Up creates the column
 * with no default, so every existing instrument row reads NULL until a value is written. Down
 * drops the column together with whatever it holds. BuildTargetModel records the full entity model
 * as it stands once Up has run, including tables, keys, indexes, cascade rules and seeded rows.
 * Entities there are named by string rather than by CLR type, so the recorded model stays fixed
 * even if the entity classes change.
 */
using System;
using Quasania.DB.DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The attribute pair ties this migration to QuasaniaContext and gives its identifier. Entity
    /// Framework orders migrations by the identifier's timestamp prefix, so changing it moves this
    /// step in the history and can make it run again or be skipped on databases that already
    /// applied it.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20251028193924_AddInstrumentCurrency")]
    public class AddInstrumentCurrency : Migration
    {
        /// <summary>
        /// Runs when the database moves forward past this migration. The column is nullable and has
        /// no default, so adding it writes nothing into existing rows. An instrument stored before
        /// this step reads Currency as NULL.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema and table must match the mapping recorded in BuildTargetModel, which is
            // HasDefaultSchema("public") with ToTable("Instruments"). No column type is given, so
            // the provider's default mapping for string decides it.
            migrationBuilder.AddColumn<string>(
                name: "Currency",
                schema: "public",
                table: "Instruments",
                nullable: true);
        }

        /// <summary>
        /// Runs when the database is rolled back to a migration before this one. It undoes exactly
        /// what Up did and nothing more, so Up followed by Down leaves the table shape as it was.
        /// Any currency values stored in between are lost with the column.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Must name the same schema, table and column as Up. Otherwise the rollback would
            // target a column that Up never created.
            migrationBuilder.DropColumn(
                name: "Currency",
                schema: "public",
                table: "Instruments");
        }

        /// <summary>
        /// Describes the whole model after Up, not only the change. Entities are defined in two
        /// passes. The first gives each entity its columns, key, indexes and table. The second,
        /// starting with the second Connection block, adds the relationships, so every entity is
        /// already declared when a foreign key refers to it.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The default schema puts every table below in public, the same schema that Up and
            // Down name explicitly. The ProductVersion annotation records the Entity Framework
            // Core release this model description was written against.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // A Connection belongs to one DataProvider through DataProviderId. The string
            // properties here carry no IsRequired, so Code and Name map to nullable columns. The
            // int and bool properties map to non-nullable ones.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // ValueGeneratedOnAdd lets the database assign Id when a row is inserted, so a
                    // new entity is saved with Id still at 0. Every entity in this model declares
                    // its key this way.
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Code");
                    b.Property<int>("DataProviderId");
                    b.Property<bool>("IsSystem");
                    b.Property<string>("Name");

                    b.HasKey("Id");
                    // A non-unique index on the foreign key column. It serves lookups of a
                    // provider's connections and the cascading delete declared in the relationship
                    // pass.
                    b.HasIndex("DataProviderId");
                    b.ToTable("Connections");
                });

            // ConnectionOption rows are Name/Value string pairs attached to one Connection. Both
            // strings are nullable. Deleting the connection removes its options through the
            // cascade declared later.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<int>("ConnectionId");
                    b.Property<string>("Name");
                    b.Property<string>("Value");

                    b.HasKey("Id");
                    b.HasIndex("ConnectionId");
                    b.ToTable("ConnectionOptions");
                });

            // DataProvider and SystemOption are the two entities in this model with seeded rows.
            // DataProvider has no foreign keys of its own, but Connection and HistoricalMetaData
            // both point at it.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Code");
                    b.Property<string>("Name");

                    b.HasKey("Id");
                    b.ToTable("DataProviders");
                    // Seed rows carry an explicit Id because HasData matches rows by key rather
                    // than letting the database assign one. The seeded Ids run from 3 to 12, and
                    // no rows with Id 1 or 2 are seeded here. Changing a seeded Id in a later
                    // model makes the next migration delete the old row and insert a new one
                    // instead of updating it. Code and Name can differ only in casing or
                    // punctuation. For example, Code Cryptocom goes with Name Crypto.com.
                    b.HasData(
                        new { Id = 3, Code = "Bybit", Name = "Bybit" },
                        new { Id = 4, Code = "Binance", Name = "Binance" },
                        new { Id = 5, Code = "Cryptocom", Name = "Crypto.com" },
                        new { Id = 6, Code = "Kucoin", Name = "KuCoin" },
                        new { Id = 7, Code = "Gate", Name = "Gate" },
                        new { Id = 8, Code = "Okx", Name = "OKX" },
                        new { Id = 9, Code = "InteractiveBrokers", Name = "InteractiveBrokers" },
                        new { Id = 10, Code = "BitGet", Name = "BitGet" },
                        new { Id = 11, Code = "Htx", Name = "HTX" },
                        new { Id = 12, Code = "BitStamp", Name = "Bitstamp" }
                    );
                });

            // Each row ties a symbol and series settings to one DataProvider through
            // DataProviderId. The provider side has no collection for these rows.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<int>("DataProviderId");
                    b.Property<string>("DataSeriesType");
                    b.Property<int>("DataSeriesValue");
                    b.Property<string>("DataType");
                    b.Property<string>("InstrumentType");
                    b.Property<bool>("IsTest");
                    // PeriodStart and PeriodEnd are non-nullable DateTime columns, so every row
                    // stores both bounds. The model itself sets no rule that PeriodStart comes
                    // before PeriodEnd.
                    b.Property<DateTime>("PeriodEnd");
                    b.Property<DateTime>("PeriodStart");
                    b.Property<string>("Symbol");

                    b.HasKey("Id");
                    b.HasIndex("DataProviderId");
                    b.ToTable("HistoricalMetaDatas");
                });

            // Each instrument belongs to one Connection through ConnectionId, which is indexed for
            // the cascade declared later. Symbol, Base, Quote, Exchange and the other text columns
            // are nullable. None of them has a length limit or a unique index in this model.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Base");
                    b.Property<int>("ConnectionId");
                    // Currency is the column that Up adds. It is a plain nullable string, matching
                    // nullable: true in Up, so the recorded model and the migration operations
                    // describe the same column.
                    b.Property<string>("Currency");
                    b.Property<string>("Description");
                    b.Property<string>("DpId");
                    b.Property<string>("Exchange");
                    b.Property<string>("LocalSymbol");
                    // MinLotSize, Multiplier and Notional are double?, so they map to nullable
                    // columns, unlike the double columns on WorkspaceWindow. A missing value is
                    // stored as NULL rather than 0.
                    b.Property<double?>("MinLotSize");
                    b.Property<double?>("Multiplier");
                    b.Property<double?>("Notional");
                    b.Property<string>("PriceIncrements");
                    b.Property<string>("ProviderData");
                    b.Property<string>("Quote");
                    b.Property<string>("Symbol");
                    b.Property<string>("TradingHours");
                    b.Property<string>("Type");

                    b.HasKey("Id");
                    b.HasIndex("ConnectionId");
                    b.ToTable("Instruments");
                });

            // InstrumentInstrumentList is an explicit join entity with its own Id, linking
            // instruments and instrument lists many-to-many. Each foreign key gets its own
            // non-unique index, and no key or index spans the pair. The model therefore does not
            // stop one instrument from being linked to the same list twice.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<int>("InstrumentId");
                    b.Property<int>("InstrumentListId");

                    b.HasKey("Id");
                    b.HasIndex("InstrumentId");
                    b.HasIndex("InstrumentListId");
                    b.ToTable("InstrumentInstrumentLists");
                });

            // An InstrumentList belongs to one Connection. IsDefault is a plain bool column, and
            // nothing in this model limits how many lists per connection have it set.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<int>("ConnectionId");
                    b.Property<bool>("IsDefault");
                    b.Property<string>("Name");
                    b.Property<string>("Type");

                    b.HasKey("Id");
                    b.HasIndex("ConnectionId");
                    b.ToTable("InstrumentLists");
                });

            // InstrumentMap pairs two instruments through FirstInstrumentId and
            // SecondInstrumentId, each with its own index. The pair is ordered and carries no
            // unique constraint. A row mapping A to B and another mapping B to A can therefore
            // both exist.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<int>("FirstInstrumentId");
                    b.Property<int>("SecondInstrumentId");

                    b.HasKey("Id");
                    b.HasIndex("FirstInstrumentId");
                    b.HasIndex("SecondInstrumentId");
                    b.ToTable("InstrumentMaps");
                });

            // OptimizerResult has no foreign keys and no indexes besides its key. Guid and
            // StrategyGuid are string properties, so they are stored and compared as text.
            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("DataSeriesType");
                    b.Property<int>("DataSeriesValue");
                    b.Property<DateTime>("DateCreated");
                    b.Property<string>("Guid");
                    b.Property<string>("Name");
                    b.Property<string>("StrategyGuid");
                    b.Property<string>("StrategyVersion");
                    b.Property<string>("Symbol");

                    b.HasKey("Id");
                    b.ToTable("OptimizerResults");
                });

            // Preset and WindowPreset both keep their content in a Data string plus an int Type.
            // Preset stands alone, while WindowPreset hangs off a WorkspaceWindow.
            modelBuilder.Entity("Quasania.Model.Model.Preset", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Data");
                    b.Property<string>("Guid");
                    b.Property<string>("Name");
                    b.Property<int>("Type");

                    b.HasKey("Id");
                    b.ToTable("Presets");
                });

            // Setting is a Code and Data string pair. Code has no index or unique constraint in
            // this model.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Code");
                    b.Property<string>("Data");

                    b.HasKey("Id");
                    b.ToTable("Settings");
                });

            // SystemOption stores one setting per row. A string Value sits beside the typed
            // columns ValueBool, ValueDate, ValueDouble and ValueInt, plus a ValueType text. The
            // typed columns are non-nullable, so every row holds a value in each of them even
            // where only one is read.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Category");
                    b.Property<string>("Code");
                    b.Property<string>("Group");
                    b.Property<string>("Name");
                    b.Property<string>("Value");
                    // ValueBool is a non-nullable bool. Rows that leave it unset in the seed data
                    // still store false.
                    b.Property<bool>("ValueBool");
                    b.Property<DateTime>("ValueDate");
                    b.Property<double>("ValueDouble");
                    b.Property<int>("ValueInt");
                    b.Property<string>("ValueType");

                    b.HasKey("Id");
                    b.ToTable("SystemOptions");
                    // Every seed row sets ValueBool, ValueDate, ValueDouble and ValueInt
                    // explicitly. Here new DateTime(1,1,1,0,0,0,0) is the smallest DateTime, equal
                    // to DateTime.MinValue. Value and ValueType are left out where unused and stay
                    // NULL. For example, Id 3 CompileDebug has ValueType bool with ValueBool
                    // false, while Id 4 TradeBuyColor keeps its color name in Value. The seeded
                    // Ids are 1 to 18, 20 to 25 and 29 to 44. HotKeys codes such as
                    // Chart;DrawingTools;Line are single strings that the model does not split.
                    b.HasData(
                        new { Id = 1, Category = "General", Code = "CstPrjPath", Group = "Project", Name = "Custom project path", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 2, Category = "General", Code = "CstPrjDllPath", Group = "Project", Name = "Custom project dll path", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 3, Category = "General", Code = "CompileDebug", Group = "Project", Name = "Compile in debug", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 4, Category = "General", Code = "TradeBuyColor", Group = "Display", Name = "Trade buy color", Value = "Blue", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 5, Category = "General", Code = "TradeSellColor", Group = "Display", Name = "Trade sell color", Value = "Magenta", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 6, Category = "General", Code = "DownBarColor", Group = "Display", Name = "Color for down bars", Value = "Red", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 7, Category = "General", Code = "UpBarColor", Group = "Display", Name = "Color for up bars", Value = "LimeGreen", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 8, Category = "General", Code = "CandleOutlineColor", Group = "Display", Name = "Candle body outline color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 9, Category = "General", Code = "CandleWickColor", Group = "Display", Name = "Candle wick color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 10, Category = "General", Code = "ChartBackgroundColor", Group = "Display", Name = "Chart background color", Value = "White", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 11, Category = "General", Code = "ChartVGridColor", Group = "Display", Name = "Chart vertical grid color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 12, Category = "General", Code = "ChartHGridColor", Group = "Display", Name = "Chart horizontal grid color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 13, Category = "General", Code = "AxisColor", Group = "Display", Name = "Chart axis color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 14, Category = "General", Code = "IndicatorSeparatorColor", Group = "Display", Name = "Indicator separator color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 15, Category = "General", Code = "IndicatorSeparatorWidth", Group = "Display", Name = "Indicator separator width", Value = "1", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 16, Category = "General", Code = "PlotExecutions", Group = "Display", Name = "Plot executions", Value = "1", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 17, Category = "General", Code = "MarkerTextColor", Group = "Display", Name = "Marker text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 18, Category = "General", Code = "TimeZone", Group = "Preferences", Name = "Time zone", Value = "", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 20, Category = "Calculation", Code = "CalculateSimulation", Group = "Optimizer", Name = "Calculate simulation", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 21, Category = "General", Code = "EmailHost", Group = "Email", Name = "Email host", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 22, Category = "General", Code = "EmailPort", Group = "Email", Name = "Email port", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "int" },
                        new { Id = 23, Category = "General", Code = "EmailUsername", Group = "Email", Name = "Email username", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 24, Category = "General", Code = "EmailPassword", Group = "Email", Name = "Email password", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 25, Category = "General", Code = "LogInFile", Group = "Preferences", Name = "Log in file", ValueBool = true, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 29, Category = "General", Code = "ReloadOnRecompile", Group = "Project", Name = "Reload script on recompile", ValueBool = true, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 30, Category = "General", Code = "ChartAxisTextColor", Group = "Display", Name = "Chart axis text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 31, Category = "General", Code = "PriceAxisLabelColor", Group = "Display", Name = "Price axis label color", Value = "Gray", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 34, Category = "General", Code = "Chart;DrawingTools;Line", Group = "HotKeys", Name = "Line", Value = "Ctrl + F1", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 35, Category = "General", Code = "Chart;DrawingTools;VLine", Group = "HotKeys", Name = "Vertical line", Value = "Ctrl + F2", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 36, Category = "General", Code = "Chart;DrawingTools;HLine", Group = "HotKeys", Name = "Horizontal line", Value = "Ctrl + F3", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 37, Category = "General", Code = "Chart;DrawingTools;Ray", Group = "HotKeys", Name = "Ray", Value = "Ctrl + F4", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 38, Category = "General", Code = "Chart;DrawingTools;Text", Group = "HotKeys", Name = "Text", Value = "Ctrl + F5", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 39, Category = "General", Code = "Chart;DrawingTools;Rectangle", Group = "HotKeys", Name = "Rectangle", Value = "Ctrl + F6", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 40, Category = "General", Code = "Chart;DrawingTools;Ruler", Group = "HotKeys", Name = "Ruler", Value = "Ctrl + F7", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 41, Category = "General", Code = "Chart;DrawingTools;RiskReward", Group = "HotKeys", Name = "RiskReward", Value = "Ctrl + F8", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 42, Category = "General", Code = "Language", Group = "Preferences", Name = "Language", Value = "en-US", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 43, Category = "General", Code = "ShowChartTrader", Group = "Preferences", Name = "Show ChartTrader", ValueBool = true, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 44, Category = "General", Code = "ChartZoomScroll", Group = "Preferences", Name = "Chart Zoom Scroll", ValueBool = false, ValueDate = new DateTime(1,1,1,0,0,0,0), ValueDouble = 0.0, ValueInt = 0 }
                    );
                });

            // User rows are independent of every other table. Login has no index or unique
            // constraint in this model, and IsFirstLogin and RememberMe are non-nullable bools.
            modelBuilder.Entity("Quasania.Model.Model.User", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<bool>("IsFirstLogin");
                    b.Property<string>("Login");
                    b.Property<string>("Password");
                    b.Property<bool>("RememberMe");

                    b.HasKey("Id");
                    b.ToTable("Users");
                });

            // ViewOption has the same Code and Data string shape as Setting, kept in its own table
            // and with no index on Code.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Code");
                    b.Property<string>("Data");

                    b.HasKey("Id");
                    b.ToTable("ViewOptions");
                });

            // A WindowPreset belongs to one WorkspaceWindow through WorkspaceWindowId. That column
            // is indexed for the cascade declared in the relationship pass.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<string>("Data");
                    b.Property<string>("Guid");
                    b.Property<int>("Type");
                    b.Property<int>("WorkspaceWindowId");

                    b.HasKey("Id");
                    b.HasIndex("WorkspaceWindowId");
                    b.ToTable("WindowPresets");
                });

            // Workspace is the root of a three-level chain: Workspace, then WorkspaceWindow, then
            // WindowPreset. Each child row holds its parent's Id.
            modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<DateTime>("Date");
                    b.Property<bool>("IsDefault");
                    b.Property<string>("Name");

                    b.HasKey("Id");
                    b.ToTable("Workspaces");
                });

            // X, Y, Width and Height are non-nullable doubles, so every window row stores a
            // position and a size. WorkspaceId ties the window to its workspace.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.Property<int>("Id").ValueGeneratedOnAdd();
                    b.Property<double>("Height");
                    b.Property<string>("Name");
                    b.Property<int>("Type");
                    b.Property<double>("Width");
                    b.Property<int>("WorkspaceId");
                    b.Property<double>("X");
                    b.Property<double>("Y");

                    b.HasKey("Id");
                    b.HasIndex("WorkspaceId");
                    b.ToTable("WorkspaceWindows");
                });

            // From here on, each block adds relationships to an entity already declared above. In
            // this model, deleting a DataProvider removes its Connections. Through the cascades
            // below, it also removes their options, instruments, instrument lists, join rows and
            // instrument maps. For example, deleting provider 4 removes every connection with
            // DataProviderId 4 and everything attached to those connections.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Options is the collection navigation on Connection, and Connection is the reference
            // back. Deleting a connection removes all of its options.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // WithMany() with no argument means DataProvider has no collection navigation for
            // these rows. The cascade still deletes a provider's metadata rows along with the
            // provider.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // HasOne is given no navigation name, so Instrument exposes only ConnectionId.
            // Connection reaches its instruments through its Instruments collection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting an instrument removes its join rows. It drops out of every list it was in,
            // and the lists themselves stay.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a list removes its join rows without touching the instruments. A
                    // join row can thus be removed through either parent. When a whole connection
                    // is deleted, its join rows are reached both through its instruments and
                    // through its lists.
                    b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentListId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // InstrumentList has a Connection navigation, but Connection has no collection of
            // lists, hence WithMany() with no name.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both instrument references cascade, so deleting either instrument of a pair removes
            // the map row.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                        .WithMany()
                        .HasForeignKey("FirstInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // This is a second reference to the same Instrument table. Neither reference
                    // has a collection back on Instrument.
                    b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                        .WithMany()
                        .HasForeignKey("SecondInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a WorkspaceWindow removes its presets. WindowPreset has no navigation back
            // to the window, only the WorkspaceWindowId column.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a Workspace removes its windows. Through the WindowPreset cascade above, it
            // also removes their presets.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.HasOne("Quasania.Model.Model.Workspace")
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
