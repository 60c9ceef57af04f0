/*
 * Adds one seed row to the SystemOptions table and records the entity model as it stands after
 * that row exists. Up inserts the option with Id 42 holding the text "en-US", and Down deletes the
 * row with that same Id, so the two methods must keep naming the same key. BuildTargetModel issues
 * no SQL. Using entity names given as strings, it rebuilds every table, column, key, index, seed
 * row and cascading relationship in the model. The Id 42 row appears both in Up and at the end of
 * the SystemOptions seed list, with the same values, so the recorded model and the inserted data
 * agree.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// These attributes bind the migration to the QuasaniaContext model. The timestamp prefix in the
    /// migration id decides where it runs in the ordered migration history, so it has to sort after
    /// the migration it builds on.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250729200735_AddLanguageSystemOption")]
    public class AddLanguageSystemOption : Migration
    {
        /// <summary>
        /// Runs when migrating forward. Id is the primary key of SystemOptions, so running this
        /// against a table that already holds a row with Id 42 fails with a key violation rather
        /// than overwriting that row.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The values array is matched to the columns array by position: Id gets 42, Category
            // "General", Code "Language", Group "Preferences", Name "Language" and Value "en-US".
            // The four typed columns then get false, DateTime.MinValue with unspecified kind, 0.0
            // and 0, and ValueType gets null. Reordering one array without the other would put
            // values in the wrong columns. The typed columns are listed even though this option
            // does not use them, because the model maps them as non-nullable.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                values: new object[] { 42, "General", "Language", "Preferences", "Language", "en-US", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                schema: "public");
        }

        /// <summary>
        /// Runs when reverting this migration. It finds the row by key, not by Code, and removes
        /// only the row whose Id is 42. Any change made to that row's Value since Up ran is
        /// discarded along with the row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Table, key column and schema must stay identical to those used in Up, or Down would
            // target a different row or table than the one Up created.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                keyColumn: "Id",
                keyValue: 42,
                schema: "public");
        }

        /// <summary>
        /// Describes the complete model after this migration and exposes it to EF Core as the
        /// migration's TargetModel. Entity types are named by string rather than by CLR type, so
        /// this description does not depend on the model classes still existing in their present
        /// form.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Tables declared without an explicit schema are placed in "public", the same schema
            // that Up and Down pass explicitly. The ProductVersion annotation records which EF
            // Core version produced this model.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // A Connection belongs to one DataProvider through DataProviderId. The non-unique
            // index on that column backs the cascading foreign key declared in the relationship
            // blocks near the end of this method.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // Every entity's Id is marked ValueGeneratedOnAdd, so rows added normally get
                // database-generated keys. The seed rows and the Up insert bypass this by
                // supplying explicit Ids.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // None of the string properties here has an IsRequired call, so their columns
                // accept null. Value-type properties such as the int and bool that follow are
                // non-nullable and always need a value.
                b.Property<string>("Code");

                b.Property<int>("DataProviderId");

                b.Property<bool>("IsSystem");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("Connections");
            });

            // Each row is a Name/Value pair of strings attached to one Connection by ConnectionId.
            // The index on ConnectionId is not unique, so a connection can hold any number of
            // options, including duplicate Names.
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

            // DataProvider rows are referenced by Connections and HistoricalMetaDatas, and both of
            // those relationships cascade on delete.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.ToTable("DataProviders");

                // The seeded providers use Ids 3 to 10, and no rows are seeded with Id 1 or 2. In
                // every row Code and Name are the same text except for Id 8, where they differ in
                // letter case. Deleting any of these rows would cascade through its Connections
                // and everything beneath them.
                b.HasData(
                    new { Id = 3, Code = "Bybit", Name = "Bybit" },
                    new { Id = 4, Code = "Binance", Name = "Binance" },
                    new { Id = 5, Code = "Cryptocom", Name = "Cryptocom" },
                    new { Id = 6, Code = "Kucoin", Name = "Kucoin" },
                    new { Id = 7, Code = "Gate", Name = "Gate" },
                    new { Id = 8, Code = "Okx", Name = "OKX" },
                    new { Id = 9, Code = "InteractiveBrokers", Name = "InteractiveBrokers" },
                    new { Id = 10, Code = "BitGet", Name = "BitGet" }
                );
            });

            // PeriodStart, PeriodEnd, DataSeriesValue and IsTest are value types and therefore
            // non-nullable, so every metadata row stores all four. The string columns, such as
            // Symbol and DataType, may be null.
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

            // The three double? properties are the only nullable numeric columns in this entity,
            // and every string column here is nullable as well. An instrument row therefore only
            // strictly needs its ConnectionId besides the generated Id.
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

            // Links Instruments to InstrumentLists through its own surrogate Id rather than a
            // composite key. Neither index is unique, so the schema does not stop the same
            // instrument and list pair from appearing twice.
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

            // IsDefault is a plain non-nullable bool with no index or constraint of its own. Each
            // list belongs to a single Connection through ConnectionId.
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

            // Pairs two rows of the same Instruments table, each side with its own index. Nothing
            // here treats the pair (A, B) as equal to (B, A), so the order in which they are
            // stored is kept.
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

            // Guid and StrategyGuid are stored as strings, not as a dedicated identifier type.
            // This table has no foreign key and links to no other table in this model.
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

            // Type is stored as an int and Data as free text. Presets have no relationships, so
            // deleting other rows never removes them.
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

            // Holds Code and Data string pairs. Code has neither an index nor a uniqueness
            // constraint, so several rows may share one Code.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("Settings");
            });

            // Each option keeps one text column, Value, plus four typed columns. The seed rows
            // below fill either Value or ValueBool, depending on the option.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Category");

                b.Property<string>("Code");

                b.Property<string>("Group");

                b.Property<string>("Name");

                b.Property<string>("Value");

                // ValueBool, ValueDate, ValueDouble and ValueInt are non-nullable. That is why
                // every seed row and the Up insert give them values even when the option ignores
                // them.
                b.Property<bool>("ValueBool");

                b.Property<DateTime>("ValueDate");

                b.Property<double>("ValueDouble");

                b.Property<int>("ValueInt");

                // Where ValueType is set in the seed rows it is either "bool" or "int". The
                // bool-typed rows keep their setting in ValueBool and leave Value null: Ids 25 and
                // 29 start true, while Ids 3, 20 and 33 start false. Id 22 is typed "int" but
                // starts with ValueInt 0.
                b.Property<string>("ValueType");

                b.HasKey("Id");

                b.ToTable("SystemOptions");

                // The Ids are not contiguous, because 19 and 26 to 28 are absent. A new option
                // therefore needs an Id that none of these rows use, plus a matching InsertData in
                // its own migration. The HotKeys rows, Ids 34 to 41, use Codes made of segments
                // joined by semicolons and store their key combination as text in Value. The last
                // row, Id 42, repeats what Up inserts. Its ValueType is omitted here, which leaves
                // it null, as in the insert.
                b.HasData(
                    new { Id = 1, Category = "General", Code = "CstPrjPath", Group = "Project", Name = "Custom project path", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 2, Category = "General", Code = "CstPrjDllPath", Group = "Project", Name = "Custom project dll path", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 3, Category = "General", Code = "CompileDebug", Group = "Project", Name = "Compile in debug", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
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
                    new { Id = 20, Category = "Calculation", Code = "CalculateSimulation", Group = "Optimizer", Name = "Calculate simulation", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 21, Category = "General", Code = "EmailHost", Group = "Email", Name = "Email host", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 22, Category = "General", Code = "EmailPort", Group = "Email", Name = "Email port", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "int" },
                    new { Id = 23, Category = "General", Code = "EmailUsername", Group = "Email", Name = "Email username", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 24, Category = "General", Code = "EmailPassword", Group = "Email", Name = "Email password", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 25, Category = "General", Code = "LogInFile", Group = "Preferences", Name = "Log in file", Value = (string)null, ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 29, Category = "General", Code = "ReloadOnRecompile", Group = "Project", Name = "Reload script on recompile", Value = (string)null, ValueBool = true, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 30, Category = "General", Code = "PriceAxisTextColor", Group = "Display", Name = "Price axis text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 31, Category = "General", Code = "PriceAxisLabelColor", Group = "Display", Name = "Price axis label color", Value = "Gray", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", Value = (string)null, ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                    new { Id = 34, Category = "General", Code = "Chart;DrawingTools;Line", Group = "HotKeys", Name = "Line", Value = "Ctrl + F1", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 35, Category = "General", Code = "Chart;DrawingTools;VLine", Group = "HotKeys", Name = "Vertical line", Value = "Ctrl + F2", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 36, Category = "General", Code = "Chart;DrawingTools;HLine", Group = "HotKeys", Name = "Horizontal line", Value = "Ctrl + F3", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 37, Category = "General", Code = "Chart;DrawingTools;Ray", Group = "HotKeys", Name = "Ray", Value = "Ctrl + F4", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 38, Category = "General", Code = "Chart;DrawingTools;Text", Group = "HotKeys", Name = "Text", Value = "Ctrl + F5", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 39, Category = "General", Code = "Chart;DrawingTools;Rectangle", Group = "HotKeys", Name = "Rectangle", Value = "Ctrl + F6", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 40, Category = "General", Code = "Chart;DrawingTools;Ruler", Group = "HotKeys", Name = "Ruler", Value = "Ctrl + F7", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 41, Category = "General", Code = "Chart;DrawingTools;RiskReward", Group = "HotKeys", Name = "RiskReward", Value = "Ctrl + F8", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 },
                    new { Id = 42, Category = "General", Code = "Language", Group = "Preferences", Name = "Language", Value = "en-US", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 }
                );
            });

            // Login and Password are plain string columns with no index or constraint beyond the
            // Id key. RememberMe is a non-nullable bool.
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

            // Has the same shape as Setting: Code and Data strings with no index on Code and no
            // relationships.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("ViewOptions");
            });

            // Each preset belongs to one WorkspaceWindow through WorkspaceWindowId. Type is stored
            // as an int, the same way Preset stores it.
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

            // Date is a non-nullable DateTime, and IsDefault is a plain bool with no constraint of
            // its own.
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

            // X, Y, Width and Height are non-nullable doubles, so every window row stores a full
            // position and size. WorkspaceId ties the window to its Workspace.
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

            // The relationships come in a second block per entity, after every entity type has
            // been defined above. Every one of them uses Cascade. For example, deleting
            // DataProvider 3 deletes its Connections and HistoricalMetaDatas. Each removed
            // Connection then takes its ConnectionOptions, Instruments and InstrumentLists with
            // it. Each removed Instrument or InstrumentList takes its InstrumentInstrumentLists
            // rows, and each removed Instrument also takes every InstrumentMap that names it on
            // either side.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // The name passed to WithMany declares the inverse collection on DataProvider, so
                // this link can be navigated in both directions.
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                // WithMany() without a name gives DataProvider no collection back to these rows.
                // The cascade on delete still applies all the same.
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                // HasOne with only the target type gives Instrument no reference navigation to its
                // Connection. The link lives in the ConnectionId column and in the collection on
                // Connection.
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                // Both foreign keys of the join row cascade, so the row disappears when either its
                // Instrument or its InstrumentList is deleted.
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
                // Connection has no collection of its lists, since WithMany() is unnamed, but
                // deleting a Connection still removes its lists through the cascade.
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                // Both foreign keys point at Instruments and both cascade. Deleting one instrument
                // removes every map in which it is either the first or the second side.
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
                // Deleting a WorkspaceWindow removes all of its presets. The window side holds the
                // only navigation for this link, the WindowPresets collection.
                b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                    .WithMany("WindowPresets")
                    .HasForeignKey("WorkspaceWindowId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                // Deleting a Workspace removes its windows, and that in turn removes their presets
                // through the relationship above.
                b.HasOne("Quasania.Model.Model.Workspace")
                    .WithMany("WorkspaceWindows")
                    .HasForeignKey("WorkspaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        }
    }
}
