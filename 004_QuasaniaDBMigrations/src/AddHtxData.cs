/*
 * Adds one market data provider row to the DataProviders table in the public schema and removes it
 * again on rollback, as an Entity Framework Core migration bound to QuasaniaContext. Up inserts
 * the row with an explicit Id of 11, and Down deletes by that same key, so the two stay symmetric
 * only while both use the same Id. BuildTargetModel does not touch the database. It records the
 * whole entity model as it stands once this step is applied, including every seed row, for EF
 * Core's migration tooling to read. The DataProviders seed list there ends with the same Id 11 row
 * that Up inserts, and the two must agree.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250806080600_AddHtxData")]
    public class AddHtxData : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Writes the row with an explicit Id instead of letting the database generate one. The
            // key then matches the Id 11 entry in the seed list in BuildTargetModel and the key
            // that Down deletes by. Columns and values pair by position: Id takes 11, Code takes
            // the mixed-case code string, and Name takes the upper-case display label. If a row
            // with Id 11 already exists, the insert fails on the primary key.
            migrationBuilder.InsertData(
                table: "DataProviders",
                columns: new[] { "Id", "Code", "Name" },
                values: new object[] { 11, "Htx", "HTX", },
                schema: "public");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes the provider row by primary key alone, without checking Code or Name, so
            // whatever row holds Id 11 at rollback time is deleted. The model below declares
            // cascade deletes from DataProviders to Connections and to HistoricalMetaDatas. Where
            // the database foreign keys carry those rules, rows pointing at provider 11 go too.
            // From Connections, the cascade reaches ConnectionOptions, Instruments and
            // InstrumentLists, and from those the link and map rows.
            migrationBuilder.DeleteData(
                table: "DataProviders",
                keyColumn: "Id",
                keyValue: 11,
                schema: "public");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Tables declared without a schema fall into public, the same schema that Up and Down
            // pass explicitly. The ProductVersion annotation records the tooling that produced
            // this model and has no effect on the database schema.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Entities are named by string rather than by CLR type, so this recorded model stays
            // fixed even if the entity classes change later. Each block lists columns, key,
            // indexes and table name first. Relationships are added in a second pass near the end,
            // after every entity has been declared.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // Id is the key. With ValueGeneratedOnAdd, the database supplies it on insert
                // unless a value is given, as the seed rows in this model do. The same Id pattern
                // repeats for every entity declared here.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // String properties carry no IsRequired, so these columns accept null. Value-typed
                // properties such as the int and bool below do not.
                b.Property<string>("Code");

                // Non-nullable foreign key to DataProviders, so every connection must name a
                // provider. The relationship itself, with cascade delete, is declared in the
                // second pass further down.
                b.Property<int>("DataProviderId");

                // Non-nullable flag; an entity saved without setting it stores false, the CLR
                // default.
                b.Property<bool>("IsSystem");

                b.Property<string>("Name");

                // The key covers Id only. No unique index covers Code or Name, so the schema alone
                // does not stop two connections from sharing a code.
                b.HasKey("Id");

                // Plain, non-unique index on the foreign key, so finding a provider's connections,
                // or cascading a provider delete, need not scan the table.
                b.HasIndex("DataProviderId");

                b.ToTable("Connections");
            });

            // Name and Value string pairs attached to a connection. Each row belongs to exactly
            // one connection through ConnectionId, and deleting the connection removes its options
            // by cascade.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // Non-nullable, so every option points at a connection. The relationship below
                // exposes these rows on Connection as its Options collection.
                b.Property<int>("ConnectionId");

                b.Property<string>("Name");

                b.Property<string>("Value");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("ConnectionOptions");
            });

            // Lookup table of data providers, with seed rows fixed by explicit Id. EF Core
            // compares HasData between models by primary key. A new Id becomes an insert, a
            // changed column value becomes an update, and a removed Id becomes a delete in the
            // next generated migration.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                // Code holds a short identifier and Name a display label. For Ids 8 and 11 the two
                // differ only in letter case, so any lookup that must tell them apart should use
                // one column consistently.
                b.Property<string>("Code");

                b.Property<string>("Name");

                b.HasKey("Id");

                b.ToTable("DataProviders");

                // The list ends with Id 11, the row that Up inserts. Editing or removing that
                // entry here without a matching migration makes the recorded model disagree with
                // the database. For example, a later model that drops the Id 11 entry would be
                // diffed against this one into a DeleteData for key 11.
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
                        Name = "Cryptocom"
                    },
                    new
                    {
                        Id = 6,
                        Code = "Kucoin",
                        Name = "Kucoin"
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
                    });
            });

            // Records a stored block of historical data as columns for provider, symbol,
            // instrument and data types, a series type and value, a test flag and a start and end
            // time. It links only to DataProviders, not to Instruments or Connections, so the
            // symbol here is free text.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("DataProviderId");

                b.Property<string>("DataSeriesType");

                // Int paired with the string DataSeriesType. The same pair of columns appears on
                // OptimizerResult.
                b.Property<int>("DataSeriesValue");

                b.Property<string>("DataType");

                b.Property<string>("InstrumentType");

                b.Property<bool>("IsTest");

                // Both period bounds are non-nullable DateTime columns. Nothing in the model
                // requires PeriodStart to come before PeriodEnd.
                b.Property<DateTime>("PeriodEnd");

                b.Property<DateTime>("PeriodStart");

                b.Property<string>("Symbol");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("HistoricalMetaDatas");
            });

            // Instruments hang off a connection rather than directly off a provider, so the
            // provider is reached through Connection.DataProviderId. Deleting either the
            // connection or, by cascade, its provider removes the instrument together with its
            // list links and map rows.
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

                // MinLotSize, Multiplier and Notional are double? and so nullable, unlike the
                // doubles on WorkspaceWindow and SystemOption. A value the source does not give is
                // stored as null, not 0.
                b.Property<double?>("MinLotSize");

                b.Property<double?>("Multiplier");

                b.Property<double?>("Notional");

                b.Property<string>("PriceIncrements");

                // PriceIncrements, ProviderData and TradingHours are plain string columns. Any
                // structure inside them is opaque to the database and must be parsed by whatever
                // reads them.
                b.Property<string>("ProviderData");

                b.Property<string>("Quote");

                b.Property<string>("Symbol");

                b.Property<string>("TradingHours");

                b.Property<string>("Type");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("Instruments");
            });

            // Join table between Instruments and InstrumentLists. Its key is a surrogate Id rather
            // than a composite of the two foreign keys. Both indexes below are plain, not unique,
            // so the schema alone does not prevent the same instrument from being linked to one
            // list twice.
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

            // A named list of instruments tied to one connection. Membership is held in
            // InstrumentInstrumentLists, not in any column here.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<int>("ConnectionId");

                // Plain bool. No constraint limits how many lists of a connection may have it set.
                b.Property<bool>("IsDefault");

                b.Property<string>("Name");

                b.Property<string>("Type");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("InstrumentLists");
            });

            // Pairs two instruments through FirstInstrumentId and SecondInstrumentId, and both
            // foreign keys point at Instruments. Both relationships cascade, so deleting an
            // instrument removes every map row that names it in either position. For example,
            // deleting instrument 5 removes a row with First 5 and Second 9, and also a row with
            // First 9 and Second 5.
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

            // Stands alone with no foreign keys. Symbol, Guid and StrategyGuid are stored as
            // strings and are not tied to Instruments or any other table, so deleting those rows
            // elsewhere leaves results in place.
            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("DataSeriesType");

                b.Property<int>("DataSeriesValue");

                // Non-nullable DateTime, so every result row carries a creation time.
                b.Property<DateTime>("DateCreated");

                b.Property<string>("Guid");

                b.Property<string>("Name");

                b.Property<string>("StrategyGuid");

                b.Property<string>("StrategyVersion");

                b.Property<string>("Symbol");

                b.HasKey("Id");

                b.ToTable("OptimizerResults");
            });

            // Holds a payload in the Data string and a numeric Type. Guid is a string column with
            // no unique index.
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

            // Code plus a Data string, keyed only by Id. ViewOptions further down has the same
            // shape in its own table.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("Settings");
            });

            // Key-value options with one text column, Value, and four typed columns. The typed
            // columns are non-nullable, so every row fills all four even when only one or none of
            // them is meaningful. The seed rows mostly hold false, 0, 0.0 and DateTime.MinValue
            // there.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Category");

                b.Property<string>("Code");

                // Category, Group and Code together place an option. For example, Id 4 sits in
                // category General, group Display, with code TradeBuyColor.
                b.Property<string>("Group");

                b.Property<string>("Name");

                b.Property<string>("Value");

                b.Property<bool>("ValueBool");

                // Non-nullable DateTime. Every seed row stores DateTime.MinValue here as a filler
                // value.
                b.Property<DateTime>("ValueDate");

                b.Property<double>("ValueDouble");

                b.Property<int>("ValueInt");

                // Set on some seed rows to bool or int and left unset on the rest, many of which
                // hold a Value string instead. For example, Id 25 has ValueType bool with
                // ValueBool true, Id 22 has ValueType int with ValueInt 0, and Id 4 has no
                // ValueType and a Value of Blue.
                b.Property<string>("ValueType");

                b.HasKey("Id");

                b.ToTable("SystemOptions");

                // Seed rows are matched to the database by explicit Id alone, so reusing an Id for
                // a different option would be diffed as an update of the existing row, not as an
                // insert. The hotkey rows, Ids 34 to 41, use semicolon-separated codes such as
                // Chart;DrawingTools;Line, with key combinations held in Value.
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
                        Code = "TextColor",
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
                        Code = "PriceAxisTextColor",
                        Group = "Display",
                        Name = "Price axis text color",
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
                    });
            });

            // Login, Password and RememberMe are plain columns with only Id as key. No unique
            // index covers Login.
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

            // Same Code and Data shape as Settings, kept in a separate table.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Code");

                b.Property<string>("Data");

                b.HasKey("Id");

                b.ToTable("ViewOptions");
            });

            // Presets attached to one workspace window, with Type stored as an int and Data and
            // Guid as strings.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<string>("Data");

                b.Property<string>("Guid");

                b.Property<int>("Type");

                // Non-nullable link to WorkspaceWindows. The cascade declared below removes these
                // presets together with their window.
                b.Property<int>("WorkspaceWindowId");

                b.HasKey("Id");

                b.HasIndex("WorkspaceWindowId");

                b.ToTable("WindowPresets");
            });

            // Top of the layout chain. Workspace owns WorkspaceWindows, which own WindowPresets,
            // and both links cascade. Deleting a workspace therefore clears its windows and then
            // their presets.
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

            // X, Y, Width and Height are non-nullable doubles, so every window row carries a full
            // position and size, with 0 where none was set.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<double>("Height");

                b.Property<string>("Name");

                b.Property<int>("Type");

                b.Property<double>("Width");

                // Non-nullable link to the owning workspace. It has no navigation on this side,
                // and the relationship below exposes these rows only as
                // Workspace.WorkspaceWindows.
                b.Property<int>("WorkspaceId");

                b.Property<double>("X");

                b.Property<double>("Y");

                b.HasKey("Id");

                b.HasIndex("WorkspaceId");

                b.ToTable("WorkspaceWindows");
            });

            // Second pass: each block names the dependent entity again and adds HasOne, WithMany
            // and the foreign key. Here Connection gets a DataProvider navigation and DataProvider
            // a Connections collection, and deleting a provider deletes its connections.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                // Option rows appear on Connection as Options and are deleted along with it.
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                // WithMany takes no argument because DataProvider has no collection of these rows.
                // Deleting a provider still cascades to them.
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                // HasOne without a navigation name means Instrument exposes no Connection property
                // in this model. Only Connection.Instruments reaches these rows.
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                // Both sides of the join cascade, so a link row goes when either its instrument or
                // its list is deleted.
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
                // InstrumentList has a Connection navigation, but Connection has no collection of
                // lists, so WithMany takes no argument.
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                // Two separate relationships to the same Instruments table, told apart by
                // navigation name and foreign key column. Neither side has an inverse collection
                // on Instrument.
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
                // No navigation on the WindowPreset side. A window reaches its presets through its
                // WindowPresets collection.
                b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                    .WithMany("WindowPresets")
                    .HasForeignKey("WorkspaceWindowId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                // Closes the chain described on Workspace: a deleted workspace takes its windows,
                // and each window its presets, through the cascade here and the one above.
                b.HasOne("Quasania.Model.Model.Workspace")
                    .WithMany("WorkspaceWindows")
                    .HasForeignKey("WorkspaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
#pragma warning restore 612, 618
        }
    }
}
