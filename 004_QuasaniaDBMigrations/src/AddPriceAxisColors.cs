/*
 * Adds three Display-group colour options (ids 30, 31 and 32) to the SystemOptions table and
 * removes them again on rollback. It also keeps a full description of the entity model as it
 * stands afterwards. Up issues one InsertData per row with the primary key given explicitly, and
 * Down deletes the same rows by that key. BuildTargetModel repeats those rows in the SystemOption
 * seed data, so the recorded model and the database agree. EF Core runs Up or Down when the
 * migration is applied or reverted, and reads BuildTargetModel as the model state this migration
 * leaves behind.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// Migration linking the three price-axis colour options to the QuasaniaContext model; the attribute
    /// id must stay unique among this context's migrations, as EF Core orders and tracks applied
    /// migrations by it.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20241122082649_AddPriceAxisColors")]
    public class AddPriceAxisColors : Migration
    {
        /// <summary>
        /// Each insert supplies Id by hand instead of letting the database generate it. The three
        /// rows therefore get the same keys that Down deletes and that the seed data in
        /// BuildTargetModel lists. If a row with id 30, 31 or 32 already exists, the primary key
        /// rejects the insert and the migration stops.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column list must stay in the same order as the values array, because InsertData
            // pairs them by position. ValueBool, ValueDate, ValueDouble and ValueInt map to
            // non-nullable bool, DateTime, double and int properties, so each needs a value; here
            // they get false, the year-1 DateTime (equal to DateTime.MinValue), 0.0 and 0.
            // ValueType is null, as for the other colour rows in the seed data, and the colour
            // name goes into the string Value column.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                schema: "public",
                columns: new[]
                {
                    "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType"
                },
                values: new object[]
                {
                    30,
                    "General",
                    "PriceAxisTextColor",
                    "Display",
                    "Price axis text color",
                    "Black",
                    false,
                    new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                    0.0, 0, null
                });

            // Id 31 follows the same layout, with Gray instead of Black as its Value. Its Code
            // must match the PriceAxisLabelColor entry in the BuildTargetModel seed data so the
            // recorded model stays in step with the table.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                schema: "public",
                columns: new[]
                {
                    "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType"
                },
                values: new object[]
                {
                    31,
                    "General",
                    "PriceAxisLabelColor",
                    "Display",
                    "Price axis label color",
                    "Gray",
                    false,
                    new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                    0.0, 0, null
                });

            // Id 32 completes the set. Any change to these values must be made in three places at
            // once: here, in Down, and in the SystemOption HasData block. Otherwise the database
            // rows and the model recorded for this migration drift apart.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                schema: "public",
                columns: new[]
                {
                    "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType"
                },
                values: new object[]
                {
                    32,
                    "General",
                    "PriceAxisLabelTextColor",
                    "Display",
                    "Price axis label text color",
                    "Black",
                    false,
                    new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                    0.0, 0, null
                });
        }

        /// <summary>
        /// Reverses Up by primary key alone, so the rows are removed even if their Value was edited
        /// after insertion. Other SystemOptions rows are left untouched.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The three deletes do not depend on each other, so their order does not matter; they
            // only need to target the same keys Up used.
            migrationBuilder.DeleteData(
                table: "SystemOptions",
                schema: "public",
                keyColumn: "Id",
                keyValue: 30);

            migrationBuilder.DeleteData(
                table: "SystemOptions",
                schema: "public",
                keyColumn: "Id",
                keyValue: 31);

            migrationBuilder.DeleteData(
                table: "SystemOptions",
                schema: "public",
                keyColumn: "Id",
                keyValue: 32);
        }

        /// <summary>
        /// Describes the full model after this migration, naming entities by string rather than by
        /// CLR type, so it keeps compiling even if model classes are renamed or removed. EF Core
        /// reads it as the model this migration leaves behind, which is why it must include the
        /// three rows Up inserts.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The default schema matches the explicit schema passed to InsertData and DeleteData
            // in Up and Down. The tables declared below and the rows touched there therefore sit
            // in the same schema.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Every entity below has an int Id key marked ValueGeneratedOnAdd, so the database
            // assigns the key when an insert leaves it out. String properties carry no IsRequired,
            // so their columns accept null.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
                b.Property<string>("Code");
                b.Property<int>("DataProviderId");
                b.Property<bool>("IsSystem");
                b.Property<string>("Name");
                b.HasKey("Id");
                // Indexes the foreign key column that the DataProvider relationship, declared
                // further down, relies on.
                b.HasIndex("DataProviderId");
                b.ToTable("Connections");
            });

            // Name/Value string pairs that belong to one Connection through ConnectionId. The
            // Options collection on Connection is wired up in the relationship blocks below.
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

            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
                b.Property<string>("Code");
                b.Property<string>("Name");
                b.HasKey("Id");
                b.ToTable("DataProviders");
                // Seed rows recorded as part of the model. This migration does not insert them; it
                // touches SystemOptions only.
                b.HasData(
                    new { Id = 3, Code = "Bybit", Name = "Bybit" },
                    new { Id = 4, Code = "Binance", Name = "Binance" });
            });

            // Metadata for stored historical series, tied to one DataProvider. DataProvider has no
            // collection pointing back to these rows, because the relationship below uses
            // WithMany() without a navigation name.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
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

            // Each Instrument belongs to one Connection. MinLotSize, Multiplier and Notional are
            // nullable doubles, so a missing value is stored as null rather than 0. ConnectionId
            // is a plain int and must name an existing connection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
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

            // Join entity linking one Instrument to one InstrumentList, with its own Id key. The
            // two indexes back the two foreign keys, so lookups from either side have an index to
            // use.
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

            // Named lists of instruments scoped to one Connection. Membership is held in
            // InstrumentInstrumentLists, not in this table.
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

            // Pairs two instruments through FirstInstrumentId and SecondInstrumentId, both
            // referencing Instruments; each key has its own index.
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

            // Has no foreign keys. Guid, StrategyGuid and StrategyVersion are plain strings, so
            // the database does not check them against any other table.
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

            // Type is stored as an int, and Data holds a string whose format the model does not
            // constrain.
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

            // Setting and ViewOption below share the same shape, a Code string plus a Data string.
            // Neither declares an index on Code.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
                b.Property<string>("Code");
                b.Property<string>("Data");
                b.HasKey("Id");
                b.ToTable("Settings");
            });

            // Unlike the other tables, SystemOption keeps one value column per type: Value as a
            // string, plus ValueBool, ValueDate, ValueDouble and ValueInt. In several seed rows
            // ValueType holds a type name such as bool or int.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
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
                // Seed data for the options table. The ids skip 19 and 26 to 28, and the list ends
                // with 30, 31 and 32, the rows Up inserts; those three must match Up field for
                // field. A new option needs an id not already in this list, for example 33, or the
                // primary key would clash.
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
                    new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0 });
            });

            // Same Code plus Data shape as Setting, stored in its own ViewOptions table.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd();
                b.Property<string>("Code");
                b.Property<string>("Data");
                b.HasKey("Id");
                b.ToTable("ViewOptions");
            });

            // Relationships follow in a second block per entity, after every entity type above has
            // been declared. All of them use cascade delete. For example, removing DataProvider 3
            // deletes its HistoricalMetaDatas and Connections. The Connections then take their
            // ConnectionOptions, Instruments and InstrumentLists, and those take the matching
            // InstrumentInstrumentLists and InstrumentMaps rows.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // The Options collection on Connection is the inverse of this navigation, so a loaded
            // Connection can reach its options directly.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Deleting a provider also removes its historical metadata rows, even though no
            // navigation leads from DataProvider to them.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // HasOne is given no navigation name, so Instrument has no Connection property; only
            // Connection.Instruments links the two sides.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Both foreign keys cascade, so a join row is deleted when either its Instrument or
            // its InstrumentList is deleted.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                // The InstrumentInstrumentLists collection exists on both Instrument and
                // InstrumentList, each pointing at the same join rows.
                b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                    .WithMany("InstrumentInstrumentLists")
                    .HasForeignKey("InstrumentListId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // WithMany() has no collection name, so Connection carries no list of its
            // InstrumentLists, though deleting the connection still removes them.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Two separate relationships point to the same Instruments table, each with its own
            // navigation. Deleting an instrument removes every map row where it appears on either
            // side.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                    .WithMany()
                    .HasForeignKey("FirstInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);

                b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                    .WithMany()
                    .HasForeignKey("SecondInstrumentId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        }
    }
}
