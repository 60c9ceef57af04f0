/*
 * Adds one switch to the system options table as an Entity Framework Core migration, and removes
 * it again on rollback. Up inserts a single row keyed 33 into SystemOptions, and Down deletes the
 * row with that key, so each undoes the other. BuildTargetModel describes the whole entity model
 * as it stands after Up. It declares the entities with their keys and indexes first, then their
 * relationships, along with seed rows for data providers and options. The seed row for key 33
 * there carries the same values as the row Up writes, so the described model and the database
 * agree once the migration has run.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations;

/// <summary>
/// The context attribute binds this migration to the context type, so tooling applies it only when
/// migrating that context. The migration attribute gives the identifier that Entity Framework
/// records in its history table to order migrations and to know this one has already run.
/// </summary>
[DbContext(typeof(QuasaniaContext))]
[Migration("20250107130031_AddEnableTestNet")]
public class AddEnableTestNet : Migration
{
    /// <summary>
    /// Runs when the migration is applied. It changes data only, not schema, so the SystemOptions
    /// table must already exist in the public schema with all eleven listed columns.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Columns and values pair up by position and must stay the same length. The eleventh
        // column, ValueType, takes "bool", and ValueBool takes false, so the switch starts off.
        // Value stays null because a bool option is read from ValueBool. ValueDate gets
        // DateTime.MinValue and the number columns get zero because the model declares them
        // non-nullable. Id is given explicitly as 33, one past the last seeded key 32; a row
        // already holding 33 would make the insert fail on the primary key.
        migrationBuilder.InsertData(
            table: "SystemOptions",
            columns: new[] { "Id", "Category", "Code", "Group", "Name", "Value", "ValueBool", "ValueDate", "ValueDouble", "ValueInt", "ValueType" },
            values: new object[] { 
                33, "General", "EnableTestNet", "Connections", "Enable TestNet", null, false, DateTime.MinValue, 0.0, 0, "bool"
            },
            schema: "public"
        );
    }

    /// <summary>
    /// Runs on rollback and removes only the row Up added. It matches by key alone, so it deletes
    /// row 33 whatever value has since been stored in it.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The schema argument matches the one Up uses, so the delete targets the same table the
        // insert wrote to.
        migrationBuilder.DeleteData(
            table: "SystemOptions",
            keyColumn: "Id",
            keyValue: 33,
            schema: "public");
    }

    /// <summary>
    /// Builds the model this migration leaves behind. Entity and property names are plain strings
    /// here. The relationship blocks near the end look entity types up by these same strings, so
    /// each name must match exactly.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // Tables declared below without a schema of their own go to public, the same schema Up and
        // Down name explicitly.
        modelBuilder.HasDefaultSchema("public").HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

        modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
        {
            // ValueGeneratedOnAdd lets the database assign Id on insert. Every entity here keys on
            // such an Id, although seeded rows and the row from Up supply their keys themselves.
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Code");
            b.Property<int>("DataProviderId");
            b.Property<bool>("IsSystem");
            b.Property<string>("Name");
            b.HasKey("Id");
            // The foreign key column gets its own index; the Connection-to-DataProvider
            // relationship itself is declared further down.
            b.HasIndex("DataProviderId");
            b.ToTable("Connections");
        });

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
            // Seeded rows give their keys explicitly, as HasData requires; keys 3 and 4 are the
            // only providers this model seeds.
            b.HasData(
                new { Id = 3, Code = "Bybit", Name = "Bybit" },
                new { Id = 4, Code = "Binance", Name = "Binance" }
            );
        });

        // These rows cascade away when their provider is deleted. The provider holds no collection
        // of them because that relationship uses an unnamed WithMany.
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

        modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Base");
            b.Property<int>("ConnectionId");
            b.Property<string>("Description");
            b.Property<string>("DpId");
            // These three double? properties are the only nullable value types in the model, so an
            // instrument may leave them empty. Every other numeric or date column in the model
            // needs a value.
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

        // A join entity with its own key rather than a composite key. Its two indexes are not
        // unique, so nothing in this model stops the same instrument and list pair from appearing
        // twice.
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

        // IsDefault is a plain bool with no index or constraint, so nothing here limits how many
        // lists per connection set it.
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

        // Links two instruments through two foreign keys into the same table. Each key gets its
        // own index and, further down, its own cascading relationship.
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

        // Declares no foreign keys. Guid and StrategyGuid are stored as plain strings, so the
        // model does no lookup or check against other tables for them.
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

        // Setting and ViewOption share the same shape, a Code with a Data string, and declare no
        // index on Code, so nothing here keeps codes unique.
        modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Code");
            b.Property<string>("Data");
            b.HasKey("Id");
            b.ToTable("Settings");
        });

        // Options store their value in one of several typed columns, and ValueType names which one
        // applies. In the seed rows below it is "bool" or "int" for some options. It is absent for
        // others, which keep their text in Value, such as "Blue" for key 4.
        modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Category");
            b.Property<string>("Code");
            b.Property<string>("Group");
            b.Property<string>("Name");
            b.Property<string>("Value");
            // The bool, DateTime, double and int columns are non-nullable, which is why every seed
            // row fills them even when the option uses Value.
            b.Property<bool>("ValueBool");
            b.Property<DateTime>("ValueDate");
            b.Property<double>("ValueDouble");
            b.Property<int>("ValueInt");
            b.Property<string>("ValueType");
            b.HasKey("Id");
            b.ToTable("SystemOptions");
            // Keys skip 19 and 26 to 28, so key numbers do not count the rows. The final entry,
            // key 33, matches the row Up inserts field for field. If either one changes, the other
            // must change with it, or this model stops describing the row Up writes.
            b.HasData(
                new { Id = 1, Category = "General", Code = "CstPrjPath", Group = "Project", Name = "Custom project path", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 2, Category = "General", Code = "CstPrjDllPath", Group = "Project", Name = "Custom project dll path", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 3, Category = "General", Code = "CompileDebug", Group = "Project", Name = "Compile in debug", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                new { Id = 4, Category = "General", Code = "TradeBuyColor", Group = "Display", Name = "Trade buy color", Value = "Blue", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 5, Category = "General", Code = "TradeSellColor", Group = "Display", Name = "Trade sell color", Value = "Magenta", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 6, Category = "General", Code = "DownBarColor", Group = "Display", Name = "Color for down bars", Value = "Red", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 7, Category = "General", Code = "UpBarColor", Group = "Display", Name = "Color for up bars", Value = "LimeGreen", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 8, Category = "General", Code = "CandleOutlineColor", Group = "Display", Name = "Candle body outline color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 9, Category = "General", Code = "CandleWickColor", Group = "Display", Name = "Candle wick color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 10, Category = "General", Code = "ChartBackgroundColor", Group = "Display", Name = "Chart background color", Value = "White", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 11, Category = "General", Code = "ChartVGridColor", Group = "Display", Name = "Chart vertical grid color", Value = "LightGray", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 12, Category = "General", Code = "ChartHGridColor", Group = "Display", Name = "Chart horizontal grid color", Value = "LightGray", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 13, Category = "General", Code = "TextColor", Group = "Display", Name = "Chart axis text color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 14, Category = "General", Code = "IndicatorSeparatorColor", Group = "Display", Name = "Indicator separator color", Value = "LightGray", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 15, Category = "General", Code = "IndicatorSeparatorWidth", Group = "Display", Name = "Indicator separator width", Value = "1", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 16, Category = "General", Code = "PlotExecutions", Group = "Display", Name = "Plot executions", Value = "1", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 17, Category = "General", Code = "MarkerTextColor", Group = "Display", Name = "Marker text color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 18, Category = "General", Code = "TimeZone", Group = "Preferences", Name = "Time zone", Value = "", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 20, Category = "Calculation", Code = "CalculateSimulation", Group = "Optimizer", Name = "Calculate simulation", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                new { Id = 21, Category = "General", Code = "EmailHost", Group = "Email", Name = "Email host", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 22, Category = "General", Code = "EmailPort", Group = "Email", Name = "Email port", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "int" },
                new { Id = 23, Category = "General", Code = "EmailUsername", Group = "Email", Name = "Email username", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 24, Category = "General", Code = "EmailPassword", Group = "Email", Name = "Email password", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 25, Category = "General", Code = "LogInFile", Group = "Preferences", Name = "Log in file", ValueBool = true, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                new { Id = 29, Category = "General", Code = "ReloadOnRecompile", Group = "Project", Name = "Reload script on recompile", ValueBool = true, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" },
                new { Id = 30, Category = "General", Code = "PriceAxisTextColor", Group = "Display", Name = "Price axis text color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 31, Category = "General", Code = "PriceAxisLabelColor", Group = "Display", Name = "Price axis label color", Value = "Gray", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 32, Category = "General", Code = "PriceAxisLabelTextColor", Group = "Display", Name = "Price axis label text color", Value = "Black", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0 },
                new { Id = 33, Category = "General", Code = "EnableTestNet", Group = "Connections", Name = "Enable TestNet", ValueBool = false, ValueDate = DateTime.MinValue, ValueDouble = 0.0, ValueInt = 0, ValueType = "bool" }
            );
        });

        modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Code");
            b.Property<string>("Data");
            b.HasKey("Id");
            b.ToTable("ViewOptions");
        });

        modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<string>("Data");
            b.Property<string>("Guid");
            b.Property<int>("Type");
            b.Property<int>("WorkspaceWindowId");
            b.HasKey("Id");
            b.HasIndex("WorkspaceWindowId");
            b.ToTable("WindowPresets");
        });

        // Workspaces sit at the top of the window chain and have no foreign key of their own.
        // IsDefault is a plain bool, so nothing here limits how many rows set it.
        modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
            b.Property<DateTime>("Date");
            b.Property<bool>("IsDefault");
            b.Property<string>("Name");
            b.HasKey("Id");
            b.ToTable("Workspaces");
        });

        modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
        {
            b.Property<int>("Id").ValueGeneratedOnAdd();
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

        // Relationships follow the entity blocks, and every one declares cascade delete. For
        // example, deleting a DataProvider removes its Connections and HistoricalMetaDatas. Each
        // removed Connection takes its ConnectionOptions, Instruments and InstrumentLists. Each
        // removed Instrument or InstrumentList takes its InstrumentInstrumentLists rows, and each
        // removed Instrument also takes any InstrumentMaps that name it.
        modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
        {
            // Named on both sides: a Connection reaches its DataProvider, and a DataProvider lists
            // its Connections.
            b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider").WithMany("Connections").HasForeignKey("DataProviderId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
        {
            // The principal side exposes the rows as an Options collection, not under the entity's
            // own name.
            b.HasOne("Quasania.Model.Model.Connection", "Connection").WithMany("Options").HasForeignKey("ConnectionId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
        {
            // The unnamed WithMany means the provider has no collection of this metadata; only the
            // metadata points to its provider.
            b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider").WithMany().HasForeignKey("DataProviderId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
        {
            // No navigation name on the dependent side, so an Instrument reaches its connection
            // only through ConnectionId, while the connection still lists its Instruments.
            b.HasOne("Quasania.Model.Model.Connection").WithMany("Instruments").HasForeignKey("ConnectionId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
        {
            // A row here can be reached from one Connection along two cascading routes, through
            // its Instrument and through its InstrumentList. Either parent's deletion removes it.
            b.HasOne("Quasania.Model.Model.Instrument", "Instrument").WithMany("InstrumentInstrumentLists").HasForeignKey("InstrumentId").OnDelete(DeleteBehavior.Cascade);
            b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList").WithMany("InstrumentInstrumentLists").HasForeignKey("InstrumentListId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
        {
            // The unnamed WithMany leaves Connection with no collection of its lists, unlike its
            // Instruments and Options.
            b.HasOne("Quasania.Model.Model.Connection", "Connection").WithMany().HasForeignKey("ConnectionId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
        {
            // Both keys point at Instruments, so the two relationships need distinct navigation
            // names. Deleting either instrument deletes the map.
            b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument").WithMany().HasForeignKey("FirstInstrumentId").OnDelete(DeleteBehavior.Cascade);
            b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument").WithMany().HasForeignKey("SecondInstrumentId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
        {
            // Like Instrument, WindowPreset has no navigation to its parent, only the
            // WindowPresets collection on WorkspaceWindow.
            b.HasOne("Quasania.Model.Model.WorkspaceWindow").WithMany("WindowPresets").HasForeignKey("WorkspaceWindowId").OnDelete(DeleteBehavior.Cascade);
        });

        modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
        {
            // Deleting a Workspace removes its windows, and through the relationship above each
            // window's presets, so the chain Workspace, WorkspaceWindow, WindowPreset empties from
            // the top down.
            b.HasOne("Quasania.Model.Model.Workspace").WithMany("WorkspaceWindows").HasForeignKey("WorkspaceId").OnDelete(DeleteBehavior.Cascade);
        });
    }
}
