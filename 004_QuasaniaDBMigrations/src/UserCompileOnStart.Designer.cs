using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Quasania.DB.DAL;
#nullable disable

namespace Quasania.DB.Migrations
{
    [DbContext(typeof(QuasaniaContext))]
    [Migration("20260216101917_UserCompileOnStart")]
    public class UserCompileOnStart : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "CompileOnStart",
                schema: "public",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "CompileOnStart",
                schema: "public",
                table: "Users");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasDefaultSchema("public")
                .HasAnnotation("ProductVersion", "8.0.0");

            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<int>("DataProviderId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSystem")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("Connections", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ConnectionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("ConnectionOptions", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("DataProviders", "public");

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
                            Name = "Bitget"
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
                        },
                        new
                        {
                            Id = 13,
                            Code = "DxFeed",
                            Name = "DxFeed"
                        });
                });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("DataProviderId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DataSeriesType")
                        .HasColumnType("TEXT");

                    b.Property<int>("DataSeriesValue")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DataType")
                        .HasColumnType("TEXT");

                    b.Property<string>("InstrumentType")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsTest")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("PeriodEnd")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("PeriodStart")
                        .HasColumnType("TEXT");

                    b.Property<string>("Symbol")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("DataProviderId");

                    b.ToTable("HistoricalMetaDatas", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Base")
                        .HasColumnType("TEXT");

                    b.Property<int>("ConnectionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Currency")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<string>("DpId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Exchange")
                        .HasColumnType("TEXT");

                    b.Property<string>("LocalSymbol")
                        .HasColumnType("TEXT");

                    b.Property<double?>("MinLotSize")
                        .HasColumnType("REAL");

                    b.Property<double?>("Multiplier")
                        .HasColumnType("REAL");

                    b.Property<double?>("Notional")
                        .HasColumnType("REAL");

                    b.Property<string>("PriceIncrements")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProviderData")
                        .HasColumnType("TEXT");

                    b.Property<string>("Quote")
                        .HasColumnType("TEXT");

                    b.Property<string>("Symbol")
                        .HasColumnType("TEXT");

                    b.Property<string>("TradingHours")
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("Instruments", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("InstrumentId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("InstrumentListId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("InstrumentId");

                    b.HasIndex("InstrumentListId");

                    b.ToTable("InstrumentInstrumentLists", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ConnectionId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ConnectionId");

                    b.ToTable("InstrumentLists", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("FirstInstrumentId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SecondInstrumentId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("FirstInstrumentId");

                    b.HasIndex("SecondInstrumentId");

                    b.ToTable("InstrumentMaps", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.OptimizerResult", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("DataSeriesType")
                        .HasColumnType("TEXT");

                    b.Property<int>("DataSeriesValue")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DateCreated")
                        .HasColumnType("TEXT");

                    b.Property<string>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("StrategyGuid")
                        .HasColumnType("TEXT");

                    b.Property<string>("StrategyVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("Symbol")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("OptimizerResults", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.Preset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Data")
                        .HasColumnType("TEXT");

                    b.Property<string>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Presets", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.Setting", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<string>("Data")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Settings", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.SystemOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Category")
                        .HasColumnType("TEXT");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<string>("Group")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.Property<bool>("ValueBool")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("ValueDate")
                        .HasColumnType("TEXT");

                    b.Property<double>("ValueDouble")
                        .HasColumnType("REAL");

                    b.Property<int>("ValueInt")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ValueType")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("SystemOptions", "public");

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
                            Value = "Ctrl + F6",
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
                            Value = "Ctrl + F7",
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
                            Value = "Ctrl + F8",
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
                            Value = "Ctrl + F9",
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
                        },
                        new
                        {
                            Id = 45,
                            Category = "General",
                            Code = "Chart;DrawingTools;Arrow",
                            Group = "HotKeys",
                            Name = "Arrow",
                            Value = "Ctrl + F5",
                            ValueBool = false,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        },
                        new
                        {
                            Id = 46,
                            Category = "General",
                            Code = "AskSaveWorkspaceOnExit",
                            Group = "Preferences",
                            Name = "Ask to save the workspace on exit",
                            ValueBool = true,
                            ValueDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            ValueDouble = 0.0,
                            ValueInt = 0
                        });
                });

            modelBuilder.Entity("Quasania.Model.Model.User", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("CompileOnStart")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsFirstLogin")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Login")
                        .HasColumnType("TEXT");

                    b.Property<string>("Password")
                        .HasColumnType("TEXT");

                    b.Property<bool>("RememberMe")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Users", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.ViewOption", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Code")
                        .HasColumnType("TEXT");

                    b.Property<string>("Data")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("ViewOptions", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Data")
                        .HasColumnType("TEXT");

                    b.Property<string>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<int>("WorkspaceWindowId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("WorkspaceWindowId");

                    b.ToTable("WindowPresets", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("Date")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Workspaces", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<double>("Height")
                        .HasColumnType("REAL");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Width")
                        .HasColumnType("REAL");

                    b.Property<int>("WorkspaceId")
                        .HasColumnType("INTEGER");

                    b.Property<double>("X")
                        .HasColumnType("REAL");

                    b.Property<double>("Y")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.HasIndex("WorkspaceId");

                    b.ToTable("WorkspaceWindows", "public");
                });

            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany("Connections")
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DataProvider");
                });

            modelBuilder.Entity("Quasania.Model.Model.ConnectionOption", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany("Options")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Connection");
                });

            modelBuilder.Entity("Quasania.Model.Model.HistoricalMetaData", b =>
                {
                    b.HasOne("Quasania.Model.Model.DataProvider", "DataProvider")
                        .WithMany()
                        .HasForeignKey("DataProviderId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DataProvider");
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", null)
                        .WithMany("Instruments")
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentInstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "Instrument")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Quasania.Model.Model.InstrumentList", "InstrumentList")
                        .WithMany("InstrumentInstrumentLists")
                        .HasForeignKey("InstrumentListId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Instrument");

                    b.Navigation("InstrumentList");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.HasOne("Quasania.Model.Model.Connection", "Connection")
                        .WithMany()
                        .HasForeignKey("ConnectionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Connection");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentMap", b =>
                {
                    b.HasOne("Quasania.Model.Model.Instrument", "FirstInstrument")
                        .WithMany()
                        .HasForeignKey("FirstInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Quasania.Model.Model.Instrument", "SecondInstrument")
                        .WithMany()
                        .HasForeignKey("SecondInstrumentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("FirstInstrument");

                    b.Navigation("SecondInstrument");
                });

            modelBuilder.Entity("Quasania.Model.Model.WindowPreset", b =>
                {
                    b.HasOne("Quasania.Model.Model.WorkspaceWindow", null)
                        .WithMany("WindowPresets")
                        .HasForeignKey("WorkspaceWindowId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.HasOne("Quasania.Model.Model.Workspace", null)
                        .WithMany("WorkspaceWindows")
                        .HasForeignKey("WorkspaceId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Quasania.Model.Model.Connection", b =>
                {
                    b.Navigation("Instruments");

                    b.Navigation("Options");
                });

            modelBuilder.Entity("Quasania.Model.Model.DataProvider", b =>
                {
                    b.Navigation("Connections");
                });

            modelBuilder.Entity("Quasania.Model.Model.Instrument", b =>
                {
                    b.Navigation("InstrumentInstrumentLists");
                });

            modelBuilder.Entity("Quasania.Model.Model.InstrumentList", b =>
                {
                    b.Navigation("InstrumentInstrumentLists");
                });

            modelBuilder.Entity("Quasania.Model.Model.Workspace", b =>
                {
                    b.Navigation("WorkspaceWindows");
                });

            modelBuilder.Entity("Quasania.Model.Model.WorkspaceWindow", b =>
                {
                    b.Navigation("WindowPresets");
                });
#pragma warning restore 612, 618
        }
    }
}
