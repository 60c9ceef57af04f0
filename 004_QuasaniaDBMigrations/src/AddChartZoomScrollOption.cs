/*
 * Adds one preference row to the SystemOptions table and removes it again on rollback, and also
 * describes the whole data model the database should match once that row exists. Up and Down are
 * exact inverses keyed on Id 44: Up writes the row and Down deletes the row with that key and
 * nothing else. BuildTargetModel restates every entity with its columns, keys, indexes, seed rows
 * and relationships. Its SystemOption seed list ends with the same Id 44 row that Up inserts, so
 * the described model and the applied data agree.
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
    /// Ties this migration to QuasaniaContext, so the migrations tooling applies it only to
    /// databases of that context.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20251015071817_AddChartZoomScrollOption")]
    public class AddChartZoomScrollOption : Migration
    {
        /// <summary>
        /// Inserts one row with the explicit key 44. Because Id is the primary key, the insert is
        /// rejected if a row with that key already exists. Every column gets a value: Value and
        /// ValueType are null, and the typed value columns hold their zero defaults.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column names and the values array are matched by position, so both lists must
            // keep the same order and length (eleven each). For example, the sixth column, Value,
            // receives null and the seventh, ValueBool, receives false. These values must stay
            // identical to the Id 44 HasData row in BuildTargetModel, or the data and the
            // described model drift apart. DateTime(1, 1, 1) is the smallest DateTime value; it
            // fills ValueDate because that property is non-nullable and cannot hold null.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 44, "General", "ChartZoomScroll", "Preferences", "Chart Zoom Scroll", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public"
                );
        }

        /// <summary>
        /// Undoes Up by removing the single SystemOptions row whose Id is 44. All other option rows
        /// are left as they are.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key column, key value and schema must name the same table and row that Up
            // inserted. A different schema here would point the delete at another table.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 44,
                schema: "public"
                );
        }

        /// <summary>
        /// Describes the model as it stands after this migration. It first declares every entity's
        /// scalar properties, primary key, indexes, table and seed rows. A second pass then
        /// declares the foreign-key relationships between them. Entities are named by strings
        /// rather than by CLR types, so this method needs no reference to the model classes to
        /// compile.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // With "public" as the default schema, each ToTable call below places its table in
            // public. That matches the schema passed explicitly to InsertData and DeleteData. The
            // ProductVersion annotation is metadata on the model and adds no table or column.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // A connection belongs to one data provider through DataProviderId. The index on that
            // column backs the cascading foreign key declared in the second pass.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // ValueGeneratedOnAdd lets the database assign Id when an insert supplies none.
                // The seed rows in this method and the InsertData in Up still pass explicit keys.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<int>("DataProviderId");

                b.Property<bool>("IsSystem");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                // Table names are plural forms set explicitly. Raw SQL or data operations, such as
                // the InsertData in Up, must use these names rather than the entity names.
                b.ToTable("Connections");
            });

            // Each connection option is a name/value pair owned by one connection through
            // ConnectionId. Nothing in this model makes Name unique per connection, so the same
            // name can occur more than once for one connection.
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

            // Data providers sit at the root of the relationship tree. Connections and historical
            // metadata point to them, and they have no foreign key of their own.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.ToTable("DataProviders");

                // Seed rows must carry explicit keys, and the keys here start at 3, so a new
                // provider row needs a key not already used. For Ids 8 and 11, Code and Name
                // differ in letter case. A lookup by Code therefore cannot be swapped for a lookup
                // by Name with an exact, case-sensitive comparison.
                b.HasData(
                    new { Id = 3, Code = "Bybit", Name = "Bybit" },
                    new { Id = 4, Code = "Binance", Name = "Binance" },
                    new { Id = 5, Code = "Cryptocom", Name = "Cryptocom" },
                    new { Id = 6, Code = "Kucoin", Name = "Kucoin" },
                    new { Id = 7, Code = "Gate", Name = "Gate" },
                    new { Id = 8, Code = "Okx", Name = "OKX" },
                    new { Id = 9, Code = "InteractiveBrokers", Name = "InteractiveBrokers" },
                    new { Id = 10, Code = "BitGet", Name = "BitGet" },
                    new { Id = 11, Code = "Htx", Name = "HTX" },
                    new { Id = 12, Code = "BitStamp", Name = "BitStamp" }
                    );
            });

            // Ties a stored data range to a provider. PeriodStart and PeriodEnd are non-nullable
            // DateTime columns, so every row carries both bounds. DataSeriesType is a string and
            // DataSeriesValue an int, the same pair that OptimizerResult stores.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("DataProviderId");

                b.Property<string>("DataSeriesType");

                b.Property<int>("DataSeriesValue");

                b.Property<string>("DataType");

                b.Property<string>("InstrumentType");

                // IsTest is a non-nullable bool, so rows that do not set it default to false.
                b.Property<bool>("IsTest");

                b.Property<DateTime>("PeriodEnd");

                b.Property<DateTime>("PeriodStart");

                b.Property<string>("Symbol");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("HistoricalMetaDatas");
            });

            // An instrument belongs to one connection. MinLotSize, Multiplier and Notional are the
            // only nullable numbers in the model, so an absent value stays null instead of
            // becoming 0.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Base");

                b.Property<int>("ConnectionId");

                b.Property<string>("Description");

                b.Property<string>("DpId");

                b.Property<string>("Exchange");

                b.Property<string>("LocalSymbol");

                b.Property<double?>("MinLotSize");

                b.Property<double?>("Multiplier");

                b.Property<double?>("Notional");

                // PriceIncrements, TradingHours and ProviderData are single string columns. Any
                // structure inside them is read and written outside this model.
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

            // Links instruments to instrument lists through a row with its own Id. There is no
            // unique index on the InstrumentId and InstrumentListId pair, so the model does not
            // stop the same instrument from being linked to the same list twice. Each side has its
            // own index, for lookups from either end and for the two cascades below.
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

            // An instrument list belongs to a connection. IsDefault is a plain bool with no
            // constraint, so the model itself does not limit how many lists of one connection are
            // marked default.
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

            // Pairs two instruments through two separate foreign keys to the same Instruments
            // table. First and second are distinct columns, so the pair (A, B) and the pair (B, A)
            // are different rows.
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

            // Optimizer results have no foreign keys. They refer to a strategy and a symbol only
            // through string values, so deleting rows elsewhere never cascades into this table.
            // DateCreated is non-nullable, so every result carries a creation time.
            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("DataSeriesType");

                b.Property<int>("DataSeriesValue");

                b.Property<DateTime>("DateCreated");

                // Guid is stored as a string column, not as a database GUID type, so comparisons
                // on it are string comparisons.
                b.Property<string>("Guid");

                b.Property<string>("Name");

                b.Property<string>("StrategyGuid");

                b.Property<string>("StrategyVersion");

                b.Property<string>("Symbol");

                b.HasKey("Id");

                b.ToTable("OptimizerResults");
            });

            // A preset keeps its content in the Data string. The int Type column tells kinds of
            // preset apart.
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

            // Stores code-to-data pairs. Code has no unique index, so one code can appear in
            // several rows.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("Settings");
            });

            // Each option uses one row, with a separate column per value kind: Value for text,
            // plus ValueBool, ValueDate, ValueDouble and ValueInt. The typed columns are
            // non-nullable, so a row that does not use them still holds false, the smallest
            // DateTime, 0.0 and 0. ValueType is filled for some rows, such as "bool" or "int", and
            // null for others.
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

                // Keys are not contiguous: 19 and 26 to 28 are absent, so the next free key cannot
                // be taken as the row count plus one. Properties left out of a row, such as Value
                // or ValueType, are null in that row. The final Id 44 row matches what Up inserts.
                // Hot-key rows pack a path into Code with semicolons, for example
                // "Chart;DrawingTools;Line", and keep the key combination in Value.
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
                    new { Id = 38, Category = "General", Code = "Chart;DrawingTools;Text", Group = "HotKeys", Name = "Text", Value = "Ctrl + F5", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 39, Category = "General", Code = "Chart;DrawingTools;Rectangle", Group = "HotKeys", Name = "Rectangle", Value = "Ctrl + F6", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 40, Category = "General", Code = "Chart;DrawingTools;Ruler", Group = "HotKeys", Name = "Ruler", Value = "Ctrl + F7", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 41, Category = "General", Code = "Chart;DrawingTools;RiskReward", Group = "HotKeys", Name = "RiskReward", Value = "Ctrl + F8", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 42, Category = "General", Code = "Language", Group = "Preferences", Name = "Language", Value = "en-US", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 43, Category = "General", Code = "ShowChartTrader", Group = "Preferences", Name = "Show ChartTrader", ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 44, Category = "General", Code = "ChartZoomScroll", Group = "Preferences", Name = "Chart Zoom Scroll", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 }
                    );
            });

            // Users hold a login, a password string and two flags. No index or uniqueness rule is
            // placed on Login.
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

            // View options have the same code-and-data shape as settings but live in their own
            // table, so rows in one are never seen through the other.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("ViewOptions");
            });

            // A window preset belongs to a workspace window through WorkspaceWindowId. The index
            // on that column backs the cascade declared in the second pass.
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

            // Workspaces are the top of the layout tree: windows point to a workspace, and presets
            // point to a window.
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

            // Window position and size are stored as doubles, so fractional coordinates keep their
            // value.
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

            // The relationships form cascade chains. For example, deleting a provider that has 2
            // connections, each with 5 options and 10 instruments, removes 2 connection rows, 10
            // option rows, 20 instrument rows and those instruments' list links and maps. The
            // provider's historical metadata rows are removed as well.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Options reach their owner through the Connection navigation, and the owner lists
            // them through Options. Deleting a connection removes all of its options.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // WithMany() with no argument means a provider exposes no collection of historical
            // metadata. Deleting the provider still removes those rows.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // HasOne with no navigation name means an instrument has no reference back to its
            // connection. Only the Instruments collection on Connection leads from one to the
            // other.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Deleting an instrument removes its list links, so it drops out of every list it was
            // in.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                // Deleting a list removes its link rows but leaves the linked instruments in
                // place, because the cascade runs only from list to link.
                b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentListId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // With the Instrument cascade, deleting a connection removes both its instruments and
            // its lists. The link rows between them are then reached through either path.
            // Connection has no collection of lists, because WithMany() is empty.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                // Deleting the first instrument of a pair removes the map row.
                b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                    .WithMany()
                    .HasForeignKey("FirstInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                // Deleting the second instrument also removes the map row, so a map survives only
                // while both of its instruments exist.
                b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                    .WithMany()
                    .HasForeignKey("SecondInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                // Presets are reached only through the window's WindowPresets collection, because
                // WindowPreset has no navigation back to its window.
                b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                    .WithMany("WindowPresets")
                    .HasForeignKey("WorkspaceWindowId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                // Deleting a workspace removes its windows, and through the preset cascade their
                // presets too. For example, a workspace with 2 windows holding 3 presets each
                // loses 2 window rows and 6 preset rows.
                b.HasOne("Quasania.Model.Model.Workspace")
                    .WithMany("WorkspaceWindows")
                    .HasForeignKey("WorkspaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        }
    }
}
