/*
 * Renames three seeded rows of the DataProviders table and carries the entity model that holds
 * once that rename has run. Up rewrites the Name column of the rows with Ids 5, 6 and 12, and Down
 * writes the earlier names back to the same rows, so Up followed by Down leaves those names as
 * they were. BuildTargetModel declares the entities with their columns, keys, indexes, seed rows
 * and cascading relations, and the migrations runtime reads it as the schema state after Up. No
 * table or column is created, altered or dropped here; only row data changes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using Quasania.DB.DAL;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to QuasaniaContext, and the Migration attribute
    /// gives its id. Migrations run in order of that id, and the id is the value stored in the
    /// history table.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20251017212852_RenameDataProviders")]
    public class RenameDataProviders : Migration
    {
        /// <summary>
        /// Each UpdateData call becomes one UPDATE on public.DataProviders that sets Name on the
        /// row whose Id equals keyValue, leaving Code and the other columns as they were. Id is the
        /// key, so each call matches at most one row, and the three calls hit different rows, so
        /// their order does not change the result. The names written here are the Name values that
        /// the DataProvider seed list in BuildTargetModel shows for Ids 5, 6 and 12, which keeps
        /// the database rows and the target model in agreement after Up.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema argument places the statement in the same public schema that
            // BuildTargetModel sets as default for its tables, so the row updated here is the one
            // the model describes.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 5, column: "Name", value: "Crypto.com", schema: "public");
            // For Id 6 the old and new names differ only in letter case, so a case-insensitive
            // comparison would see no change, but the UPDATE is still issued and the stored text
            // changes.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 6, column: "Name", value: "KuCoin", schema: "public");
            // Id 12 also changes only in letter case; after Up its Name and its Code differ in
            // case, as its seed entry below shows.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 12, column: "Name", value: "Bitstamp", schema: "public");
        }

        /// <summary>
        /// Reverses Up by writing the earlier names back to the same three Ids, so rolling back
        /// past this migration restores the prior Name values. Only the three Name cells that Up
        /// changed are touched. Each UPDATE matches on Id alone, so if a name was edited by hand
        /// between Up and Down, Down overwrites that edit with the fixed earlier value.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The value here must be exactly the Name that Up replaced for Id 5; if it differs,
            // running Up and then Down leaves Id 5 with a name it never had before Up.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 5, column: "Name", value: "Cryptocom", schema: "public");
            // For Id 6 the restored name equals the row's Code value in the seed list below, so
            // after Down that row's Name and Code match again.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 6, column: "Name", value: "Kucoin", schema: "public");
            // The same holds for Id 12: the restored name matches its Code exactly, including
            // letter case.
            migrationBuilder.UpdateData(table: "DataProviders", keyColumn: "Id",
               keyValue: 12, column: "Name", value: "BitStamp", schema: "public");
        }

        /// <summary>
        /// Describes the model as it stands once Up has run, naming entities and properties by
        /// string rather than through the entity classes, so it does not depend on how those
        /// classes look today. The migrations runtime uses it as this migration's target state, and
        /// data operations such as the UpdateData calls above can take column types from it.
        /// Editing it changes no database by itself; only Up and Down issue SQL.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // None of the tables below names its own schema, so all of them land in public,
            // matching the schema argument in Up and Down. The ProductVersion annotation is
            // metadata on the model and adds nothing to the SQL that Up or Down run.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // A connection belongs to one data provider through DataProviderId; the index on that
            // column backs lookups by provider and the cascade rule declared near the end of this
            // method. Code and Name are strings with no required marking, so EF maps them to
            // nullable columns.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // ValueGeneratedOnAdd lets the database assign Id on insert when the entity
                    // leaves it at its default of 0; seeded rows elsewhere in this model set Id
                    // explicitly instead.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    // DataProviderId is a non-nullable int, so a connection cannot be stored
                    // without a provider; the relation section turns it into a foreign key to
                    // DataProviders.
                    b.Property<int>("DataProviderId");

                    // IsSystem is a bool and therefore a required column; an entity saved without
                    // setting it stores false, the default of bool.
                    b.Property<bool>("IsSystem");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections");
                });

            // Holds name and value option rows for a connection, linked by the required
            // ConnectionId; no unique index covers ConnectionId and Name together, so one
            // connection may hold two options with the same Name.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Name");

                    b.Property<string>("Value");

                    b.HasKey("Id");

                    // This index on the foreign key serves loading a connection's options and the
                    // cascade delete that arrives from Connections.
                    b.HasIndex("ConnectionId");

                    b.ToTable("ConnectionOptions");
                });

            // DataProviders is the lookup table that Up and Down edit. Its rows come from the
            // HasData list below, so Ids 5, 6 and 12 passed to UpdateData are seeded rows.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    // This table name, together with the default schema, is what locates the rows
                    // that Up and Down rename.
                    b.ToTable("DataProviders");

                    // Seeded Ids run from 3 to 12 without gaps, and the three renamed rows already
                    // carry the names Up writes, so this list reflects the state after Up. For
                    // each of Ids 5, 6 and 12, Code equals the name Down writes back: after Down,
                    // Name and Code of those rows match, and after Up they differ. Neither Up nor
                    // Down touches Code, so a lookup by Code finds the same rows before and after
                    // this migration.
                    b.HasData(
                        new
                        {
                            Id = 3,
                            Code = "Bybit",
                            Name = "Bybit"
                        },
                        new
                        {
                            Id = 4,
                            Code = "Binance",
                            Name = "Binance"
                        },
                        new
                        {
                            Id = 5,
                            Code = "Cryptocom",
                            Name = "Crypto.com"
                        },
                        new
                        {
                            Id = 6,
                            Code = "Kucoin",
                            Name = "KuCoin"
                        },
                        new
                        {
                            Id = 7,
                            Code = "Gate",
                            Name = "Gate"
                        },
                        new
                        {
                            Id = 8,
                            Code = "Okx",
                            Name = "OKX"
                        },
                        new
                        {
                            Id = 9,
                            Code = "InteractiveBrokers",
                            Name = "InteractiveBrokers"
                        },
                        new
                        {
                            Id = 10,
                            Code = "BitGet",
                            Name = "BitGet"
                        },
                        new
                        {
                            Id = 11,
                            Code = "Htx",
                            Name = "HTX"
                        },
                        new
                        {
                            Id = 12,
                            Code = "BitStamp",
                            Name = "Bitstamp"
                        });
                });

            // Each row names one provider, a symbol, string type fields, an integer
            // DataSeriesValue paired with the string DataSeriesType, a test flag and a start and
            // end time. The provider link is one-way: this entity has a DataProvider navigation,
            // but DataProvider exposes no collection of these rows.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // Required foreign key to DataProviders; deleting a provider deletes each row
                    // that points at it.
                    b.Property<int>("DataProviderId");

                    b.Property<string>("DataSeriesType");

                    b.Property<int>("DataSeriesValue");

                    b.Property<string>("DataType");

                    b.Property<string>("InstrumentType");

                    b.Property<bool>("IsTest");

                    // PeriodEnd and PeriodStart are non-nullable DateTime columns, so each row
                    // must carry both bounds.
                    b.Property<DateTime>("PeriodEnd");

                    b.Property<DateTime>("PeriodStart");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas");
                });

            // Instruments belong to a connection through ConnectionId, but the relation is
            // declared with no navigation on Instrument, only the Instruments collection on
            // Connection. Its string columns are nullable, as nothing marks them required.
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

                    // MinLotSize, Multiplier and Notional are double? and map to nullable columns,
                    // so a missing value is stored as null, distinct from 0.0; they are the only
                    // nullable numeric columns of this entity.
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

                    // The index on the connection key backs loading a connection's instruments and
                    // the cascade that arrives from Connections.
                    b.HasIndex("ConnectionId");

                    b.ToTable("Instruments");
                });

            // A link table between instruments and instrument lists with its own surrogate Id
            // instead of a composite key. Since no unique index covers the pair, the same
            // instrument can be linked to the same list more than once; each side has its own
            // plain index.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // Both foreign keys are required ints, so a link row always points at one
                    // instrument and one list.
                    b.Property<int>("InstrumentId");

                    b.Property<int>("InstrumentListId");

                    b.HasKey("Id");

                    b.HasIndex("InstrumentId");

                    b.HasIndex("InstrumentListId");

                    b.ToTable("InstrumentInstrumentLists");
                });

            // A list belongs to a connection through the required ConnectionId; it has a
            // Connection navigation, but Connection holds no collection of lists.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ConnectionId");

                    // IsDefault is a required flag; no index or constraint here limits how many
                    // lists of one connection set it.
                    b.Property<bool>("IsDefault");

                    b.Property<string>("Name");

                    b.Property<string>("Type");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("InstrumentLists");
                });

            // Pairs two instruments, both stored in Instruments, through FirstInstrumentId and
            // SecondInstrumentId; each column has its own index and its own cascade rule in the
            // relation section.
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

            // Has no foreign keys, so no cascade in this model reaches optimizer results. Guid and
            // StrategyGuid are string columns, not a GUID type, and DateCreated is required.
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

            // Preset and WindowPreset share Data, Guid and an int Type, but Preset stands alone
            // while each WindowPreset hangs off a workspace window.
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

            // Setting and ViewOption have the same shape, a Code string and a Data string, and no
            // relation to other tables; nothing here makes Code unique.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Stores one option per row with a free-text Value and four typed columns. The typed
            // columns are non-nullable, which is why every seed row below sets ValueBool,
            // ValueDate, ValueDouble and ValueInt even where unused. Rows with ValueType bool keep
            // their setting in ValueBool, while the Display rows leave ValueType null and keep
            // their setting as text in Value, for example a color name, or 1 for a width.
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

                    // ValueDate is a non-nullable DateTime; seed rows fill it with DateTime(1, 1,
                    // 1), which equals DateTime.MinValue and default(DateTime).
                    b.Property<DateTime>("ValueDate");

                    b.Property<double>("ValueDouble");

                    b.Property<int>("ValueInt");

                    b.Property<string>("ValueType");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions");

                    // Seeded Ids are not contiguous: 19 and 26 to 28 are missing, so a new seed
                    // row needs an Id checked against this list rather than the count of rows. A
                    // string column left out of an entry, such as Value or ValueType, is seeded as
                    // null. The HotKeys rows, Ids 34 to 41, use a Code of three
                    // semicolon-separated parts ending in the tool name, and hold the key
                    // combination as text in Value, from Ctrl + F1 to Ctrl + F8 in Id order.
                    b.HasData(
                        new
                        {
                            Id = 1,
                            Category = "General",
                            Code = "CstPrjPath",
                            Group = "Project",
                            Name = "Custom project path",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 2,
                            Category = "General",
                            Code = "CstPrjDllPath",
                            Group = "Project",
                            Name = "Custom project dll path",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 3,
                            Category = "General",
                            Code = "CompileDebug",
                            Group = "Project",
                            Name = "Compile in debug",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "bool"
                        },
                        new
                        {
                            Id = 4,
                            Category = "General",
                            Code = "TradeBuyColor",
                            Group = "Display",
                            Name = "Trade buy color",
                            Value = "Blue",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 5,
                            Category = "General",
                            Code = "TradeSellColor",
                            Group = "Display",
                            Name = "Trade sell color",
                            Value = "Magenta",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 6,
                            Category = "General",
                            Code = "DownBarColor",
                            Group = "Display",
                            Name = "Color for down bars",
                            Value = "Red",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 7,
                            Category = "General",
                            Code = "UpBarColor",
                            Group = "Display",
                            Name = "Color for up bars",
                            Value = "LimeGreen",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 8,
                            Category = "General",
                            Code = "CandleOutlineColor",
                            Group = "Display",
                            Name = "Candle body outline color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 9,
                            Category = "General",
                            Code = "CandleWickColor",
                            Group = "Display",
                            Name = "Candle wick color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 10,
                            Category = "General",
                            Code = "ChartBackgroundColor",
                            Group = "Display",
                            Name = "Chart background color",
                            Value = "White",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 11,
                            Category = "General",
                            Code = "ChartVGridColor",
                            Group = "Display",
                            Name = "Chart vertical grid color",
                            Value = "LightGray",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 12,
                            Category = "General",
                            Code = "ChartHGridColor",
                            Group = "Display",
                            Name = "Chart horizontal grid color",
                            Value = "LightGray",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 13,
                            Category = "General",
                            Code = "AxisColor",
                            Group = "Display",
                            Name = "Chart axis color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 14,
                            Category = "General",
                            Code = "IndicatorSeparatorColor",
                            Group = "Display",
                            Name = "Indicator separator color",
                            Value = "LightGray",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 15,
                            Category = "General",
                            Code = "IndicatorSeparatorWidth",
                            Group = "Display",
                            Name = "Indicator separator width",
                            Value = "1",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 16,
                            Category = "General",
                            Code = "PlotExecutions",
                            Group = "Display",
                            Name = "Plot executions",
                            Value = "1",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 17,
                            Category = "General",
                            Code = "MarkerTextColor",
                            Group = "Display",
                            Name = "Marker text color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 18,
                            Category = "General",
                            Code = "TimeZone",
                            Group = "Preferences",
                            Name = "Time zone",
                            Value = "",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 20,
                            Category = "Calculation",
                            Code = "CalculateSimulation",
                            Group = "Optimizer",
                            Name = "Calculate simulation",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "bool"
                        },
                        new
                        {
                            Id = 21,
                            Category = "General",
                            Code = "EmailHost",
                            Group = "Email",
                            Name = "Email host",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 22,
                            Category = "General",
                            Code = "EmailPort",
                            Group = "Email",
                            Name = "Email port",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "int"
                        },
                        new
                        {
                            Id = 23,
                            Category = "General",
                            Code = "EmailUsername",
                            Group = "Email",
                            Name = "Email username",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 24,
                            Category = "General",
                            Code = "EmailPassword",
                            Group = "Email",
                            Name = "Email password",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 25,
                            Category = "General",
                            Code = "LogInFile",
                            Group = "Preferences",
                            Name = "Log in file",
                            ValueBool = true,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "bool"
                        },
                        new
                        {
                            Id = 29,
                            Category = "General",
                            Code = "ReloadOnRecompile",
                            Group = "Project",
                            Name = "Reload script on recompile",
                            ValueBool = true,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "bool"
                        },
                        new
                        {
                            Id = 30,
                            Category = "General",
                            Code = "ChartAxisTextColor",
                            Group = "Display",
                            Name = "Chart axis text color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 31,
                            Category = "General",
                            Code = "PriceAxisLabelColor",
                            Group = "Display",
                            Name = "Price axis label color",
                            Value = "Gray",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 32,
                            Category = "General",
                            Code = "PriceAxisLabelTextColor",
                            Group = "Display",
                            Name = "Price axis label text color",
                            Value = "Black",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 33,
                            Category = "General",
                            Code = "EnableTestNet",
                            Group = "Connections",
                            Name = "Enable TestNet",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0,
                            ValueType = "bool"
                        },
                        new
                        {
                            Id = 34,
                            Category = "General",
                            Code = "Chart;DrawingTools;Line",
                            Group = "HotKeys",
                            Name = "Line",
                            Value = "Ctrl + F1",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 35,
                            Category = "General",
                            Code = "Chart;DrawingTools;VLine",
                            Group = "HotKeys",
                            Name = "Vertical line",
                            Value = "Ctrl + F2",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 36,
                            Category = "General",
                            Code = "Chart;DrawingTools;HLine",
                            Group = "HotKeys",
                            Name = "Horizontal line",
                            Value = "Ctrl + F3",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 37,
                            Category = "General",
                            Code = "Chart;DrawingTools;Ray",
                            Group = "HotKeys",
                            Name = "Ray",
                            Value = "Ctrl + F4",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 38,
                            Category = "General",
                            Code = "Chart;DrawingTools;Text",
                            Group = "HotKeys",
                            Name = "Text",
                            Value = "Ctrl + F5",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 39,
                            Category = "General",
                            Code = "Chart;DrawingTools;Rectangle",
                            Group = "HotKeys",
                            Name = "Rectangle",
                            Value = "Ctrl + F6",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 40,
                            Category = "General",
                            Code = "Chart;DrawingTools;Ruler",
                            Group = "HotKeys",
                            Name = "Ruler",
                            Value = "Ctrl + F7",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 41,
                            Category = "General",
                            Code = "Chart;DrawingTools;RiskReward",
                            Group = "HotKeys",
                            Name = "RiskReward",
                            Value = "Ctrl + F8",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 42,
                            Category = "General",
                            Code = "Language",
                            Group = "Preferences",
                            Name = "Language",
                            Value = "en-US",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 43,
                            Category = "General",
                            Code = "ShowChartTrader",
                            Group = "Preferences",
                            Name = "Show ChartTrader",
                            ValueBool = true,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 44,
                            Category = "General",
                            Code = "ChartZoomScroll",
                            Group = "Preferences",
                            Name = "Chart Zoom Scroll",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        });
                });

            // Login and Password are string columns, and IsFirstLogin and RememberMe are required
            // flags; no other table in this model references Users.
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

            // ViewOptions rows live in their own table, so a Code here and the same Code in
            // Settings are unrelated rows.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions");
                });

            // Belongs to a workspace window through the required WorkspaceWindowId; the relation
            // gives WindowPreset no navigation, only the WindowPresets collection on
            // WorkspaceWindow.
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

            // A workspace is the root of the chain Workspace, WorkspaceWindow, WindowPreset and
            // has no foreign key of its own. Date is required, and IsDefault is a plain flag with
            // no uniqueness rule.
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

            // Holds a window's position and size as required doubles X, Y, Width and Height, plus
            // an int Type, under the workspace given by WorkspaceId.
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

            // Calling Entity again with the same name adds relations to the configuration declared
            // above instead of creating a second entity. Every relation in this section cascades
            // on delete, so removals flow down each chain: deleting a data provider deletes its
            // connections and historical metadata, and each deleted connection takes its options,
            // instruments and instrument lists with it.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // WithMany names the Connections collection on DataProvider, so it and the
                    // DataProvider navigation on Connection form one relationship rather than two.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    // Pairs the Connection navigation with the Options collection; deleting a
                    // connection deletes its options.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    // WithMany with no argument leaves DataProvider without a collection of
                    // metadata rows; the foreign key and cascade still hold, so deleting a
                    // provider removes its metadata in the database.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    // HasOne with only a type name gives Instrument no navigation back to its
                    // connection; instruments are reached from Connection.Instruments.
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    // Deleting an instrument removes its link rows here, and deleting a list
                    // removes them through the next rule, so no link row is left pointing at a
                    // deleted instrument or list.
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
                    // When a connection is deleted, its instruments and its lists are removed by
                    // two separate cascades, and a link row between them is reachable from both.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    // Both map columns point at Instruments and both cascade, so a map with
                    // FirstInstrumentId 7 and SecondInstrumentId 9 is removed whether instrument 7
                    // or instrument 9 is deleted.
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
                    // WindowPreset has no navigation to its window; presets are reached through
                    // the WindowPresets collection, and deleting a window deletes its presets.
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    // Deleting a workspace removes its windows, and through the rule above their
                    // presets, in one cascade chain.
                    b.HasOne("Quasania.Model.Model.Workspace")
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
