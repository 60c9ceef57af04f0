/*
 * Adds one row to the DataProviders table in the "public" schema, and removes it again on
 * rollback, as an EF Core migration bound to QuasaniaContext. Up inserts the row with an explicit
 * Id of 10, and Down deletes by that same key, so the two values must stay equal. BuildTargetModel
 * describes the whole entity model as it stands after this migration: each table's columns, keys
 * and indexes, the seed rows of DataProviders and SystemOptions, and the cascade-delete
 * relationships between tables. Entities are first declared with their properties, then revisited
 * by name in a second pass that attaches only their relationships.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using Quasania.DB.DAL;
using Quasania.Model.Model;

namespace Quasania.DB.Migrations
{
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250720090241_AddBitGateData")]
    public partial class AddBitGateData : Migration
    {
        /// <summary>
        /// Runs when the database migrates forward past this migration. It inserts a single
        /// provider row with Id 10 whose Code and Name are the same string. The key is passed
        /// explicitly rather than left to ValueGeneratedOnAdd, so if a row with Id 10 already
        /// exists, the insert fails on the primary key.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column array and the value array are matched by position: "Id" takes 10, and
            // "Code" and "Name" take the two strings. A column added to the first array needs a
            // value at the same index in the second. The last argument places the table in the
            // "public" schema, the same default schema BuildTargetModel declares.
            migrationBuilder.InsertData("DataProviders",
                new string[] { "Id", "Code", "Name" },
                new object[] { 10, "BitGet", "BitGet" },
                "public");
        }

        /// <summary>
        /// Undoes Up when the database is rolled back past this migration. It deletes by key alone,
        /// so whatever row holds Id 10 at that moment is removed, even if its Code or Name changed
        /// after Up ran.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Under the cascade rules declared in BuildTargetModel, removing this provider also
            // removes every Connection and HistoricalMetaData row whose DataProviderId is 10. From
            // each such connection, the delete carries on to its options, instruments and
            // instrument lists.
            migrationBuilder.DeleteData("DataProviders", "Id", 10, "public");
        }

        /// <summary>
        /// Describes the complete model once this migration has been applied, which EF Core exposes
        /// as the migration's TargetModel. Nothing here sends SQL. It only registers entities by
        /// their full type name, together with their columns, keys, indexes, seed rows and
        /// relationships, on the given ModelBuilder.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Tables that name no schema fall into "public", the schema that Up and Down pass
            // explicitly. The ProductVersion annotation only records the tooling version string
            // and does not change any table.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // A connection belongs to exactly one data provider through DataProviderId. Because
            // that property is a plain int, the column cannot hold null, so every connection must
            // point at a provider row.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // ValueGeneratedOnAdd lets the database produce the key on insert; every
                    // entity's Id is set up this way. The seed rows further down still supply
                    // their Ids explicitly, which is how the model differ matches them between
                    // models.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<int>("DataProviderId");

                    // IsSystem is a non-nullable bool, so every connection row stores true or
                    // false and never null.
                    b.Property<bool>("IsSystem");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    // An index on the foreign-key column keeps the lookup of a provider's
                    // connections, and the cascade delete from a provider, from scanning the whole
                    // table.
                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections");
                });

            // Holds name/value pairs attached to one connection through ConnectionId. Both Name
            // and Value are nullable strings, and no unique index stops the same name from
            // appearing twice for one connection.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Name");

                    b.Property<string>("Value");

                    b.HasKey("Id");

                    // Indexes ConnectionId, the column used to load a connection's Options
                    // collection and to cascade its deletes.
                    b.HasIndex("ConnectionId");

                    b.ToTable("ConnectionOptions");
                });

            // Lists the data providers that connections and historical metadata refer to. Only Id,
            // Code and Name are stored, and neither Code nor Name carries a unique index.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    // Table name "DataProviders", the same name that Up and Down address directly.
                    b.ToTable("DataProviders");

                    // Declares seven seed rows with Ids 3 through 9. The model differ matches seed
                    // rows by Id, so editing a row's Code or Name here becomes an update in a
                    // later migration, and removing a row becomes a delete. The row Up inserts
                    // with Id 10 is not in this list, so the differ does not track it as seed
                    // data. Code and Name are separate columns and need not match; in the Id 8 row
                    // they differ in letter case.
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
                            Code = "BitGet",
                            Name = "BitGet"
                        });
                });

            // Records one stored series per row: its provider, a series type string paired with an
            // int value, a data type, an instrument type, a symbol and a time span. It refers to
            // the provider by DataProviderId only; the provider has no collection of these rows.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DataProviderId");

                    b.Property<string>("DataSeriesType");

                    // DataSeriesValue is a non-nullable int stored beside the DataSeriesType
                    // string. The pair is kept in two columns rather than combined into one value.
                    b.Property<int>("DataSeriesValue");

                    b.Property<string>("DataType");

                    b.Property<string>("InstrumentType");

                    // IsTest is a non-nullable bool, so each row is explicitly marked as test or
                    // not.
                    b.Property<bool>("IsTest");

                    // PeriodEnd and PeriodStart are non-nullable DateTime columns. Every row must
                    // give both bounds, and nothing in the model checks that the start comes
                    // before the end.
                    b.Property<DateTime>("PeriodEnd");

                    b.Property<DateTime>("PeriodStart");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas");
                });

            // Stores one tradable instrument of a connection. Strings such as Symbol, Base, Quote,
            // PriceIncrements, TradingHours and ProviderData are nullable. ConnectionId is a
            // non-null int, so each instrument belongs to exactly one connection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Base");

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Description");

                    b.Property<string>("DpId");

                    // MinLotSize, Multiplier and Notional are nullable doubles. An unknown value
                    // is stored as null, which stays distinct from a real 0.
                    b.Property<double?>("MinLotSize");

                    b.Property<double?>("Multiplier");

                    b.Property<double?>("Notional");

                    b.Property<string>("PriceIncrements");

                    // ProviderData is a plain string column, so any structured data placed in it
                    // is opaque to the database.
                    b.Property<string>("ProviderData");

                    b.Property<string>("Quote");

                    b.Property<string>("Symbol");

                    b.Property<string>("TradingHours");

                    b.Property<string>("Type");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("Instruments");
                });

            // A link table joining instruments to instrument lists, with its own surrogate Id
            // rather than a composite key. Neither of its two indexes is unique, so the model
            // alone does not stop the same instrument-and-list pair from being stored twice.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("InstrumentId");

                    b.Property<int>("InstrumentListId");

                    b.HasKey("Id");

                    // Indexes each side of the link separately, so lookups from an instrument and
                    // from a list both avoid a table scan.
                    b.HasIndex("InstrumentId");

                    b.HasIndex("InstrumentListId");

                    b.ToTable("InstrumentInstrumentLists");
                });

            // A named list of instruments owned by one connection. IsDefault is a plain bool with
            // no constraint in the model, so nothing here limits a connection to a single default
            // list.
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

            // Pairs two instruments through FirstInstrumentId and SecondInstrumentId, which both
            // point into Instruments. The model does not stop both columns from naming the same
            // instrument, or the same pair from appearing twice.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("FirstInstrumentId");

                    b.Property<int>("SecondInstrumentId");

                    b.HasKey("Id");

                    // One index per foreign key, because a map can be found, or cascade-deleted,
                    // from either instrument.
                    b.HasIndex("FirstInstrumentId");

                    b.HasIndex("SecondInstrumentId");

                    b.ToTable("InstrumentMaps");
                });

            // A standalone table with no foreign keys. Its rows survive the deletion of any
            // connection, provider or instrument, and are matched to strategies only through the
            // string columns StrategyGuid and StrategyVersion.
            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DataSeriesType");

                    b.Property<int>("DataSeriesValue");

                    // DateCreated is a non-nullable DateTime, so every result row carries a
                    // creation time.
                    b.Property<DateTime>("DateCreated");

                    // Guid and StrategyGuid are stored as strings, so the database does not check
                    // that they hold well-formed GUIDs.
                    b.Property<string>("Guid");

                    b.Property<string>("Name");

                    b.Property<string>("StrategyGuid");

                    b.Property<string>("StrategyVersion");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.ToTable("OptimizerResults");
                });

            // A standalone preset: an int Type, a string Guid, a Name and a Data payload. It has
            // no relationship to WindowPreset, which has its own table.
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

            // A key/data pair table. Code is not indexed or unique, so looking up a setting by
            // Code scans the table, and duplicate codes are possible.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Each system option carries a text Value plus one typed column each for bool, date,
            // double and int. ValueType names the kind for some rows; Category and Group sort
            // options for display, and Code identifies the option.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Category");

                    b.Property<string>("Code");

                    b.Property<string>("Group");

                    b.Property<string>("Name");

                    // Value is the only nullable value column. Display defaults such as colour
                    // names and widths are kept here as text, even where they look numeric.
                    b.Property<string>("Value");

                    // ValueBool, ValueDate, ValueDouble and ValueInt are non-nullable. Every row,
                    // including seed rows that only use Value, must supply all four, which is why
                    // each seed sets them to false, a zero date, 0.0 and 0.
                    b.Property<bool>("ValueBool");

                    // Because the column cannot be null, seed rows use new DateTime(1, 1, 1) with
                    // Unspecified kind, the same instant as DateTime.MinValue, as their
                    // placeholder date.
                    b.Property<DateTime>("ValueDate");

                    b.Property<double>("ValueDouble");

                    b.Property<int>("ValueInt");

                    // ValueType is set on six seed rows: "bool" on Ids 3, 20, 25, 29 and 33, and
                    // "int" on Id 22. All other rows leave it null.
                    b.Property<string>("ValueType");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions");

                    // Seeds 37 options: Ids 1–18, 20–25 and 29–41; Ids 19 and 26–28 are not used.
                    // Bool defaults live in ValueBool, true only for Ids 25 and 29. Text defaults
                    // live in Value; for example, Ids 15 and 16 store "1" there while ValueInt
                    // stays 0. Ids 34–41 are HotKeys rows whose Code has three semicolon-separated
                    // segments, bound in order to Ctrl + F1 through Ctrl + F8.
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
                        });
                });

            // A standalone table with Login, Password and RememberMe columns. No other table
            // refers to it, and Login has no unique index.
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

            // A Code/Data pair table like Setting, with no relationships and no index on Code.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions");
                });

            // Stores presets attached to one workspace window through WorkspaceWindowId, which is
            // non-null. The Type column is an int, and Data is a free-form string.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Data");

                    b.Property<string>("Guid");

                    b.Property<int>("Type");

                    b.Property<int>("WorkspaceWindowId");

                    b.HasKey("Id");

                    // Indexes WorkspaceWindowId so that a window's presets can be loaded and
                    // cascade-deleted without a scan.
                    b.HasIndex("WorkspaceWindowId");

                    b.ToTable("WindowPresets");
                });

            // The root of the workspace chain: Workspace, then WorkspaceWindow, then WindowPreset.
            // Date is non-nullable, and IsDefault is a plain bool with no uniqueness rule.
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

            // One window inside a workspace. X, Y, Width and Height are non-nullable doubles, so
            // each window stores its full position and size. Type is an int.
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

            // From here each entity is visited again to attach its relationships to the
            // foreign-key properties declared above. Every relationship in the model uses
            // DeleteBehavior.Cascade, so deleting a principal row deletes its dependent rows.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // Pairs Connection.DataProvider with the inverse collection
                    // DataProvider.Connections, so both sides can be navigated.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    // A connection's ConnectionOption rows appear as its Options collection and
                    // are deleted with it.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    // WithMany() takes no collection name, so DataProvider has no navigation to
                    // its historical metadata. The rows are reachable only by querying on
                    // DataProviderId.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    // HasOne names no navigation, so Instrument has no reference back to its
                    // Connection; only the Connection.Instruments collection exists. The
                    // relationship is still enforced through ConnectionId.
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    // Deleting an instrument removes all of its links to lists, through the
                    // InstrumentInstrumentLists collection on Instrument.
                    b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a list removes its link rows as well. A link row can therefore be
                    // reached by cascade from both its instrument and its list; deleting a
                    // connection reaches it along both paths.
                    b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentListId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    // Connection has no collection for its instrument lists, so lists are found by
                    // querying on ConnectionId, though they are still deleted with the connection.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    // The first of two relationships from InstrumentMap to the same Instrument
                    // table. Neither side has a collection on Instrument.
                    b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                        .WithMany()
                        .HasForeignKey("FirstInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // With both relationships set to cascade, deleting an instrument removes every
                    // map that names it as the first or the second instrument.
                    b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                        .WithMany()
                        .HasForeignKey("SecondInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    // WindowPreset has no navigation back to its window; the window reaches its
                    // presets through the WindowPresets collection.
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    // Completes the workspace chain. Deleting a workspace with 2 windows, each
                    // holding 3 presets, removes 1 + 2 + 6 = 9 rows.
                    b.HasOne("Quasania.Model.Model.Workspace")
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
