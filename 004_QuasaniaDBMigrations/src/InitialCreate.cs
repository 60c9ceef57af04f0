/*
 * Builds and removes the settings schema under the "public" schema. Up creates each table with an
 * integer Id that SQLite assigns through the autoincrement annotation. It adds the foreign keys
 * that tie connections, instruments and lists back to a data provider, indexes every foreign key
 * column, and seeds two providers and the default system options. Order matters: a table is
 * created only after the tables its foreign keys name. Down drops in the reverse direction, so no
 * table is dropped while another still references it. The attributes bind the migration to
 * QuasaniaContext and give EF Core the id it records once Up has run.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The first migration: creates the tables and seed rows that AddInstrumentListType and the
    /// migrations after it alter, so an empty database is brought to the current model.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20240701000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <summary>
        /// Creates the tables parents first, their foreign key indexes, then the seeded data
        /// providers and system options.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // DataProviders comes first because Connections and HistoricalMetaDatas point to it,
            // and it has no foreign keys of its own. Code and Name are both nullable, so the
            // schema accepts a provider row with neither.
            migrationBuilder.CreateTable(
                name: "DataProviders",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Code = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Every table here uses its Id alone as the primary key, the link and map
                    // tables included.
                    table.PrimaryKey("PK_DataProviders", x => x.Id);
                });

            // Connections is the second level. Each row must name a provider through the non-null
            // DataProviderId and must carry the required IsSystem flag.
            migrationBuilder.CreateTable(
                name: "Connections",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataProviderId = table.Column<int>(nullable: false),
                    IsSystem = table.Column<bool>(nullable: false),
                    Name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Connections", x => x.Id);
                    // Cascade starts a chain. Deleting a provider deletes its connections. That in
                    // turn deletes their options, instruments and instrument lists, and those
                    // deletions remove the link and map rows that name them. OptimizerResults,
                    // Presets, Settings, SystemOptions and ViewOptions have no foreign keys, so a
                    // provider deletion never touches them.
                    table.ForeignKey(
                        name: "FK_Connections_DataProviders_DataProviderId",
                        column: x => x.DataProviderId,
                        principalSchema: "public",
                        principalTable: "DataProviders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ConnectionOptions holds name and value strings per connection. Nothing here makes
            // Name unique within a connection, so the same option name can appear twice for one
            // connection.
            migrationBuilder.CreateTable(
                name: "ConnectionOptions",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ConnectionId = table.Column<int>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Value = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ConnectionOptions", x => x.Id);
                    // A connection's options go with it, whether the connection is deleted
                    // directly or through its provider's cascade.
                    table.ForeignKey(
                        name: "FK_ConnectionOptions_Connections_ConnectionId",
                        column: x => x.ConnectionId,
                        principalSchema: "public",
                        principalTable: "Connections",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // HistoricalMetaDatas hangs off the provider, not a connection. It survives the
            // deletion of any connection and goes only when its provider does. PeriodStart,
            // PeriodEnd, DataSeriesValue and IsTest are required, while the strings that describe
            // the series and symbol are nullable.
            migrationBuilder.CreateTable(
                name: "HistoricalMetaDatas",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataProviderId = table.Column<int>(nullable: false),
                    DataSeriesType = table.Column<string>(nullable: true),
                    DataSeriesValue = table.Column<int>(nullable: false),
                    DataType = table.Column<string>(nullable: true),
                    InstrumentType = table.Column<string>(nullable: true),
                    IsTest = table.Column<bool>(nullable: false),
                    PeriodEnd = table.Column<DateTime>(nullable: false),
                    PeriodStart = table.Column<DateTime>(nullable: false),
                    Symbol = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HistoricalMetaDatas", x => x.Id);
                    table.ForeignKey(
                        name: "FK_HistoricalMetaDatas_DataProviders_DataProviderId",
                        column: x => x.DataProviderId,
                        principalSchema: "public",
                        principalTable: "DataProviders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Instruments belong to a connection. MinLotSize, Multiplier and Notional are nullable
            // doubles, so an instrument row can be stored before these are known. PriceIncrements,
            // TradingHours and ProviderData are kept as text.
            migrationBuilder.CreateTable(
                name: "Instruments",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Base = table.Column<string>(nullable: true),
                    ConnectionId = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    DpId = table.Column<string>(nullable: true),
                    MinLotSize = table.Column<double>(nullable: true),
                    Multiplier = table.Column<double>(nullable: true),
                    Notional = table.Column<double>(nullable: true),
                    PriceIncrements = table.Column<string>(nullable: true),
                    ProviderData = table.Column<string>(nullable: true),
                    Quote = table.Column<string>(nullable: true),
                    Symbol = table.Column<string>(nullable: true),
                    TradingHours = table.Column<string>(nullable: true),
                    Type = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Instruments", x => x.Id);
                    // Deleting a connection removes its instruments, and through the cascades on
                    // the link and map tables, every row that names those instruments.
                    table.ForeignKey(
                        name: "FK_Instruments_Connections_ConnectionId",
                        column: x => x.ConnectionId,
                        principalSchema: "public",
                        principalTable: "Connections",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // InstrumentLists also belong to a connection. IsDefault is a plain required flag, and
            // nothing in the schema limits a connection to a single default list.
            migrationBuilder.CreateTable(
                name: "InstrumentLists",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ConnectionId = table.Column<int>(nullable: false),
                    IsDefault = table.Column<bool>(nullable: false),
                    Name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InstrumentLists", x => x.Id);
                    table.ForeignKey(
                        name: "FK_InstrumentLists_Connections_ConnectionId",
                        column: x => x.ConnectionId,
                        principalSchema: "public",
                        principalTable: "Connections",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // InstrumentInstrumentLists links instruments to lists many-to-many, with its own Id
            // as key. No unique index is declared on the pair, so the schema itself does not stop
            // the same instrument being linked to the same list more than once.
            migrationBuilder.CreateTable(
                name: "InstrumentInstrumentLists",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    InstrumentId = table.Column<int>(nullable: false),
                    InstrumentListId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InstrumentInstrumentLists", x => x.Id);
                    // A link row is removed when either its instrument or its list is deleted.
                    // Both reach back to the same connection, so deleting that connection removes
                    // the link along two cascade paths.
                    table.ForeignKey(
                        name: "FK_InstrumentInstrumentLists_Instruments_InstrumentId",
                        column: x => x.InstrumentId,
                        principalSchema: "public",
                        principalTable: "Instruments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_InstrumentInstrumentLists_InstrumentLists_InstrumentListId",
                        column: x => x.InstrumentListId,
                        principalSchema: "public",
                        principalTable: "InstrumentLists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // InstrumentMaps pairs two rows of Instruments. Nothing here requires the two Ids to
            // differ, or the pair to be stored in only one order.
            migrationBuilder.CreateTable(
                name: "InstrumentMaps",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FirstInstrumentId = table.Column<int>(nullable: false),
                    SecondInstrumentId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InstrumentMaps", x => x.Id);
                    table.ForeignKey(
                        name: "FK_InstrumentMaps_Instruments_FirstInstrumentId",
                        column: x => x.FirstInstrumentId,
                        principalSchema: "public",
                        principalTable: "Instruments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // With cascade on both keys, deleting an instrument removes every map in which
                    // it appears, whether as the first or the second instrument.
                    table.ForeignKey(
                        name: "FK_InstrumentMaps_Instruments_SecondInstrumentId",
                        column: x => x.SecondInstrumentId,
                        principalSchema: "public",
                        principalTable: "Instruments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OptimizerResults has no foreign keys. Guid and StrategyGuid are plain text columns,
            // so a result row stays even when nothing else in the database matches them, and
            // provider or connection deletions leave it alone.
            migrationBuilder.CreateTable(
                name: "OptimizerResults",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataSeriesType = table.Column<string>(nullable: true),
                    DataSeriesValue = table.Column<int>(nullable: false),
                    DateCreated = table.Column<DateTime>(nullable: false),
                    Guid = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    StrategyGuid = table.Column<string>(nullable: true),
                    StrategyVersion = table.Column<string>(nullable: true),
                    Symbol = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OptimizerResults", x => x.Id);
                });

            // Presets stands alone as well. Data is nullable text, while the integer Type is
            // required, so every insert must supply it.
            migrationBuilder.CreateTable(
                name: "Presets",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Data = table.Column<string>(nullable: true),
                    Guid = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Type = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Presets", x => x.Id);
                });

            // Settings and ViewOptions have the same shape: a Code and a text Data. Neither has a
            // unique index on Code, so two rows may share one.
            migrationBuilder.CreateTable(
                name: "Settings",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Code = table.Column<string>(nullable: true),
                    Data = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Settings", x => x.Id);
                });

            // SystemOptions keeps one value column per type. ValueBool, ValueDate, ValueDouble and
            // ValueInt are non-null, so every row carries all four even when ValueType marks only
            // one as used. Value and ValueType may be null.
            migrationBuilder.CreateTable(
                name: "SystemOptions",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Category = table.Column<string>(nullable: true),
                    Code = table.Column<string>(nullable: true),
                    Group = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Value = table.Column<string>(nullable: true),
                    ValueBool = table.Column<bool>(nullable: false),
                    ValueDate = table.Column<DateTime>(nullable: false),
                    ValueDouble = table.Column<double>(nullable: false),
                    ValueInt = table.Column<int>(nullable: false),
                    ValueType = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SystemOptions", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "ViewOptions",
                schema: "public",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Code = table.Column<string>(nullable: true),
                    Data = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ViewOptions", x => x.Id);
                });

            // Indexes are added only after all tables exist. SQLite does not index foreign key
            // columns by itself, so without these, cascade deletes and lookups from a parent row
            // would scan the whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_Connections_DataProviderId",
                schema: "public",
                table: "Connections",
                column: "DataProviderId");

            migrationBuilder.CreateIndex(
                name: "IX_ConnectionOptions_ConnectionId",
                schema: "public",
                table: "ConnectionOptions",
                column: "ConnectionId");

            migrationBuilder.CreateIndex(
                name: "IX_HistoricalMetaDatas_DataProviderId",
                schema: "public",
                table: "HistoricalMetaDatas",
                column: "DataProviderId");

            migrationBuilder.CreateIndex(
                name: "IX_Instruments_ConnectionId",
                schema: "public",
                table: "Instruments",
                column: "ConnectionId");

            migrationBuilder.CreateIndex(
                name: "IX_InstrumentLists_ConnectionId",
                schema: "public",
                table: "InstrumentLists",
                column: "ConnectionId");

            // The link and map tables get one index per key column rather than a combined one, so
            // lookups by instrument and by list each have their own index.
            migrationBuilder.CreateIndex(
                name: "IX_InstrumentInstrumentLists_InstrumentId",
                schema: "public",
                table: "InstrumentInstrumentLists",
                column: "InstrumentId");

            migrationBuilder.CreateIndex(
                name: "IX_InstrumentInstrumentLists_InstrumentListId",
                schema: "public",
                table: "InstrumentInstrumentLists",
                column: "InstrumentListId");

            migrationBuilder.CreateIndex(
                name: "IX_InstrumentMaps_FirstInstrumentId",
                schema: "public",
                table: "InstrumentMaps",
                column: "FirstInstrumentId");

            migrationBuilder.CreateIndex(
                name: "IX_InstrumentMaps_SecondInstrumentId",
                schema: "public",
                table: "InstrumentMaps",
                column: "SecondInstrumentId");

            // The two providers are inserted with explicit Ids 3 and 4 rather than Ids assigned by
            // SQLite. columnTypes gives the store type of each value in the row. With the
            // autoincrement annotation, the next generated provider Id will be above 4.
            migrationBuilder.InsertData(
                table: "DataProviders",
                schema: "public",
                columns: new[] { "Id", "Code", "Name" },
                columnTypes: new[] { "INTEGER", "TEXT", "TEXT" },
                values: new object[,]
                {
                    { 3, "Bybit", "Bybit" },
                    { 4, "Binance", "Binance" }
                });

            // The default options are seeded with explicit Ids that skip 19 and 26 to 28. The
            // non-null typed columns get neutral values: false, 0.0, 0 and new DateTime(1, 1, 1),
            // which equals DateTime.MinValue. Colors and widths are stored as strings in Value,
            // for example Blue and 1. LogInFile and ReloadOnRecompile start with ValueBool true.
            // ValueType is bool or int on five rows and null on the rest.
            migrationBuilder.InsertData(
                table: "SystemOptions",
                schema: "public",
                columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
                columnTypes: new[] { "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "TEXT", "REAL", "INTEGER", "TEXT" },
                values: new object[,]
                {
                    { 1, "General", "CstPrjPath", "Project", "Custom project path", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 2, "General", "CstPrjDllPath", "Project", "Custom project dll path", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 3, "General", "CompileDebug", "Project", "Compile in debug", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, "bool" },
                    { 4, "General", "TradeBuyColor", "Display", "Trade buy color", "Blue", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 5, "General", "TradeSellColor", "Display", "Trade sell color", "Magenta", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 6, "General", "DownBarColor", "Display", "Color for down bars", "Red", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 7, "General", "UpBarColor", "Display", "Color for up bars", "LimeGreen", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 8, "General", "CandleOutlineColor", "Display", "Candle body outline color", "Black", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 9, "General", "CandleWickColor", "Display", "Candle wick color", "Black", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 10, "General", "ChartBackgroundColor", "Display", "Chart background color", "White", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 11, "General", "ChartVGridColor", "Display", "Chart vertical grid color", "LightGray", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 12, "General", "ChartHGridColor", "Display", "Chart horizontal grid color", "LightGray", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 13, "General", "TextColor", "Display", "Chart axis text color", "Black", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 14, "General", "IndicatorSeparatorColor", "Display", "Indicator separator color", "LightGray", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 15, "General", "IndicatorSeparatorWidth", "Display", "Indicator separator width", "1", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 16, "General", "PlotExecutions", "Display", "Plot executions", "1", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 17, "General", "MarkerTextColor", "Display", "Marker text color", "Black", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 18, "General", "TimeZone", "Preferences", "Time zone", "", false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 20, "Calculation", "CalculateSimulation", "Optimizer", "Calculate simulation", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, "bool" },
                    { 21, "General", "EmailHost", "Email", "Email host", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 22, "General", "EmailPort", "Email", "Email port", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, "int" },
                    { 23, "General", "EmailUsername", "Email", "Email username", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 24, "General", "EmailPassword", "Email", "Email password", null, false, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, null },
                    { 25, "General", "LogInFile", "Preferences", "Log in file", null, true, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, "bool" },
                    { 29, "General", "ReloadOnRecompile", "Project", "Reload script on recompile", null, true, new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), 0.0, 0, "bool" }
                });
        }

        /// <summary>
        /// Drops the tables children first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The five tables without foreign keys are dropped first. Their order among themselves
            // does not matter, because nothing references them.
            migrationBuilder.DropTable(
                name: "ViewOptions",
                schema: "public");

            migrationBuilder.DropTable(
                name: "SystemOptions",
                schema: "public");

            migrationBuilder.DropTable(
                name: "Settings",
                schema: "public");

            migrationBuilder.DropTable(
                name: "Presets",
                schema: "public");

            migrationBuilder.DropTable(
                name: "OptimizerResults",
                schema: "public");

            // The map and link tables are dropped before Instruments and InstrumentLists, because
            // their foreign keys still point at those tables.
            migrationBuilder.DropTable(
                name: "InstrumentMaps",
                schema: "public");

            migrationBuilder.DropTable(
                name: "InstrumentInstrumentLists",
                schema: "public");

            migrationBuilder.DropTable(
                name: "InstrumentLists",
                schema: "public");

            // Instruments, HistoricalMetaDatas and ConnectionOptions are each dropped before the
            // table they reference.
            migrationBuilder.DropTable(
                name: "Instruments",
                schema: "public");

            migrationBuilder.DropTable(
                name: "HistoricalMetaDatas",
                schema: "public");

            migrationBuilder.DropTable(
                name: "ConnectionOptions",
                schema: "public");

            // Connections can be dropped once all its child tables are gone, and DataProviders is
            // dropped last. Dropping a table also removes its indexes and seed rows, so Down needs
            // no DropIndex or DeleteData calls.
            migrationBuilder.DropTable(
                name: "Connections",
                schema: "public");

            migrationBuilder.DropTable(
                name: "DataProviders",
                schema: "public");
        }
    }
}
