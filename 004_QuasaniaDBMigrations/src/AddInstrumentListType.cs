/*
 * Adds a nullable text column named Type to the InstrumentLists table in the public schema, and
 * removes it again when the migration is reverted. Entity Framework Core's migration pipeline
 * calls these methods; nothing calls them directly. It runs Up when the database is migrated
 * forward past this migration and Down when it is rolled back below it. BuildTargetModel records
 * the whole model as it stands once Up has run: every entity, its columns, keys, indexes,
 * relationships with their delete rules, and the seed rows for data providers and system options.
 * Up and Down must stay exact inverses, and the target model must match what Up produces.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;

namespace Quasania.DB.Migrations
{
    /// <summary>
    /// Binds the migration to QuasaniaContext, so only that context's migration commands and
    /// migrator pick it up.
    /// </summary>
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20240724175750_AddInstrumentListType")]
    public class AddInstrumentListType : Migration
    {
        /// <summary>
        /// Applied when migrating forward. Only a single column is added, so existing rows and data
        /// in every other table are left untouched.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable is true, so rows already in InstrumentLists get NULL for Type and no
            // default value is needed. A non-nullable column here would need a default for those
            // existing rows.
            migrationBuilder.AddColumn<string>(
                name: "Type",
                schema: "public",
                table: "InstrumentLists",
                nullable: true);
        }

        /// <summary>
        /// Applied when rolling back. It undoes exactly what Up added and nothing more.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every value stored in Type. A rollback followed by a
            // new migrate-forward brings the column back empty (NULL), not with the old data.
            migrationBuilder.DropColumn(
                name: "Type",
                schema: "public",
                table: "InstrumentLists");
        }

        /// <summary>
        /// Describes the full model after this migration, written with string entity names and
        /// anonymous seed objects so that it stays fixed even if the CLR model classes later
        /// change. It is metadata only and sends no SQL by itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Entities below use the public schema unless told otherwise, which matches the schema
            // named in Up and Down.
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // Every entity block below first declares columns, its key, indexes and table name.
            // Relationships for all entities are declared afterwards in a second block per entity,
            // so each entity appears twice under the same name.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // ValueGeneratedOnAdd means the database supplies Id on insert, so new
                    // Connection rows are saved without an explicit key. The same pattern is used
                    // for the Id of every entity in this model.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    // Non-nullable int, so every connection must point to a data provider; the
                    // foreign key itself is set up in the relationship block further down.
                    b.Property<int>("DataProviderId");

                    b.Property<bool>("IsSystem");

                    b.Property<string>("Name");

                    // Id alone is the primary key; it is not a composite key.
                    b.HasKey("Id");

                    // The index on the foreign key column speeds lookups of connections by
                    // provider and the cascade deletes that search for them.
                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections");
                });

            // Name/value pairs tied to one connection through ConnectionId; both text columns are
            // nullable strings.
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

            // DataProviderId columns on connections and historical metadata refer to the rows in
            // this table, including the seeded ones.
            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Name");

                    b.HasKey("Id");

                    b.ToTable("DataProviders");

                    // Seed rows have explicit Ids because seeding compares rows by key. Changing
                    // or removing an entry here describes an update or delete of that exact row,
                    // and a new row needs an Id no existing row already uses.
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
                        }
                    );
                });

            // DataSeriesValue, IsTest and both period bounds are value types without a question
            // mark, so these columns are required. Symbol, DataType and the other strings are
            // nullable.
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

                    // PeriodStart and PeriodEnd are plain DateTime with no kind or range given in
                    // the model, so nothing here makes PeriodStart come before PeriodEnd.
                    b.Property<DateTime>("PeriodEnd");

                    b.Property<DateTime>("PeriodStart");

                    b.Property<string>("Symbol");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas");
                });

            // Instrument rows belong to a connection by ConnectionId. The numeric fields
            // MinLotSize, Multiplier and Notional are the only nullable numbers, so an unknown
            // value is NULL rather than zero.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Base");

                    b.Property<int>("ConnectionId");

                    b.Property<string>("Description");

                    // DpId is a string column kept apart from the integer Id, so its values follow
                    // no integer key rules.
                    b.Property<string>("DpId");

                    // double? maps to a nullable column, unlike the non-nullable double
                    // ValueDouble in SystemOptions.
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

                    // Indexed so the cascade from a deleted connection and per-connection
                    // instrument queries can find rows without a full scan.
                    b.HasIndex("ConnectionId");

                    b.ToTable("Instruments");
                });

            // Link table pairing one instrument with one instrument list. Both sides have foreign
            // keys with cascade delete, so a link row goes away when either its instrument or its
            // list is deleted.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("InstrumentId");

                    b.Property<int>("InstrumentListId");

                    // The key is the generated Id, not the pair of foreign keys, so the model's
                    // key does not by itself make each instrument and list pair unique.
                    b.HasKey("Id");

                    b.HasIndex("InstrumentId");

                    // Each foreign key column has its own index, so lookups from either side
                    // (lists of an instrument, instruments of a list) are covered.
                    b.HasIndex("InstrumentListId");

                    b.ToTable("InstrumentInstrumentLists");
                });

            // This entity holds the Type column added by Up; the rest of its shape is unchanged by
            // this migration.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("ConnectionId");

                    b.Property<bool>("IsDefault");

                    b.Property<string>("Name");

                    // Must stay a nullable string to match the column that Up adds, so the
                    // recorded model and the real table agree.
                    b.Property<string>("Type");

                    b.HasKey("Id");

                    // ConnectionId is required and indexed; the relationship block below makes
                    // lists go away with their connection.
                    b.HasIndex("ConnectionId");

                    b.ToTable("InstrumentLists");
                });

            // Pairs two instruments, stored as FirstInstrumentId and SecondInstrumentId. Both
            // point to the Instruments table and each has its own index.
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

            // Stands alone with no foreign keys: Guid and StrategyGuid are plain strings, so no
            // relationship or cascade rule covers these rows.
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

            // Presets have no relationships; Data holds the content as one string column.
            modelBuilder.Entity("Quasania.Model.Model.Preset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Data");

                    b.Property<string>("Guid");

                    b.Property<string>("Name");

                    // Unlike the Type column added to InstrumentLists, this Type is a non-nullable
                    // int, so every preset row must carry a value.
                    b.Property<int>("Type");

                    b.HasKey("Id");

                    b.ToTable("Presets");
                });

            // Code and Data are both plain nullable strings with no index, so the model does not
            // make Code unique.
            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            // Each option keeps one text Value plus typed ValueBool, ValueDate, ValueDouble and
            // ValueInt columns, and a ValueType string. The typed columns are non-nullable, while
            // Value and ValueType may be NULL.
            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Category");

                    b.Property<string>("Code");

                    b.Property<string>("Group");

                    b.Property<string>("Name");

                    b.Property<string>("Value");

                    // The typed columns are non-nullable, so every seed row below gives them,
                    // mostly as type defaults: false, 0.0, 0, and new DateTime(1, 1, 1), which
                    // equals DateTime.MinValue.
                    b.Property<bool>("ValueBool");

                    b.Property<DateTime>("ValueDate");

                    b.Property<double>("ValueDouble");

                    b.Property<int>("ValueInt");

                    b.Property<string>("ValueType");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions");

                    // Seed rows are matched by their explicit Id; the Ids need not be consecutive,
                    // only unique. A row that leaves out Value or ValueType stores NULL there,
                    // while one that sets ValueType tags which typed column applies, such as bool
                    // for CompileDebug.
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
                        }
                    );
                });

            // Same shape as Settings: a Code string and a Data string with no relationships.
            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Code");

                    b.Property<string>("Data");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions");
                });

            // Second declaration of Connection, adding only its relationship; EF merges it with
            // the column block above by entity name.
            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    // Each connection has one DataProvider and the provider exposes the
                    // Connections collection. Cascade means deleting a provider deletes its
                    // connections, which in turn cascades to their options, instruments and
                    // instrument lists.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Options hang off a connection through the Options collection, so deleting a
            // connection deletes its options.
            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // HistoricalMetaData rows point to a data provider without a matching collection on
            // the provider side.
            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    // WithMany() with no name means DataProvider has no navigation back to these
                    // rows. Cascade still applies, so deleting a provider removes its historical
                    // metadata.
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Relationship from instruments to their connection.
            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    // No navigation name is given on the instrument side, so Instrument has no
                    // reference property to its connection, while Connection exposes the
                    // Instruments collection. Deleting a connection deletes its instruments.
                    b.HasOne("Quasania.Model.Model.Connection")
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both ends of the link table are wired here; each end has its own collection named
            // InstrumentInstrumentLists.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a list removes its link rows but not the instruments, since the
                    // cascade runs from the list to the link table only.
                    b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentListId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // InstrumentList gets a Connection navigation but Connection has no collection of
            // lists, as WithMany() takes no name.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    // Cascade ties lists to their connection: removing a connection removes its
                    // lists, and through the link table their links too.
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both ends of an instrument map point to Instruments with no collection on the
            // instrument side.
            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                        .WithMany()
                        .HasForeignKey("FirstInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Each side cascades on its own, so deleting either the first or the second
                    // instrument deletes the map row.
                    b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                        .WithMany()
                        .HasForeignKey("SecondInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
