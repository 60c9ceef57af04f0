/*
 * Moves four chart drawing-tool hot keys up by one function key and gives the freed Ctrl + F5 to a
 * new Arrow entry in the SystemOptions table of the public schema. Up rewrites the Value column of
 * rows 38 to 41 (Text, Rectangle, Ruler, RiskReward) from Ctrl + F5…F8 to Ctrl + F6…F9, then
 * inserts row 45 holding Ctrl + F5. Down reverses the steps: it deletes row 45 first, then moves
 * rows 38 to 41 back down one key. BuildTargetModel describes the whole entity model as it stands
 * once Up has run, including seed rows, so its SystemOption seeds agree with what Up writes.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The two attributes bind this migration to QuasaniaContext and give it its migration ID, and
    /// EF Core applies migrations in the order of that ID string.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20251029181149_AddArrowHotKey")]
    /// <inheritdoc />
    public class AddArrowHotKey : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each UpdateData finds one row by its primary key and sets only the Value column,
            // leaving the typed Value columns and all other fields as they are. Row 38 (Text) goes
            // from Ctrl + F5 to Ctrl + F6, which frees Ctrl + F5 for the Arrow row inserted last.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 38,
                column: "Value",
                value: "Ctrl + F6",
                schema: "public");

            // Row 39 (Rectangle) moves from Ctrl + F6 to Ctrl + F7, taking the key row 38 has just
            // given up. Together the four updates turn the block F5–F8 into F6–F9.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 39,
                column: "Value",
                value: "Ctrl + F7",
                schema: "public");

            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 40,
                column: "Value",
                value: "Ctrl + F8",
                schema: "public");

            // Row 41 (RiskReward) moves from Ctrl + F8 to Ctrl + F9, the top of the shifted block.
            // No other seeded HotKeys row uses Ctrl + F9: rows 34 to 37 hold Ctrl + F1 to Ctrl +
            // F4.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 41,
                column: "Value",
                value: "Ctrl + F9",
                schema: "public");

            // The insert runs after the four updates, so Ctrl + F5 is already free when row 45
            // takes it, and no two HotKeys rows hold the same key between steps. The values match
            // the eleven column names by position: 45 goes to Id, "General" to Category, the
            // semicolon-joined path to Code, and so on, ending with null for ValueType. Id is
            // given explicitly rather than generated, because the seed data in BuildTargetModel
            // lists this same row as Id 45.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 45, "General", "Chart;DrawingTools;Arrow", "HotKeys", "Arrow", "Ctrl + F5", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down runs Up's steps in reverse order. Row 45 is deleted first, so Ctrl + F5 belongs
            // to no row when row 38 takes it back. No entity in this model references
            // SystemOptions, so the delete cascades to nothing else.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 45,
                schema: "public");

            // Rows 38 to 41 each move back down one key: Text to Ctrl + F5, Rectangle to Ctrl +
            // F6, Ruler to Ctrl + F7 and RiskReward to Ctrl + F8. These are the values Up
            // replaced.
            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 38,
                column: "Value",
                value: "Ctrl + F5",
                schema: "public");

            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 39,
                column: "Value",
                value: "Ctrl + F6",
                schema: "public");

            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 40,
                column: "Value",
                value: "Ctrl + F7",
                schema: "public");

            migrationBuilder.UpdateData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 41,
                column: "Value",
                value: "Ctrl + F8",
                schema: "public");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The default schema set here is the same one passed explicitly to each data operation
            // in Up and Down, so every table declared below with ToTable and no schema of its own
            // lands in public.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Entities are declared in two passes. First come each entity's columns, key and
            // indexes; then, starting at the second Connection block further down, come the
            // relationships between them. The index on DataProviderId backs the foreign key that
            // the second pass sets up.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // Id is the key and is generated by the database on insert. Every entity in
                    // this model follows the same pattern, while seed rows supply their Ids
                    // explicitly.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<int>("DataProviderId");

                    b.Property<bool>("IsSystem");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections");
                });

            // ConnectionOption holds Name and Value strings for a single connection. ConnectionId
            // points to the owning Connection, and the relationship pass exposes these rows from
            // that side as the Options collection.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Name");

                    b.Property<string>("Value");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("ConnectionOptions");
                });

            // DataProvider has no foreign keys of its own. Connection and HistoricalMetaData both
            // point to it, so removing a provider row reaches both through cascades.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.ToTable("DataProviders");

                    // Ten provider rows are seeded, with explicit Ids 3 to 12. Ids 1 and 2 are not
                    // part of this seed. Code and Name are separate columns, and in several rows
                    // they differ only in case or punctuation.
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
                        new { Id = 12, Code = "BitStamp", Name = "Bitstamp" });
                });

            // HistoricalMetaData has columns for a provider, a symbol, a data series type and
            // value, an instrument type, a test flag and a start and end time. Its only foreign
            // key is DataProviderId.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DataProviderId");

                    b.Property<string>("DataSeriesType");

                    b.Property<int>("DataSeriesValue");

                    b.Property<string>("DataType");

                    b.Property<string>("InstrumentType");

                    b.Property<bool>("IsTest");

                    // PeriodEnd and PeriodStart are non-nullable DateTime properties, so every row
                    // carries both bounds.
                    b.Property<DateTime>("PeriodEnd");

                    b.Property<DateTime>("PeriodStart");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas");
                });

            // Instrument belongs to one Connection through ConnectionId. Apart from the numeric
            // columns noted below, all its columns are strings, including ProviderData,
            // PriceIncrements and TradingHours.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Base");

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Currency");

                    b.Property<string>("Description");

                    b.Property<string>("DpId");

                    b.Property<string>("Exchange");

                    b.Property<string>("LocalSymbol");

                    // MinLotSize, Multiplier and Notional are double? and so may be null.
                    // ConnectionId, the only other numeric column here, is required.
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

            // InstrumentInstrumentList links instruments and instrument lists many to many. Its
            // key is a separate Id rather than the pair of foreign keys, and each foreign key has
            // its own index, so links can be found from either side.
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

            // InstrumentList belongs to a Connection through ConnectionId, and IsDefault and Type
            // are plain columns. Its link rows are kept in InstrumentInstrumentLists, not in a
            // column here.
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

            // InstrumentMap pairs two instruments. Both foreign keys point at the Instruments
            // table, and each has its own index.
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

            // OptimizerResult has no foreign keys. Guid and StrategyGuid are plain string columns,
            // not relationships, so deleting other rows never removes these.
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

            // Preset is a standalone table of Guid, Name, Type and Data. Unlike WindowPreset
            // further down, it is tied to no other entity.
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

            // Setting holds Code and Data strings and has no relationships. ViewOption further
            // down has the same shape.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Each SystemOption row is grouped by Category and Group, identified by Code, and
            // holds its setting either in the string Value or in one of the typed columns. The
            // hot-key rows keep their key combination in Value, the column Up and Down change.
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

                    // ValueBool, ValueDate, ValueDouble and ValueInt are non-nullable. Every seed
                    // row below therefore fills them, using false, DateTime's lowest value, 0.0
                    // and 0 where the option does not use them.
                    b.Property<DateTime>("ValueDate");

                    b.Property<double>("ValueDouble");

                    b.Property<int>("ValueInt");

                    // ValueType is a nullable string. The seeds set it to "bool" or "int" on some
                    // rows and leave it unset on the rest, including every HotKeys row.
                    b.Property<string>("ValueType");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions");

                    // These seeds show SystemOptions as they stand after Up: rows 38 to 41 carry
                    // Ctrl + F6 to Ctrl + F9, and row 45 repeats exactly what the insert wrote.
                    // Ids are not contiguous (19 and 26 to 28 are absent), which is why a new
                    // option gets an explicit Id, here 45 after 44. HotKeys rows have Group
                    // HotKeys and a Code made of segments joined by semicolons.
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
                        new { Id = 13, Category = "General", Code = "AxisColor", Group = "Display", Name = "Chart axis color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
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
                        new { Id = 30, Category = "General", Code = "ChartAxisTextColor", Group = "Display", Name = "Chart axis text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 31, Category = "General", Code = "PriceAxisLabelColor", Group = "Display", Name = "Price axis label color", Value = "Gray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                        new { Id = 34, Category = "General", Code = "Chart;DrawingTools;Line", Group = "HotKeys", Name = "Line", Value = "Ctrl + F1", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 35, Category = "General", Code = "Chart;DrawingTools;VLine", Group = "HotKeys", Name = "Vertical line", Value = "Ctrl + F2", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 36, Category = "General", Code = "Chart;DrawingTools;HLine", Group = "HotKeys", Name = "Horizontal line", Value = "Ctrl + F3", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 37, Category = "General", Code = "Chart;DrawingTools;Ray", Group = "HotKeys", Name = "Ray", Value = "Ctrl + F4", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 38, Category = "General", Code = "Chart;DrawingTools;Text", Group = "HotKeys", Name = "Text", Value = "Ctrl + F6", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 39, Category = "General", Code = "Chart;DrawingTools;Rectangle", Group = "HotKeys", Name = "Rectangle", Value = "Ctrl + F7", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 40, Category = "General", Code = "Chart;DrawingTools;Ruler", Group = "HotKeys", Name = "Ruler", Value = "Ctrl + F8", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 41, Category = "General", Code = "Chart;DrawingTools;RiskReward", Group = "HotKeys", Name = "RiskReward", Value = "Ctrl + F9", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 42, Category = "General", Code = "Language", Group = "Preferences", Name = "Language", Value = "en-US", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 43, Category = "General", Code = "ShowChartTrader", Group = "Preferences", Name = "Show ChartTrader", ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 44, Category = "General", Code = "ChartZoomScroll", Group = "Preferences", Name = "Chart Zoom Scroll", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                        new { Id = 45, Category = "General", Code = "Chart;DrawingTools;Arrow", Group = "HotKeys", Name = "Arrow", Value = "Ctrl + F5", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 }
                    );
                });

            // User is a standalone table with Login, Password and two boolean flags. No
            // relationship in this model refers to it.
            modelBuilder.Entity("Quasania.Model.Model.User", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("IsFirstLogin");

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

            // WindowPreset belongs to a WorkspaceWindow through WorkspaceWindowId, which is
            // indexed for that link. Guid, Type and Data mirror the columns of Preset.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Data");

                    b.Property<string>("Guid");

                    b.Property<int>("Type");

                    b.Property<int>("WorkspaceWindowId");

                    b.HasKey("Id");

                    b.HasIndex("WorkspaceWindowId");

                    b.ToTable("WindowPresets");
                });

            // Workspace is the top of the chain Workspace, WorkspaceWindow, WindowPreset that the
            // relationship pass wires together with cascading deletes.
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

            // WorkspaceWindow stores position X, Y and size Width, Height as doubles, plus a Type
            // and a Name. It belongs to one Workspace through the indexed WorkspaceId.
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

            // Every relationship in this pass cascades on delete. Deleting one DataProvider
            // removes its Connections and HistoricalMetaData. Each removed Connection takes its
            // ConnectionOptions, Instruments and InstrumentLists. Each removed Instrument or
            // InstrumentList takes its InstrumentInstrumentLists, and each removed Instrument
            // takes every InstrumentMap that names it on either side.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // Connection gets a DataProvider navigation whose inverse is the Connections
                    // collection on DataProvider, so the link can be followed in both directions.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    // ConnectionOption reaches its Connection through the Connection navigation,
                    // and Connection lists its options through Options.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    // WithMany is called with no collection name, so DataProvider has no
                    // navigation to its historical metadata. The link can only be followed from
                    // the HistoricalMetaData side.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    // HasOne is called with no navigation name, so Instrument holds only the
                    // ConnectionId value, while Connection reaches its instruments through the
                    // Instruments collection.
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    // Both sides of the join name their collection InstrumentInstrumentLists.
                    // Deleting either an instrument or a list removes the link rows that name it.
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
                    // InstrumentList has a Connection navigation, but Connection has no collection
                    // of lists. That is why WithMany is called here with no name.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    // Two relationships point to the same Instrument entity. They are told apart
                    // by their navigation names and foreign key columns, and neither adds a
                    // collection to Instrument.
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
                    // WindowPreset has no navigation to its window. WorkspaceWindow reaches its
                    // presets through the WindowPresets collection.
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    // Deleting a Workspace removes its windows, and through the WindowPreset
                    // relationship above, each removed window removes its presets.
                    b.HasOne("Quasania.Model.Model.Workspace")
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
