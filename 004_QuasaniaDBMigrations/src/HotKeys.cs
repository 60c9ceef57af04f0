/*
 * Adds eight keyboard-shortcut options to the SystemOptions table in the public schema, and can
 * take them out again. Up inserts rows with Ids 34 through 41. Each row gives a chart drawing tool
 * code a Ctrl plus function-key string as its Value. Down deletes the same Ids one at a time.
 * BuildTargetModel describes the entities, indexes, relationships and seed rows of QuasaniaContext
 * as they stand once Up has run, and its SystemOption seed list repeats the eight new rows with
 * identical values. Up and Down must stay mirror images, so that applying and then reverting
 * leaves the table as it was.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Quasania.DB.DAL;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Migrations.Internal;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to QuasaniaContext, so it runs only against
    /// that context's database. The Migration attribute's identifier string sets this migration's
    /// place in the sequence of migrations and is the key recorded once it has been applied.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250717090047_HotKeys")]

    public class HotKeys: Migration
    {
        /// <summary>
        /// Inserts one row per drawing tool through separate InsertData calls. Every call names the
        /// same eleven columns, and the values array is matched to them by position, so reordering
        /// one list without the other puts data in the wrong columns. Ids are set explicitly rather
        /// than generated. They continue after 33, the highest Id in the seed list below. If a row
        /// already holds one of these Ids, the insert fails on the primary key.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Code is three segments joined by semicolons, and the verbatim @ prefix changes
            // nothing because the string has no escapes. ValueBool, ValueDate, ValueDouble and
            // ValueInt are non-nullable in the model, so they get false, DateTime.MinValue, 0.0
            // and 0. ValueType stays null, like the text-valued colour rows in the seed list, and
            // the shortcut itself lives only in the Value text.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 34, "General", @"Chart;DrawingTools;Line", "HotKeys", "Line", "Ctrl + F1", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // Ids and keys advance together: Id 33 + n carries "Ctrl + Fn". For example, Id 35 is
            // n = 2, giving "Ctrl + F2" for the vertical line tool.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 35, "General", @"Chart;DrawingTools;VLine", "HotKeys", "Vertical line", "Ctrl + F2", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // Same pattern with n = 3: Id 36 gets "Ctrl + F3". Name holds a readable label, while
            // Code is the semicolon path that identifies the tool.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 36, "General", @"Chart;DrawingTools;HLine", "HotKeys", "Horizontal line", "Ctrl + F3", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // With n = 4, Id 37 maps to "Ctrl + F4". The other columns repeat the defaults of the
            // first row, so the only data that differs between rows is Id, Code, Name and Value.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 37, "General", @"Chart;DrawingTools;Ray", "HotKeys", "Ray", "Ctrl + F4", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // With n = 5, Id 38 maps to "Ctrl + F5". Here Name and the last Code segment are the
            // same word, as with Line, Ray, Rectangle and Ruler.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 38, "General", @"Chart;DrawingTools;Text", "HotKeys", "Text", "Ctrl + F5", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // With n = 6, Id 39 maps to "Ctrl + F6".
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 39, "General", @"Chart;DrawingTools;Rectangle", "HotKeys", "Rectangle", "Ctrl + F6", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // With n = 7, Id 40 maps to "Ctrl + F7".
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 40, "General", @"Chart;DrawingTools;Ruler", "HotKeys", "Ruler", "Ctrl + F7", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");

            // The last insert, n = 8: Id 41 maps to "Ctrl + F8". Adding another tool in a later
            // migration would follow on with Id 42 only if no other row has taken that Id first.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 41, "General", @"Chart;DrawingTools;RiskReward", "HotKeys", "RiskReward", "Ctrl + F8", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");
        }

        /// <summary>
        /// Reverts Up by deleting each row through its primary key alone. A row whose Value was
        /// changed after Up ran is still removed. The model declares no foreign key that points at
        /// SystemOptions, so the order of these deletes doesn't matter and none of them cascades
        /// into another table.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes the row inserted first in Up, Id 34. The table name, key column and schema
            // must match the insert exactly, or the row is left behind.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 34,
                schema: "public");

            // Removes Id 35, the second insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 35,
                schema: "public");

            // Removes Id 36, the third insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 36,
                schema: "public");

            // Removes Id 37, the fourth insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 37,
                schema: "public");

            // Removes Id 38, the fifth insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 38,
                schema: "public");

            // Removes Id 39, the sixth insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 39,
                schema: "public");

            // Removes Id 40, the seventh insert.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 40,
                schema: "public");

            // Removes Id 41, the last of the eight. Keys 34 through 41 are each deleted once,
            // which covers every row Up adds.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 41,
                schema: "public");
        }

        /// <summary>
        /// Describes the model as it stands after Up. Entities are named by strings rather than CLR
        /// types, so this description doesn't change when the entity classes change later.
        /// Properties and keys are declared in the first block of Entity calls, and relationships
        /// in a second block further down that reopens the same entities by name. The seed rows
        /// here must equal what the database holds after Up; otherwise the next model comparison
        /// sees a difference and produces extra insert, update or delete operations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The default schema "public" matches the schema argument passed to every InsertData
            // and DeleteData call above, so the snapshot and the data operations refer to the same
            // tables.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Each entity uses an int Id generated on add as its key. DataProviderId is indexed
            // here because it is the foreign key set up in the relationship block below.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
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

            // Stores Name and Value text pairs, several per connection. ConnectionId is indexed
            // for the cascade relationship back to Connection.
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

            // Holds six seeded provider rows with Ids 3 through 8. Ids 1 and 2 are not seeded. As
            // with SystemOptions, these rows are part of the target model, so changing them here
            // without a matching data operation makes the next comparison report a difference.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.ToTable("DataProviders");

                    b.HasData(
                        new { Id = 3, Code = "Bybit", Name = "Bybit" },
                        new { Id = 4, Code = "Binance", Name = "Binance" },
                        new { Id = 5, Code = "Cryptocom", Name = "Cryptocom" },
                        new { Id = 6, Code = "Kucoin", Name = "Kucoin" },
                        new { Id = 7, Code = "Gate", Name = "Gate" },
                        new { Id = 8, Code = "Okx", Name = "OKX" }
                    );
                });

            // Records a period for a data series. PeriodStart and PeriodEnd are non-nullable
            // DateTime columns, and the model has no rule that one comes before the other.
            // DataProviderId links each record straight to a provider, not through a connection.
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

                    b.Property<DateTime>("PeriodEnd");

                    b.Property<DateTime>("PeriodStart");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas");
                });

            // MinLotSize, Multiplier and Notional are nullable doubles, so null can stand for "not
            // given". Every other non-key column is text.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Base");

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Description");

                    b.Property<string>("DpId");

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

            // Links instruments to lists with its own Id key rather than a composite key on both
            // foreign keys. The two indexes are not unique, so the model itself does not stop the
            // same instrument/list pair from being stored twice.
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

            // Each list belongs to one connection through ConnectionId. The model sets no
            // uniqueness on IsDefault, whether per connection or across the table.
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

            // Pairs two instruments through two separate foreign keys into the same Instruments
            // table. Each key has its own index.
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

            // Holds no foreign keys. Guid and StrategyGuid are stored as text, not as a GUID
            // column type.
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

            // Data is free text and Type an int. Nothing in the model ties a preset to any other
            // table.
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

            // A Code and Data text pair with no index on Code, so lookups by Code scan the table
            // and duplicate codes are allowed.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Column types here define what Up has to supply. The four typed Value columns are
            // non-nullable, which is why every inserted row carries false, DateTime.MinValue, 0.0
            // and 0. Value and ValueType are nullable text.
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

                    b.Property<string>("ValueType");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions");

                    // The seed Ids are not contiguous: 19 and 26 through 28 are absent. The last
                    // eight entries repeat Up's rows field for field; for instance, Id 41 here and
                    // in Up both hold "Ctrl + F8". Editing one of these without a matching data
                    // change would make the next model comparison emit an update.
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

            // Stores Login, Password and RememberMe as plain columns. The model puts no index or
            // uniqueness on Login.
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

            // Another Code and Data text pair, kept in its own table apart from Settings.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions");
                });

            // WorkspaceWindowId is indexed for the cascade relationship to WorkspaceWindow set up
            // below.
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

            // Date is a non-nullable DateTime. As with InstrumentList, nothing in the model limits
            // how many rows have IsDefault set.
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

            // Position and size are stored as doubles X, Y, Width and Height. WorkspaceId is
            // indexed for the relationship to Workspace.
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
#pragma warning disable 612, 618
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Options is the collection on Connection, and Connection is the reference back.
            // Removing a connection removes all of its option rows.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // WithMany has no argument, so DataProvider has no collection of these records, but a
            // provider delete still cascades to them.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // No navigation name is given on the Instrument side, so an instrument reaches its
            // connection only through ConnectionId. Connection keeps an Instruments collection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // A join row can be deleted along two paths from a Connection, through its Instrument
            // or through its InstrumentList. Either parent's delete removes it.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The second side of the join. InstrumentList exposes the same collection
                    // name, InstrumentInstrumentLists, as Instrument does.
                    b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentListId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Connection has no collection of its lists here, yet deleting the connection still
            // cascades to them and then to their join rows.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting an instrument removes every map in which it is the first instrument.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                        .WithMany()
                        .HasForeignKey("FirstInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The same applies on the second key, so a map goes when either of its two
                    // instruments is deleted.
                    b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                        .WithMany()
                        .HasForeignKey("SecondInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // WindowPreset has no navigation back to its window. WorkspaceWindow exposes
            // WindowPresets, and deleting a window removes its presets.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The last link of the workspace chain: deleting a Workspace removes its
            // WorkspaceWindows, and through the relationship above their WindowPresets.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.HasOne("Quasania.Model.Model.Workspace")
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
