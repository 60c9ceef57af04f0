/*
 * Renames one seeded data provider row in the public schema and records the full entity model as
 * it stands afterwards. Up rewrites both the Code and Name columns of the DataProviders row whose
 * Id is 7, and Down writes the earlier pair back to the same row. BuildTargetModel lists every
 * entity with its columns, keys, indexes, seed rows and relationships. Its DataProviders seed row
 * for key 7 already carries the values Up writes, so the two must be kept in step. No table or
 * column is added, dropped or altered: the migration changes data only.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

#nullable disable

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// EF finds this migration through these two attributes. DbContext binds it to QuasaniaContext.
    /// The Migration id is the key EF writes to its migrations history table, and it is the string
    /// by which migrations are sorted into apply order. Changing the id after the migration has run
    /// makes EF treat it as a migration that has not been applied.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250714193655_RenameGateIoToGate")]
    public class RenameGateIoToGate : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this id. UpdateData issues an UPDATE,
        /// not an insert, so this relies on the DataProviders row with key 7 already being present.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The columns and values arrays pair by position: Code gets the first value and Name
            // the second. Both get the same string, as every DataProviders seed row in the target
            // model keeps Code equal to Name (for example Id 6 has identical Code and Name). The
            // schema argument matches the model's default schema, public, where the table lives.
            migrationBuilder.UpdateData(
                table: "DataProviders",
                keyColumn: "Id",
                keyValue: 7,
                columns: new[] { "Code", "Name" },
                values: new object[] { "Gate", "Gate" },
                schema: "public");
        }

        /// <summary>
        /// Runs when the database is rolled back below this migration's id. It writes the earlier
        /// Code and Name pair back to the row Up changed, so Up followed by Down leaves the row as
        /// it was when Up found the earlier pair there.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This call has the same shape as the call in Up and differs only in the values.
            // Keeping keyColumn, keyValue, the column list and schema identical in both methods is
            // what lets Down undo Up exactly.
            migrationBuilder.UpdateData(
                table: "DataProviders",
                keyColumn: "Id",
                keyValue: 7,
                columns: new[] { "Code", "Name" },
                values: new object[] { "GateIo", "GateIo" },
                schema: "public");
        }

        /// <summary>
        /// Describes the whole model as it stands once Up has run. Entities are named by strings
        /// rather than by CLR types, so this model does not depend on the current shape of the
        /// model classes. Its DataProviders seed data must agree with what Up writes. Here the row
        /// with Id 7 already holds the new Code and Name.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Tables declared below without their own schema go into public, the same schema the
            // UpdateData calls in Up and Down name explicitly. The ProductVersion annotation only
            // records which EF tooling produced this model.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Connection rows point at one DataProvider through DataProviderId. That relationship
            // is configured further down, after every entity has been declared.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // ValueGeneratedOnAdd lets the database assign Id when a row is inserted, so
                    // code that inserts a Connection leaves Id unset. Every entity in this model
                    // declares its Id key the same way.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    // DataProviderId is an int, not an int?, so the foreign key is required: a
                    // connection cannot exist without a provider.
                    b.Property<int>("DataProviderId");

                    b.Property<bool>("IsSystem");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    // This plain index backs the DataProviderId foreign key. Lookups and cascading
                    // deletes from DataProviders use this column.
                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections");
                });

            // Holds Name and Value text pairs attached to one Connection. The relationship below
            // exposes them as the connection's Options collection and deletes them with it.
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

            // DataProvider is the principal for both Connections and HistoricalMetaDatas, which
            // refer to it through their DataProviderId columns.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.ToTable("DataProviders");

                    // HasData needs explicit key values even though Id is database generated, so
                    // each seed row names its Id. The seeded keys run from 3 to 7. The row with Id
                    // 7 holds the value Up writes, while Down restores the earlier one.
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
                        });
                });

            // PeriodStart, PeriodEnd, DataSeriesValue and IsTest are value types and so map to
            // required columns. The string columns, such as Symbol and DataType, stay nullable
            // because nothing marks them as required.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // DataProviderId ties each row to a provider. The relationship below cascades
                    // from DataProviders, so removing a provider also removes these rows.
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

            // Instrument rows belong to a Connection through ConnectionId. MinLotSize, Multiplier
            // and Notional are double? and so map to nullable columns, where an absent value is
            // stored as null rather than as zero.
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

            // An explicit join entity with its own Id key, linking Instrument and InstrumentList
            // rows many to many. Each foreign key has its own plain index, and no unique index or
            // key covers the pair, so the model itself places no limit on storing the same
            // instrument and list pair more than once.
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

            // Belongs to one Connection. IsDefault is a plain bool column with no index or
            // constraint, so the model does not limit how many lists on a connection set it.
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

            // Links two Instrument rows through FirstInstrumentId and SecondInstrumentId. Each has
            // its own index, and both are foreign keys into the same Instruments table, as
            // configured below.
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

            // OptimizerResult has no foreign keys. Guid and StrategyGuid are stored as strings
            // rather than as a uuid column type. DateCreated and DataSeriesValue are value types
            // and therefore required.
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

            // Type is a required int column and Data is free text. No relationship ties presets to
            // any other table.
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

            // Settings is a Code and Data string pair. Code has no index and no unique constraint,
            // so the model allows repeated codes.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Each option keeps its value in several typed columns side by side. ValueBool,
            // ValueDate, ValueDouble and ValueInt are value types and so required, which is why
            // every seed row below fills all four even when it does not use them. Value and
            // ValueType are strings and may be null.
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

                    // The seed keys skip 19 and 26 through 28, so a new seed row needs a key that
                    // is not listed here. Rows with a ValueType carry no Value text, such as
                    // CompileDebug (Id 3: ValueType bool, ValueBool false) and LogInFile (Id 25:
                    // ValueBool true). Several rows without a ValueType put their setting in Value
                    // instead. For example, IndicatorSeparatorWidth (Id 15) has Value 1 as text
                    // while its ValueInt stays 0. Every unused ValueDate is DateTime.MinValue with
                    // an Unspecified kind.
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
                        });
                });

            // A standalone table: no relationship in this model references Users. Login has no
            // index or unique constraint.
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

            // ViewOptions has the same Code and Data shape as Settings but is stored in its own
            // table, again with no unique constraint on Code.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions");
                });

            // Belongs to one WorkspaceWindow through WorkspaceWindowId. Type is a required int,
            // and Data and Guid are nullable strings.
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

            // Sits at the top of the chain from Workspace to WorkspaceWindow to WindowPreset. Date
            // and IsDefault are value types and so required columns.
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

            // X, Y, Width and Height are required double columns. WorkspaceId ties each window to
            // its workspace through the relationship configured at the end of this method.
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

            // Relationships are declared after all entities, so every referenced entity already
            // exists in the builder. Deleting a DataProvider cascades to its Connections, and
            // through the rules below on to their options, instruments and instrument lists.
            // Removing the provider row that Up renames would therefore remove all of those rows
            // too.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The foreign key sits on ConnectionOption, and Connection exposes the rows as
            // Options. Deleting a connection deletes its options.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // WithMany with no name means DataProvider has no collection of these rows; only this
            // side holds a reference. Deletion still cascades from the provider.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // HasOne has no navigation name here, so Instrument has no reference back to its
            // Connection, while Connection exposes an Instruments collection. Deleting a
            // connection removes its instruments, and each instrument's removal cascades further
            // to join rows and map rows.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both foreign keys cascade, so a join row is removed when either its instrument or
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

            // Unlike Instruments, the connection has no collection for its instrument lists
            // (WithMany has no name), but deleting the connection still deletes the lists, and
            // through them their join rows.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Two cascading foreign keys point into the same Instruments table. Deleting an
            // instrument therefore removes every map row that names it, whether in the first
            // position or the second.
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

            // There is no navigation from a preset back to its window, only the window's
            // WindowPresets collection. Deleting a WorkspaceWindow deletes its presets.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Completes the second cascade chain: deleting a Workspace deletes its windows, and
            // each window's deletion then removes its presets.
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
