/*
 * Adds two nullable text columns, Exchange and LocalSymbol, to the Instruments table in the public
 * schema, and removes them again on rollback. Up and Down mirror each other, so applying and then
 * reverting leaves the table as it was, except that the values stored in those columns are lost.
 * BuildTargetModel runs no SQL. It describes the whole entity model as it stands once Up has run:
 * tables, keys, indexes, seed rows and foreign keys. EF Core reads that description as this
 * migration's target model, so it must agree with what Up and Down do to the database.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations;

/// <summary>
/// Marks this as a migration for the QuasaniaContext database and gives its ID. EF Core orders
/// migrations by this ID and records it in the migrations history table after it is applied. If the
/// ID changes after the migration has run somewhere, EF sees it as a new migration and tries to add
/// the columns a second time.
/// </summary>
[DbContext(typeof(QuasaniaContext))]
[Migration("20250723092229_AddInstrumentFields")]
public class AddInstrumentFields : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    /// <summary>
    /// Runs when the migration is applied. Both columns are nullable, so rows already in
    /// Instruments get NULL in each and no default value has to be supplied.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Name, table and schema must match the Exchange string property that BuildTargetModel
        // declares on Instrument, or the model and the database drift apart.
        migrationBuilder.AddColumn<string>(
            name: "Exchange",
            table: "Instruments",
            schema: "public",
            nullable: true);

        // Added the same way as Exchange; existing rows again start with NULL here.
        migrationBuilder.AddColumn<string>(
            name: "LocalSymbol",
            table: "Instruments",
            schema: "public",
            nullable: true);
    }

    /// <summary>
    /// Runs when the database is rolled back past this migration. It removes exactly the two
    /// columns Up added and nothing else, so rolling forward again brings them back empty.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The arguments must name the same column, table and schema as the first AddColumn in Up,
        // or the rollback cannot find the column to drop.
        migrationBuilder.DropColumn(
            name: "Exchange",
            table: "Instruments",
            schema: "public");

        // Mirrors the second AddColumn in Up, under the same rule as Exchange.
        migrationBuilder.DropColumn(
            name: "LocalSymbol",
            table: "Instruments",
            schema: "public");
    }

    /// <summary>
    /// Every entity is addressed by a string type name rather than a CLR type, and each column by a
    /// string name with its CLR type. Seed rows use anonymous objects instead of entity instances.
    /// </summary>
    protected override void BuildTargetModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
    {
        #pragma warning disable 612, 618
        modelBuilder
            .HasDefaultSchema("public")
            .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

        // Entities are configured in two passes. The first pass sets scalar properties, key,
        // indexes and table. The second pass, starting with the second Connection block further
        // down, sets the relationships. A type named twice is the same entity configured further,
        // not a second one.
        modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // Each entity has an int Id key that the database generates on insert, so new rows
                // leave Id unset. Seeded rows further down set their Id explicitly instead.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<int>("DataProviderId");

                // IsSystem is a non-nullable bool, so every Connection row carries true or false
                // and never NULL.
                b.Property<bool>("IsSystem");

                b.Property<string>("Name");

                b.HasKey("Id");

                // Indexes the foreign key column used by the Connection-to-DataProvider
                // relationship later in this method. The other HasIndex calls on *Id columns in
                // this method pair with their relationships in the same way.
                b.HasIndex("DataProviderId");

                b.ToTable("Connections");
            });

        modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // ConnectionId is a non-nullable int, so each option must point at an existing
                // Connection. The relationship declared later enforces that.
                b.Property<int>("ConnectionId");

                b.Property<string>("Name");

                b.Property<string>("Value");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("ConnectionOptions");
            });

        modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.ToTable("DataProviders");

                // Seed rows with fixed Ids. EF Core matches seed rows by Id, so changing a Code or
                // Name here turns into an update of that row in a later migration, and a removed
                // entry turns into a delete. The seeded Ids run from 3 to 9, so 1 and 2 are not
                // part of this set.
                b.HasData(
                    new { Id = 3, Code = "Bybit", Name = "Bybit" },
                    new { Id = 4, Code = "Binance", Name = "Binance" },
                    new { Id = 5, Code = "Cryptocom", Name = "Cryptocom" },
                    new { Id = 6, Code = "Kucoin", Name = "Kucoin" },
                    new { Id = 7, Code = "Gate", Name = "Gate" },
                    new { Id = 8, Code = "Okx", Name = "OKX" },
                    new { Id = 9, Code = "InteractiveBrokers", Name = "InteractiveBrokers" }
                );
            });

        modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("DataProviderId");

                // DataSeriesType is stored as text and DataSeriesValue as a non-nullable int, so
                // the pair is two plain columns with nothing in the model linking their values.
                b.Property<string>("DataSeriesType");

                b.Property<int>("DataSeriesValue");

                b.Property<string>("DataType");

                b.Property<string>("InstrumentType");

                b.Property<bool>("IsTest");

                // PeriodStart and PeriodEnd are non-nullable DateTime columns. The model places no
                // ordering rule between them.
                b.Property<DateTime>("PeriodEnd");

                b.Property<DateTime>("PeriodStart");

                b.Property<string>("Symbol");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("HistoricalMetaDatas");
            });

        // Instrument as it stands after Up. Exchange and LocalSymbol appear among its string
        // properties, which keeps this model in agreement with the columns Up adds.
        modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Base");

                b.Property<int>("ConnectionId");

                b.Property<string>("Description");

                // DpId is a string column, separate from the generated int Id key.
                b.Property<string>("DpId");

                b.Property<string>("Exchange");

                b.Property<string>("LocalSymbol");

                // The three numeric fields are nullable doubles, so unlike the int and bool
                // columns elsewhere they can hold NULL.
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

        // Join table between Instrument and InstrumentList. It has its own generated Id rather
        // than a composite key, so nothing in this model prevents the same instrument and list
        // pair from being stored twice.
        modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("InstrumentId");

                b.Property<int>("InstrumentListId");

                b.HasKey("Id");

                b.HasIndex("InstrumentId");

                b.HasIndex("InstrumentListId");

                b.ToTable("InstrumentInstrumentLists");
            });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("ConnectionId");

                b.Property<bool>("IsDefault");

                b.Property<string>("Name");

                b.Property<string>("Type");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("InstrumentLists");
            });

        // Pairs two Instrument rows through FirstInstrumentId and SecondInstrumentId. Both point
        // into the same Instruments table, and each has its own index.
        modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("FirstInstrumentId");

                b.Property<int>("SecondInstrumentId");

                b.HasKey("Id");

                b.HasIndex("FirstInstrumentId");

                b.HasIndex("SecondInstrumentId");

                b.ToTable("InstrumentMaps");
            });

        // OptimizerResult has no foreign keys and no index besides its key. Guid and StrategyGuid
        // are plain string columns, so the model does not check their format.
        modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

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

        modelBuilder.Entity("Quasania.Model.Model.Preset", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Data");

                b.Property<string>("Guid");

                b.Property<string>("Name");

                b.Property<int>("Type");

                b.HasKey("Id");

                b.ToTable("Presets");
            });

        modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("Settings");
            });

        // Each SystemOption row keeps its value in several typed columns: Value as text, plus
        // ValueBool, ValueDate, ValueDouble and ValueInt. The non-text columns are non-nullable,
        // so every row carries them even when they are unused.
        modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Category");

                b.Property<string>("Code");

                b.Property<string>("Group");

                b.Property<string>("Name");

                b.Property<string>("Value");

                b.Property<bool>("ValueBool");

                b.Property<DateTime>("ValueDate");

                b.Property<double>("ValueDouble");

                b.Property<int>("ValueInt");

                // ValueType is set only on some seed rows, to "bool" (for example Id 3, 20, 25, 29
                // and 33) or to "int" (Id 22). Every other seeded row leaves it NULL.
                b.Property<string>("ValueType");

                b.HasKey("Id");

                // Seeded Ids are not contiguous: 1 to 18, 20 to 25, then 29 to 41. EF Core matches
                // seed rows by Id, so a new seed row needs an Id that is not already used.
                b.ToTable("SystemOptions");

                // Every non-nullable column gets a value: false, 0 and 0.0, and DateTime(1, 1, 1)
                // with Unspecified kind for ValueDate, which equals DateTime.MinValue. Value and
                // ValueType are left out where unset and stay NULL. For example, Id 3 has
                // ValueType "bool" and no Value, while Id 4 stores "Blue" in Value and has no
                // ValueType. HotKeys rows use Codes of semicolon-separated segments such as
                // Chart;DrawingTools;Line, with the key combination as text, e.g. "Ctrl + F1".
                b.HasData(
                    new { Id = 1, Category = "General", Code = "CstPrjPath", Group = "Project", Name = "Custom project path", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 2, Category = "General", Code = "CstPrjDllPath", Group = "Project", Name = "Custom project dll path", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 3, Category = "General", Code = "CompileDebug", Group = "Project", Name = "Compile in debug", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 4, Category = "General", Code = "TradeBuyColor", Group = "Display", Name = "Trade buy color", Value = "Blue", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 5, Category = "General", Code = "TradeSellColor", Group = "Display", Name = "Trade sell color", Value = "Magenta", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 6, Category = "General", Code = "DownBarColor", Group = "Display", Name = "Color for down bars", Value = "Red", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 7, Category = "General", Code = "UpBarColor", Group = "Display", Name = "Color for up bars", Value = "LimeGreen", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 8, Category = "General", Code = "CandleOutlineColor", Group = "Display", Name = "Candle body outline color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 9, Category = "General", Code = "CandleWickColor", Group = "Display", Name = "Candle wick color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 10, Category = "General", Code = "ChartBackgroundColor", Group = "Display", Name = "Chart background color", Value = "White", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 11, Category = "General", Code = "ChartVGridColor", Group = "Display", Name = "Chart vertical grid color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 12, Category = "General", Code = "ChartHGridColor", Group = "Display", Name = "Chart horizontal grid color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 13, Category = "General", Code = "TextColor", Group = "Display", Name = "Chart axis text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 14, Category = "General", Code = "IndicatorSeparatorColor", Group = "Display", Name = "Indicator separator color", Value = "LightGray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 15, Category = "General", Code = "IndicatorSeparatorWidth", Group = "Display", Name = "Indicator separator width", Value = "1", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 16, Category = "General", Code = "PlotExecutions", Group = "Display", Name = "Plot executions", Value = "1", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 17, Category = "General", Code = "MarkerTextColor", Group = "Display", Name = "Marker text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 18, Category = "General", Code = "TimeZone", Group = "Preferences", Name = "Time zone", Value = "", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 20, Category = "Calculation", Code = "CalculateSimulation", Group = "Optimizer", Name = "Calculate simulation", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 21, Category = "General", Code = "EmailHost", Group = "Email", Name = "Email host", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 22, Category = "General", Code = "EmailPort", Group = "Email", Name = "Email port", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "int" },
                    new { Id = 23, Category = "General", Code = "EmailUsername", Group = "Email", Name = "Email username", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 24, Category = "General", Code = "EmailPassword", Group = "Email", Name = "Email password", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 25, Category = "General", Code = "LogInFile", Group = "Preferences", Name = "Log in file", ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 29, Category = "General", Code = "ReloadOnRecompile", Group = "Project", Name = "Reload script on recompile", ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 30, Category = "General", Code = "PriceAxisTextColor", Group = "Display", Name = "Price axis text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 31, Category = "General", Code = "PriceAxisLabelColor", Group = "Display", Name = "Price axis label color", Value = "Gray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 34, Category = "General", Code = "Chart;DrawingTools;Line", Group = "HotKeys", Name = "Line", Value = "Ctrl + F1", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 35, Category = "General", Code = "Chart;DrawingTools;VLine", Group = "HotKeys", Name = "Vertical line", Value = "Ctrl + F2", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 36, Category = "General", Code = "Chart;DrawingTools;HLine", Group = "HotKeys", Name = "Horizontal line", Value = "Ctrl + F3", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 37, Category = "General", Code = "Chart;DrawingTools;Ray", Group = "HotKeys", Name = "Ray", Value = "Ctrl + F4", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 38, Category = "General", Code = "Chart;DrawingTools;Text", Group = "HotKeys", Name = "Text", Value = "Ctrl + F5", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 39, Category = "General", Code = "Chart;DrawingTools;Rectangle", Group = "HotKeys", Name = "Rectangle", Value = "Ctrl + F6", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 40, Category = "General", Code = "Chart;DrawingTools;Ruler", Group = "HotKeys", Name = "Ruler", Value = "Ctrl + F7", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 41, Category = "General", Code = "Chart;DrawingTools;RiskReward", Group = "HotKeys", Name = "RiskReward", Value = "Ctrl + F8", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 }
                );
            });

        // There is no index on Login, so the model itself does not make logins unique.
        modelBuilder.Entity("Quasania.Model.Model.User", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Login");

                b.Property<string>("Password");

                b.Property<bool>("RememberMe");

                b.HasKey("Id");

                b.ToTable("Users");
            });

        modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("ViewOptions");
            });

        modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Data");

                b.Property<string>("Guid");

                b.Property<int>("Type");

                b.Property<int>("WorkspaceWindowId");

                b.HasKey("Id");

                // Indexes WorkspaceWindowId for the WindowPreset-to-WorkspaceWindow relationship
                // declared at the end of the method.
                b.HasIndex("WorkspaceWindowId");

                b.ToTable("WindowPresets");
            });

        modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<DateTime>("Date");

                b.Property<bool>("IsDefault");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.ToTable("Workspaces");
            });

        // A window's position and size are stored as non-nullable doubles X, Y, Width and Height.
        // Type is an int, while several other entities store Type as a string.
        modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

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

        // From here on, each relationship is one-to-many with a non-nullable int foreign key and
        // cascade delete, so deleting a parent row deletes its dependents in the database. For
        // example, deleting a DataProvider removes its Connections and HistoricalMetaData rows.
        // Each removed Connection takes its ConnectionOptions, Instruments and InstrumentLists
        // with it. Those in turn take every InstrumentInstrumentLists row and InstrumentMaps row
        // that refers to them.
        modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                // WithMany("Options") names the collection on Connection as Options, while the
                // foreign key column stays ConnectionId.
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                // An empty WithMany() means DataProvider has no collection of its
                // HistoricalMetaData rows. The link can only be followed from
                // HistoricalMetaData.DataProvider.
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                // HasOne with no navigation name means Instrument has no property pointing back at
                // its Connection, only the ConnectionId value. Connection does have an Instruments
                // collection.
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        // Both sides of the join cascade, so a join row is removed when either its instrument or
        // its list is deleted.
        modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentListId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                // Unlike Instruments, InstrumentLists have no collection on the Connection side. A
                // list reaches its connection only through InstrumentList.Connection.
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                // Two foreign keys point into the same Instruments table, each with its own
                // navigation. Both WithMany() calls are empty, so an Instrument has no collection
                // of the maps it appears in. Deleting an instrument removes every map row that
                // names it in either position.
                b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                    .WithMany()
                    .HasForeignKey("FirstInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                    .WithMany()
                    .HasForeignKey("SecondInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                // As with Instrument and Connection, only the parent keeps a navigation here,
                // WorkspaceWindow.WindowPresets. WindowPreset holds just the WorkspaceWindowId
                // value.
                b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                    .WithMany("WindowPresets")
                    .HasForeignKey("WorkspaceWindowId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

        modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                // Deleting a Workspace removes its WorkspaceWindows, and through the WindowPreset
                // relationship above, their WindowPresets as well.
                b.HasOne("Quasania.Model.Model.Workspace")
                    .WithMany("WorkspaceWindows")
                    .HasForeignKey("WorkspaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        #pragma warning restore 612, 618
    }
}
