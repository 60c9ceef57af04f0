/*
 * Adds a data provider row with Id 5, Code "Cryptocom" and Name "Cryptocom" to the DataProviders
 * table in the public schema, and removes it again when the migration is rolled back. Up and Down
 * each touch only that one row and change no tables or columns. BuildTargetModel issues no SQL. It
 * describes the entity model as it stands after this step: every table with its columns, keys and
 * indexes, then the cascade-delete relationships between them, plus the seed rows for
 * DataProviders and SystemOptions. The seed entry for Id 5 in that model matches the row Up
 * inserts.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to QuasaniaContext, so it runs only when that
    /// context is migrated. The Migration id string is the key EF Core stores in its migrations
    /// history table once Up has run, and the value it sorts migrations by, so changing it makes
    /// the database look as if this step never ran.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20250415114802_AddCryptocomData")]
    public class AddCryptocomData : Migration
    {
        /// <summary>
        /// Applies the migration by inserting a single seed row with an explicit key rather than
        /// letting the database generate one. It relies on no row already holding Id 5, since a
        /// duplicate primary key makes the insert, and with it the migration, fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column-name array and the value array pair up by position: Id takes 5, Code
            // takes "Cryptocom", Name takes "Cryptocom". The schema argument "public" matches the
            // default schema that BuildTargetModel declares.
            migrationBuilder.InsertData("DataProviders", new String[] { "Id", "Code", "Name" }, new Object[] { 5, "Cryptocom", "Cryptocom" }, "public");
        }

        /// <summary>
        /// Reverses Up by deleting the row whose single key column Id equals 5, the same key Up
        /// inserted. The provider's code and name are not needed to find it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The model below gives Connections and HistoricalMetaDatas a cascade-delete reference
            // to DataProviders. Removing provider 5 can therefore also remove rows that point to
            // it, and through further cascades their options, instruments and instrument lists.
            migrationBuilder.DeleteData("DataProviders", "Id", 5, "public");
        }

        /// <summary>
        /// Entities are named by string rather than by CLR type, so this description does not
        /// depend on the model classes as they later change. The work runs in two passes. The first
        /// declares each entity's properties, key, indexes and table, and the second, from the
        /// second Connection block onward, reopens entities to add their foreign-key relationships.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // No entity below names its own schema, so every table falls under "public". The Up
            // and Down calls pass the same schema explicitly.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Connection references a DataProvider through DataProviderId. The index on that
            // column backs the foreign key declared in the relationship pass.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                // ValueGeneratedOnAdd lets the database supply Id when an insert omits it. The
                // seed rows and the Up insert supply explicit Ids instead.
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Code");

                b.Property<Int32>("DataProviderId");

                b.Property<Boolean>("IsSystem");

                b.Property<String>("Name");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("Connections");
            });

            // ConnectionOption holds Name/Value string pairs for one Connection via ConnectionId.
            // The relationship pass gives Connection an Options collection over these rows.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Int32>("ConnectionId");

                b.Property<String>("Name");

                b.Property<String>("Value");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("ConnectionOptions");
            });

            // DataProvider has no foreign keys of its own. Connections and HistoricalMetaDatas
            // both point at it.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Code");

                b.Property<String>("Name");

                b.HasKey("Id");

                b.ToTable("DataProviders");

                // Seed data for the model: Ids 3 and 4 were already part of it, and Id 5 is the
                // row Up adds. Keeping this entry identical to the Up insert keeps the recorded
                // model in line with the data the migration leaves behind.
                b.HasData(
                    new { Id = 3, Code = "Bybit", Name = "Bybit" },
                    new { Id = 4, Code = "Binance", Name = "Binance" },
                    new { Id = 5, Code = "Cryptocom", Name = "Cryptocom" }
                );
            });

            // HistoricalMetaData refers directly to a DataProvider, not to a Connection. Its
            // PeriodStart and PeriodEnd are non-nullable DateTime columns, and DataSeriesValue is
            // a non-nullable Int32 paired with the DataSeriesType string.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Int32>("DataProviderId");

                b.Property<String>("DataSeriesType");

                b.Property<Int32>("DataSeriesValue");

                b.Property<String>("DataType");

                b.Property<String>("InstrumentType");

                b.Property<Boolean>("IsTest");

                b.Property<DateTime>("PeriodEnd");

                b.Property<DateTime>("PeriodStart");

                b.Property<String>("Symbol");

                b.HasKey("Id");

                b.HasIndex("DataProviderId");

                b.ToTable("HistoricalMetaDatas");
            });

            // Instrument belongs to a Connection. MinLotSize, Multiplier and Notional are nullable
            // doubles, so they may be absent. PriceIncrements, TradingHours and ProviderData are
            // plain text columns with no structure declared here.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Base");

                b.Property<Int32>("ConnectionId");

                b.Property<String>("Description");

                b.Property<String>("DpId");

                b.Property<Double?>("MinLotSize");

                b.Property<Double?>("Multiplier");

                b.Property<Double?>("Notional");

                b.Property<String>("PriceIncrements");

                b.Property<String>("ProviderData");

                b.Property<String>("Quote");

                b.Property<String>("Symbol");

                b.Property<String>("TradingHours");

                b.Property<String>("Type");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("Instruments");
            });

            // Link entity joining Instruments to InstrumentLists many-to-many. It has its own Id
            // key instead of a composite key, and both indexes are non-unique, so nothing in this
            // model stops the same instrument and list pair from being stored twice.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Int32>("InstrumentId");

                b.Property<Int32>("InstrumentListId");

                b.HasKey("Id");

                b.HasIndex("InstrumentId");

                b.HasIndex("InstrumentListId");

                b.ToTable("InstrumentInstrumentLists");
            });

            // InstrumentList belongs to a Connection. The Connection side declares no collection
            // for it in the relationship pass.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Int32>("ConnectionId");

                b.Property<Boolean>("IsDefault");

                b.Property<String>("Name");

                b.Property<String>("Type");

                b.HasKey("Id");

                b.HasIndex("ConnectionId");

                b.ToTable("InstrumentLists");
            });

            // InstrumentMap pairs two Instruments through FirstInstrumentId and
            // SecondInstrumentId. Each column has its own index and its own relationship below.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Int32>("FirstInstrumentId");

                b.Property<Int32>("SecondInstrumentId");

                b.HasKey("Id");

                b.HasIndex("FirstInstrumentId");

                b.HasIndex("SecondInstrumentId");

                b.ToTable("InstrumentMaps");
            });

            // OptimizerResult has no foreign keys. Guid and StrategyGuid are stored as strings,
            // and DateCreated is a non-nullable DateTime.
            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("DataSeriesType");

                b.Property<Int32>("DataSeriesValue");

                b.Property<DateTime>("DateCreated");

                b.Property<String>("Guid");

                b.Property<String>("Name");

                b.Property<String>("StrategyGuid");

                b.Property<String>("StrategyVersion");

                b.Property<String>("Symbol");

                b.HasKey("Id");

                b.ToTable("OptimizerResults");
            });

            // Preset stands alone. Its Type is an Int32 and its content sits in the Data string.
            modelBuilder.Entity("Quasania.Model.Model.Preset", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Data");

                b.Property<String>("Guid");

                b.Property<String>("Name");

                b.Property<Int32>("Type");

                b.HasKey("Id");

                b.ToTable("Presets");
            });

            // Setting is a standalone Code/Data string pair with no relationships.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Code");

                b.Property<String>("Data");

                b.HasKey("Id");

                b.ToTable("Settings");
            });

            // SystemOption stores its value in one of several columns. ValueBool, ValueDate,
            // ValueDouble and ValueInt are non-nullable value types, while Value and ValueType are
            // nullable strings.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Category");

                b.Property<String>("Code");

                b.Property<String>("Group");

                b.Property<String>("Name");

                b.Property<String>("Value");

                b.Property<Boolean>("ValueBool");

                b.Property<DateTime>("ValueDate");

                b.Property<Double>("ValueDouble");

                b.Property<Int32>("ValueInt");

                b.Property<String>("ValueType");

                b.HasKey("Id");

                b.ToTable("SystemOptions");

                // Every seed row sets all four non-nullable value columns, using false,
                // DateTime(1,1,1) (DateTime.MinValue), 0.0 and 0 where they are unused. Value or
                // ValueType left out becomes null. For example, Id 3 has ValueType "bool" and
                // keeps its setting in ValueBool=false, Id 25 sets ValueBool=true, Id 22 has
                // ValueType "int" with ValueInt 0, and display rows such as Id 15 keep "1" as text
                // in Value. The Ids are not contiguous, so a new row needs an Id not already in
                // this list.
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
                    new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", ValueBool = false, ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" }
                );
            });

            // User has no relationships. Login, Password and RememberMe are plain columns on one
            // table.
            modelBuilder.Entity("Quasania.Model.Model.User", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Login");

                b.Property<String>("Password");

                b.Property<Boolean>("RememberMe");

                b.HasKey("Id");

                b.ToTable("Users");
            });

            // ViewOption is a standalone Code/Data string pair, shaped like Setting.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Code");

                b.Property<String>("Data");

                b.HasKey("Id");

                b.ToTable("ViewOptions");
            });

            // WindowPreset belongs to a WorkspaceWindow through WorkspaceWindowId. The index on
            // that column backs the relationship declared at the end.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<String>("Data");

                b.Property<String>("Guid");

                b.Property<Int32>("Type");

                b.Property<Int32>("WorkspaceWindowId");

                b.HasKey("Id");

                b.HasIndex("WorkspaceWindowId");

                b.ToTable("WindowPresets");
            });

            // Workspace sits at the top of the Workspace, WorkspaceWindow, WindowPreset chain and
            // has no foreign key itself.
            modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<DateTime>("Date");

                b.Property<Boolean>("IsDefault");

                b.Property<String>("Name");

                b.HasKey("Id");

                b.ToTable("Workspaces");
            });

            // WorkspaceWindow stores position and size as non-nullable doubles X, Y, Width and
            // Height, plus an Int32 Type, and belongs to a Workspace.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                b.Property<Int32>("Id")
                    .ValueGeneratedOnAdd();

                b.Property<Double>("Height");

                b.Property<String>("Name");

                b.Property<Int32>("Type");

                b.Property<Double>("Width");

                b.Property<Int32>("WorkspaceId");

                b.Property<Double>("X");

                b.Property<Double>("Y");

                b.HasKey("Id");

                b.HasIndex("WorkspaceId");

                b.ToTable("WorkspaceWindows");
            });

            // Relationship pass: each Connection requires a DataProvider, which exposes them as
            // its Connections collection. With cascade delete, removing a provider removes its
            // connections, and through the rules below their options, instruments and instrument
            // lists.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany("Connections")
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Options are deleted together with their Connection.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany("Options")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // WithMany() without a name means DataProvider has no collection of
            // HistoricalMetaData. Deleting the provider still cascades to these rows.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
            {
                b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                    .WithMany()
                    .HasForeignKey("DataProviderId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // HasOne without a navigation name means Instrument exposes only the ConnectionId
            // column, not a reference to its Connection, while Connection exposes an Instruments
            // collection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection")
                    .WithMany("Instruments")
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Both sides cascade, so deleting either an Instrument or an InstrumentList removes
            // the link rows that name it.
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

            // InstrumentList references its Connection through a Connection navigation, with no
            // inverse collection. It is deleted when that Connection is.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
            {
                b.HasOne("Quasania.Model.Model.Connection", "Connection")
                    .WithMany()
                    .HasForeignKey("ConnectionId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Both references cascade, so deleting an Instrument removes every map row that names
            // it as either the first or the second instrument.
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

            // WindowPreset has no navigation back to its WorkspaceWindow. It is removed when that
            // window is deleted.
            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
            {
                b.HasOne("Quasania.Model.Model.WorkspaceWindow")
                    .WithMany("WindowPresets")
                    .HasForeignKey("WorkspaceWindowId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // Deleting a Workspace removes its windows, and through the rule above each window's
            // presets.
            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
            {
                b.HasOne("Quasania.Model.Model.Workspace")
                    .WithMany("WorkspaceWindows")
                    .HasForeignKey("WorkspaceId")
                    .OnDelete(DeleteBehavior.Cascade);
            });
        }
    }
}
